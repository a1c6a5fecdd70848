// Stand-in for the game server: JSON as the client's LitJson reads it (exact field names, local "yyyy-MM-ddTHH:mm:ss" times).
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    public static class Json
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNamingPolicy = null,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Converters = { new TimeConverter() },
        };

        public static string Format(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Local now to the second, as the client compares times with DateTime.Now.
        /// </summary>
        public static DateTime Now()
        {
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        }

        /// <summary>
        /// Writes local time without zone; reads that, or "now", "now+N", "now-N" (seconds from now).
        /// </summary>
        class TimeConverter : JsonConverter<DateTime>
        {
            public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                string text = reader.GetString();
                if (text.StartsWith("now", StringComparison.Ordinal))
                {
                    int seconds = text.Length > 3 ? int.Parse(text.Substring(3).Replace("+", ""), CultureInfo.InvariantCulture) : 0;
                    return Now().AddSeconds(seconds);
                }
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }

            public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(Format(value));
            }
        }
    }
}
