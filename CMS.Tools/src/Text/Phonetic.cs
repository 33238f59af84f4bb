using System;
using System.Linq;
using System.Text;

namespace CMS.Tools.Text
{
    /// <summary>
    /// Phonetic text search with the Cologne phonetics (Kölner Phonetik), made for German names:
    /// words that sound alike get the same code, e.g. Meier, Mayer and Maier give "67".
    /// </summary>
    public static class Phonetic
    {
        /// <summary>
        /// True when the codes of the search's words occur in the codes of the text's words, in
        /// the same way as a plain search finds a part of a text. Case and umlauts don't matter;
        /// characters other than letters are left out. A search without letters matches nothing.
        /// </summary>
        public static bool Contains(string text, string search)
        {
            var searchCode = Encode(search);
            return searchCode.Length > 0 && Encode(text).Contains(searchCode, StringComparison.Ordinal);
        }

        /// <summary>
        /// The codes of the words, separated by a space.
        /// </summary>
        static string Encode(string text) =>
            string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(EncodeWord).Where(x => x.Length > 0));

        static string EncodeWord(string word)
        {
            var letters = word.ToUpperInvariant().Replace("Ä", "A").Replace("Ö", "O").Replace("Ü", "U").Replace("ß", "S").Where(x => x >= 'A' && x <= 'Z').ToArray();
            var digits = new StringBuilder();
            for (var i = 0; i < letters.Length; i++)
            {
                var previous = i > 0 ? letters[i - 1] : ' ';
                var next = i < letters.Length - 1 ? letters[i + 1] : ' ';
                digits.Append(Code(letters[i], previous, next, i == 0));
            }

            // Equal neighbouring digits count once; a 0 (vowel) stays at the start only.
            var code = new StringBuilder();
            for (var i = 0; i < digits.Length; i++)
            {
                if ((i == 0 || digits[i] != digits[i - 1]) && (digits[i] != '0' || code.Length == 0 && i == 0))
                {
                    code.Append(digits[i]);
                }
            }

            return code.ToString();
        }

        static string Code(char letter, char previous, char next, bool first)
        {
            switch (letter)
            {
                case 'A': case 'E': case 'I': case 'J': case 'O': case 'U': case 'Y':
                    return "0";
                case 'H':
                    return "";
                case 'B':
                    return "1";
                case 'P':
                    return next == 'H' ? "3" : "1";
                case 'D': case 'T':
                    return "CSZ".Contains(next) ? "8" : "2";
                case 'F': case 'V': case 'W':
                    return "3";
                case 'G': case 'K': case 'Q':
                    return "4";
                case 'C':
                    if (first)
                        return "AHKLOQRUX".Contains(next) ? "4" : "8";
                    return "AHKOQUX".Contains(next) && !"SZ".Contains(previous) ? "4" : "8";
                case 'X':
                    return "CKQ".Contains(previous) ? "8" : "48";
                case 'L':
                    return "5";
                case 'M': case 'N':
                    return "6";
                case 'R':
                    return "7";
                default:
                    return "8";
            }
        }
    }
}
