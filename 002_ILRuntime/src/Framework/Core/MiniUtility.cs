/*
 * Joins two strings; string.Concat treats a null argument as empty.
 */
namespace Framework.Core
{
    public static class MiniUtility
    {
        public static string StrConcat(string a, string b)
        {
            return string.Concat(a, b);
        }
    }
}
