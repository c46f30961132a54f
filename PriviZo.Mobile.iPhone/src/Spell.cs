/*
 * Reduces a string to one uppercase letter. GetFirstLetter strips leading punctuation and takes
 * the first character, GetPYString encodes it as GB2312, and GetPYChar maps the two-byte code to a
 * letter by fixed ranges. ASCII letters only change case, digits become "0", and anything
 * unmatched gives "?".
 */
using System;
using System.Data.SQLite;
using System.Text;
using Microsoft.Win32;

namespace PriviZo.Mobile.iPhone
{
    public class Spell
    {
        #region code define

        public static string GetFirstLetter(string content)
        {
            if (content == null)
            {
                content = "";
            }
            // Whitespace, then the listed opening quotes and brackets, then whitespace again are
            // removed, so "《 abc" becomes "abc". Null, empty or punctuation-only input returns an
            // empty string.
            content = content.Trim().TrimStart('《', '“', '（', '"', '&', '《', '(', '{', '<', '\'').Trim();
            string result = string.Empty;
            if (content != "")
            {
                content = content.Substring(0, 1);
                result = GetPYString(content);
                result = result.ToUpper();
                // A digit as first character gives "0": "2024abc" takes "2" and returns "0".
                if (System.Text.RegularExpressions.Regex.IsMatch(result, "^[0-9]*$"))
                {
                    result = "0";
                }
            }
            return result;
        }

        private static string GetPYString(string input)
        {
            string var = "";
            string result;
            string pyvar;
            byte[] array;
            foreach (char i in input)
            {
                result = i.ToString();
                // The test looks at the whole input, not at i. If any character falls outside a-z,
                // A-Z and 0-9, every character, ASCII ones included, goes through encoding.
                if (!System.Text.RegularExpressions.Regex.IsMatch(input, "[^a-zA-Z0-9]"))
                {
                    var += result.ToString();
                }
                else
                {
                    array = System.Text.Encoding.GetEncoding("gb2312").GetBytes(result);
                    // Only characters that GB2312 encodes as two bytes are looked up; a one-byte
                    // result such as "-" yields "?".
                    if (array.Length == 2)
                    {
                        pyvar = GetPYChar(array);
                        var += pyvar;
                    }
                    else
                    {
                        var += "?";
                    }
                }
            }
            return var;
        }



        /// <summary>
        /// The two bytes are joined high byte first, and the result is the letter of the first
        /// range whose bound exceeds the value. Example: 0xB0, 0xA1 give 45217, below 45253, so
        /// "a". Values under 45217 or from 55290 up give "?", and i, u and v are never returned.
        /// </summary>
        private static string GetPYChar(byte[] array)
        {
            int var = array[0] * 256 + array[1];
            if (var < 45217)
            {
                return "?";
            }
            if (var < 45253)
            {
                return "a";
            }
            if (var < 45761)
            {
                return "b";
            }
            if (var < 46318)
            {
                return "c";
            }
            if (var < 46826)
            {
                return "d";
            }
            if (var < 47010)
            {
                return "e";
            }
            if (var < 47297)
            {
                return "f";
            }
            if (var < 47614)
            {
                return "g";
            }
            if (var < 48119)
            {
                return "h";
            }
            if (var < 49062)
            {
                return "j";
            }
            if (var < 49324)
            {
                return "k";
            }
            if (var < 49896)
            {
                return "l";
            }
            if (var < 50371)
            {
                return "m";
            }
            if (var < 50614)
            {
                return "n";
            }
            if (var < 50622)
            {
                return "o";
            }
            if (var < 50906)
            {
                return "p";
            }
            if (var < 51387)
            {
                return "q";
            }
            if (var < 51446)
            {
                return "r";
            }
            if (var < 52218)
            {
                return "s";
            }
            if (var < 52698)
            {
                return "t";
            }
            if (var < 52980)
            {
                return "w";
            }
            if (var < 53689)
            {
                return "x";
            }
            if (var < 54481)
            {
                return "y";
            }
            if (var < 55290)
            {
                return "z";
            }
            return "?";
        }
        #endregion
    }
}
