/*
 * Extension methods that normalize Arabic text by filtering to Arabic letters, unifying hamza and
 * final-yaa forms, stripping or replacing diacritics, and stripping numeric reference markup.
 * GetTaraf and GetMatn slice a hadith string between "/20" and "/27" markers and then clean the
 * slice with RemoveTarmeez_LeaveTashkeel. Each method builds a new string, so calls can be chained
 * freely.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace BussinessLogicForwardLayer
{
    public static class ArabicText
    {
        /// <summary>
        /// Inclusive bounds on char values; letters and diacritics are separate, adjacent ranges.
        /// </summary>
        private const int _ArabicLettersStartIndex = 1569;
        private const int _ArabicLettersEndIndex = 1610;
        private const int _TashkeelStartIndex = 1611;
        private const int _TashkeelEndIndex = 1618;

        public static string RemoveAll_ExceptArabicChars(this string InputText)
        {
            // Seeding with a space makes the last-character check below always safe and drops
            // leading whitespace.
            StringBuilder _sBuilder = new StringBuilder(" ");
            int _i;
            foreach (char c in InputText)
            {
                _i = c;
                if ((_i >= _ArabicLettersStartIndex && _i <= _ArabicLettersEndIndex) || (_i == '\t' || _i == '\n' || _i == '\r' || _i == ' '))
                {
                    if (_i != '\t' && _i != '\n' && _i != '\r' && _i != ' ')
                    {
                        _sBuilder.Append(c);
                    }
                    else
                    {
                        // Whitespace is kept only after a non-space, so "a ب  ت" becomes " ب ت"
                        // and then "ب ت" after Trim. A tab or newline can still be followed by a
                        // space, which the Replace calls below tidy up.
                        if (_sBuilder[_sBuilder.Length - 1] != ' ')
                            _sBuilder.Append(c);
                    }
                }
            }

            _sBuilder.Replace("  ", " ");
            _sBuilder.Replace("  ", " ");
            return _sBuilder.ToString().Trim();

        }

        public static string RemoveHamazaat(this string allText)
        {
            StringBuilder _sBuilder = new StringBuilder(allText);
            return _sBuilder.Replace('أ', 'ا').Replace('آ', 'ا').Replace('إ', 'ا').ToString();
        }

        public static string Removeyaa2(this string allText)
        {
            string result = allText;
            string[] words = result.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                // Rewrites each word's final ي as ى wherever that word stands whole, bounded by
                // spaces or the string ends. A repeated word is already rewritten on its first
                // pass, so later passes match nothing.
                if (words[i].EndsWith("ي"))
                {
                    string wordAfter = words[i].Trim().Remove(words[i].Length - 1, 1).Insert(words[i].Length - 1, "ى");
                    result = Regex.Replace(result, "(?<=^| )" + Regex.Escape(words[i]) + "(?= |$)", wordAfter);
                }
            }

            return result;
        }
        public static bool IsStartingWith(this string originalString, string startOfText)
        {
            if (originalString.Trim() == startOfText.Trim()) return true;
            // Both Latin and Arabic commas separate alternatives, so "قال، حدثنا" starts with
            // "حدثنا". An empty prefix list returns false unless the trimmed strings are equal.
            string[] startOfText_List = startOfText.Split(new char[] { ',', '،' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            string[] originalString_List = originalString.Split(new char[] { ',', '،' });
            foreach (string originalPart in originalString_List)
            {
                foreach (string s in startOfText_List)
                {
                    if (originalPart.TrimStart().StartsWith(s)) return true;
                }
            }
            return false;
        }


        public static string CleanRawyName(this string allText)
        {
            // Empty entries are kept, so runs of spaces survive the Join unchanged.
            string[] words = allText.Split(new char[]{' '});

            if (words[0].StartsWith("ال"))
                words[0] = words[0].Substring(2);

            for (int i = 0; i < words.Length; i++)
            {
                // Hamza forms are unified before the comparison, so "إبن" also becomes "بن".
                words[i] = words[i].RemoveHamazaat();
                    if (words[i] == "ابن")
                        words[i] = "بن";
            }

            return string.Join(" ",words);
        }

        public static string RemoveTarmeez_LeaveTashkeel(this string InputText)
        {
            StringBuilder _sBuilder = new StringBuilder(InputText);

            // Remove Raqams
            Regex _reg = new Regex("\\$\\d* ");
            // Matches are taken from a snapshot, and each matched text is replaced wherever it
            // occurs. The "MM" marker lets later patterns that start with M consume it together
            // with the digits that follow. For example, "$12 قال" becomes "MMقال" and then "قال".
            MatchCollection _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("/(\\d)+\\D\\s*");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("M?\\d+\\s*:\\s*\\d+ ");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("M\\d+\\s*-\\s*\\d+ ");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("M\\s*\\d+ ");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("L\\d+ ");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            _reg = new Regex("-\\d+ ");
            _matches = _reg.Matches(_sBuilder.ToString());
            foreach (Match _m in _matches)
            {
                _sBuilder.Replace(_m.Value, "MM");
            }

            // Strips markers and stray symbols, including every Latin M and E in the text;
            // diacritics are untouched.
            _sBuilder.Replace("MM", "");
            _sBuilder.Replace("*", "");
            _sBuilder.Replace("$", "");
            _sBuilder.Replace("E", "");
            _sBuilder.Replace("-", "");
            _sBuilder.Replace("M", "");
            return _sBuilder.ToString().Trim();


        }

        public static string RemoveTshkeel(this string InputText)
        {
            StringBuilder _sBuilder = new StringBuilder(InputText);
            for (int _i = _TashkeelStartIndex; _i <= _TashkeelEndIndex; _i++)
            {
                // Each pass deletes one diacritic code point across the whole string.
                _sBuilder.Replace(((char)_i).ToString(), "");
            }
            return _sBuilder.ToString().Trim();

        }

        public static string ReplaceTshkeel(this string InputText, string ReplacePattern)
        {
            StringBuilder _sBuilder = new StringBuilder(InputText);
            for (int _i = _TashkeelStartIndex; _i <= _TashkeelEndIndex; _i++)
            {
                _sBuilder.Replace(((char)_i).ToString(), ReplacePattern);
            }
            return _sBuilder.ToString().Trim();

        }

        public static string GetTaraf(this string HadithText)
        {
            // Lazy match from the first "/20" to the next "/27", markers excluded; "." stops at
            // newlines. With no match, Value is empty, so the result is "".
            Regex _reg = new Regex("(?<=/20).*?(?=/27)");
            Match _m = _reg.Match(HadithText);

            return _m.Value.RemoveTarmeez_LeaveTashkeel();
        }

        public static string GetMatn(this string HadithText)
        {
            // Takes the text between the first two "/27" markers.
            Regex _reg = new Regex("(?<=/27).*?(?=/27)");
            Match _m = _reg.Match(HadithText);
            return _m.Value.RemoveTarmeez_LeaveTashkeel();
        }
    }


}
