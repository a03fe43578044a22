/*
 * Returns a copy of the string with every double-quote character removed; a null argument throws a
 * NullReferenceException.
 */
namespace MelvoLor.Utility
{
    public static class RemoveQuotes_Utility
    {
        public static string RemoveQuotes(string str)
        {
            return str.Replace("\"", "");
        }
    }
}
