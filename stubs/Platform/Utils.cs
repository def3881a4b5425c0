// Stand-in of the host platform (not STOR's code): small string utilities.
using System.Text;

namespace GEst.Common
{
    public static class U
    {
        private const string Cyrillic = "АВЕКМНОРСТУХаеорсух";
        private const string Latin = "ABEKMHOPCTYXaeopcyx";

        /// <summary>Replaces Cyrillic letters that look like Latin ones (upper and/or lower case) by the Latin letters.</summary>
        public static string RusToLat(string text, bool upper, bool lower)
        {
            var result = new StringBuilder(text.Length);
            foreach (var ch in text)
            {
                int i = Cyrillic.IndexOf(ch);
                bool map = i >= 0 && (char.IsUpper(ch) ? upper : lower);
                result.Append(map ? Latin[i] : ch);
            }
            return result.ToString();
        }
    }
}
