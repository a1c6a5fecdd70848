// Stand-in for Unity's player (see README): the player's commands, one a line, run against the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// click PATH, press PATH SECONDS, drag PATH TOPATH, type PATH TEXT, toggle PATH, slide PATH VALUE,
    /// wait SECONDS, show [PATH], quit. PATH is under the UI root; a PATH with spaces goes in double quotes.
    /// </summary>
    public class Commands
    {
        public const string UIRoot = "FrameworkEngine/UIRoot";

        private readonly TextWriter m_Output;

        /// <summary>Game time run after each input so the game settles.</summary>
        public float SettleSeconds = 1f;

        public Commands(TextWriter output)
        {
            m_Output = output;
        }

        /// <summary>The first scene: one object "FrameworkEngine" carrying Framework.Core.FrameworkEngine.</summary>
        public static GameObject CreateScene()
        {
            var go = new GameObject("FrameworkEngine");
            go.AddComponent<Framework.Core.FrameworkEngine>();
            return go;
        }

        /// <summary>Runs the commands read from input until quit, the end of input or Application.Quit.</summary>
        public void Run(TextReader input)
        {
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (!Execute(line)) break;
            }
        }

        /// <summary>Runs one command; false once the player quits.</summary>
        public bool Execute(string line)
        {
            var args = Split(line);
            if (args.Count == 0 || args[0].StartsWith("#")) return true;
            m_Output.WriteLine("> " + line.Trim());
            try
            {
                switch (args[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        Engine.Run(Number(args, 1));
                        return true;
                    case "show":
                        m_Output.Write(Engine.Show(args.Count > 1 ? UIRoot + "/" + args[1] : UIRoot, UIRoot));
                        m_Output.Flush();
                        return true;
                    case "click":
                        Engine.Click(Path(args, 1));
                        break;
                    case "press":
                        Engine.Press(Path(args, 1), Number(args, 2));
                        break;
                    case "drag":
                        Engine.Drag(Path(args, 1), Path(args, 2));
                        break;
                    case "type":
                        Engine.Type(Path(args, 1), args.Count > 2 ? string.Join(" ", args.GetRange(2, args.Count - 2)) : "");
                        break;
                    case "toggle":
                        Engine.Toggle(Path(args, 1));
                        break;
                    case "slide":
                        Engine.Slide(Path(args, 1), Number(args, 2));
                        break;
                    default:
                        throw new InvalidOperationException("unknown command " + args[0]);
                }
                Engine.Run(SettleSeconds);
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException)
            {
                m_Output.WriteLine("error: " + e.Message);
            }
            m_Output.Flush();
            return !Engine.QuitRequested;
        }

        private static string Path(List<string> args, int i)
        {
            if (args.Count <= i) throw new ArgumentException("missing path");
            return UIRoot + "/" + args[i];
        }

        private static float Number(List<string> args, int i)
        {
            if (args.Count <= i) throw new ArgumentException("missing number");
            return float.Parse(args[i], CultureInfo.InvariantCulture);
        }

        private static List<string> Split(string line)
        {
            var parts = new List<string>();
            var i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i]))
                {
                    i++;
                    continue;
                }
                if (line[i] == '"')
                {
                    var end = line.IndexOf('"', i + 1);
                    if (end < 0) end = line.Length;
                    parts.Add(line.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else
                {
                    var end = i;
                    while (end < line.Length && !char.IsWhiteSpace(line[end])) end++;
                    parts.Add(line.Substring(i, end - i));
                    i = end;
                }
            }
            return parts;
        }
    }
}
