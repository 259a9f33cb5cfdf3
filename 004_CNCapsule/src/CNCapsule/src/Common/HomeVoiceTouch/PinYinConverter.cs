/*
 * Converts characters to pinyin readings and compares strings by how they sound rather than by
 * their characters. Each character becomes a list of candidate readings: every reading of a
 * Chinese character, a fixed reading for a digit, or the character itself with a '1' appended.
 * MatchList treats two characters as alike when any pair of their readings agrees once the final
 * tone digit is dropped. FullMatch compares position by position, PartialMatch slides the pattern
 * along the text, and MinDist uses SubMinDist to find the smallest edit distance between the first
 * word and any stretch of the second. Exceptions are logged and turned into a non-match, an empty
 * reading or the inf sentinel.
 */
using System;
using System.Collections.Generic;
using Microsoft.International.Converters.PinYinConverter;


namespace Tizen.TV.Service.CNCapsule
{
    public class PinYinConverter
    {
        /// <summary>
        /// Collapses each of these pairs onto one form by plain substring replacement, so ANG/AN,
        /// ENG/EN, ING/IN, ZH/Z, CH/C and SH/S compare equal; for example ZHANG1 becomes ZAN1
        /// whichever of the two rules runs first.
        /// </summary>
        private Dictionary<string, string> UnifyPinyinMap = new Dictionary<string, string>(){
            {"ANG", "AN"},
            {"ENG", "EN"},
            {"ING", "IN"},
            {"ZH", "Z"},
            {"CH", "C"},
            {"SH", "S"}
        };

        /// <summary>
        /// Digit readings end in a tone number like the library's readings, so MatchList can strip
        /// the last character from them as well.
        /// </summary>
        private Dictionary<char, string> UnifyNumberPinyinMap = new Dictionary<char, string>(){
            {'0', "LING2"}, {'1', "YI1"}, {'2', "ER4"}, {'3', "SAN1"}, {'4', "SI4"},
            {'5', "WU3"}, {'6', "LIU4"}, {'7', "QI1"}, {'8', "BA1"}, {'9', "JIU3"}
        };

        /// <summary>
        /// Returns the first listed reading of a Chinese character, the character itself for
        /// anything else, and an empty string if the lookup throws; unlike GetPinYinList it applies
        /// no folding.
        /// </summary>
        public string GetPinYin(char ch)
        {
            try
            {
                if (ChineseChar.IsValidChar(ch))
                {
                    return new ChineseChar(ch).Pinyins[0].ToString();
                }
                return ch.ToString() ?? "";
            }
            catch (Exception ex)
            {
                Logger.Log("Catch Exception : " + ex);
                return "";
            }
        }

        public List<String> GetPinYinList(char ch)
        {
            try
            {
                if (ChineseChar.IsValidChar(ch))
                {
                    ChineseChar chineseChar = new ChineseChar(ch);

                    List<String> s = new List<string>();
                    foreach (string pinyin in chineseChar.Pinyins)
                    {
                        // Only the first PinyinCount entries of Pinyins are taken as readings, so
                        // the loop stops once that many have been collected.
                        if (s.Count >= chineseChar.PinyinCount) break;
                        string temp = pinyin;
                        foreach (KeyValuePair<string, string> kv in UnifyPinyinMap)
                        {
                            temp = temp.Replace(kv.Key, kv.Value);
                        }
                        s.Add(temp);
                    }

                    return s;
                }
                else if (Char.IsDigit(ch))
                {
                    // A digit is given its spoken reading, so '8' compares like a character read
                    // BA.
                    return new List<String> { UnifyNumberPinyinMap[ch] };
                }
                else return new List<string> { ch.ToString() + "1" };
            }
            catch (Exception ex)
            {
                Logger.Log("Catch Exception : " + ex);
                // On failure the character plus '1' becomes its only reading, the same as for a
                // non-Chinese, non-digit character; 'a' yields a1 and then matches only another
                // 'a' once MatchList removes the 1.
                return new List<String> { ch.ToString() + "1" };
            }
        }

        /// <summary>
        /// Returns true when any reading of one list equals any reading of the other after the last
        /// character, the tone digit, is dropped: SAN1 and SAN4 match, and SHAN1 matches SAN1 only
        /// because folding already turned it into SAN1. An empty reading makes Substring throw,
        /// which is logged and reported as no match.
        /// </summary>
        bool MatchList(List<string> l1, List<string> l2)
        {
            try
            {
                foreach (string s1 in l1)
                {
                    foreach (string s2 in l2)
                    {
                        if (s1.Substring(0, s1.Length - 1) == s2.Substring(0, s2.Length - 1))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Log("Catch Exception : " + ex);
                return false;
            }
        }

        public static readonly PinYinConverter Instance = new PinYinConverter();

        public static void Swap(ref string a, ref string b)
        {
            string temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Returns true when some contiguous run of text, as long as pattern, matches it character
        /// by character through MatchList. A pattern longer than the text never matches, and an
        /// empty pattern matches at the first position.
        /// </summary>
        public bool PartialMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);

                List<List<String>> patternList = new List<List<String>>();
                List<List<String>> textList = new List<List<String>>();

                foreach (char c in pattern)
                {
                    patternList.Add(GetPinYinList(c));
                }

                foreach (char c in text)
                {
                    textList.Add(GetPinYinList(c));
                }

                int pLen = pattern.Length;
                int tLen = text.Length;

                Logger.I("plist info");
                foreach (List<String> l in patternList)
                {
                    foreach (string cc in l)
                    {
                        Logger.I(cc ?? "");
                    }
                }

                Logger.I("tlist info");
                foreach (List<String> l in textList)
                {
                    foreach (string cc in l)
                    {
                        Logger.I(cc ?? "");
                    }
                }

                // i is the window start, and i + pLen - 1 < tLen keeps the last compared index
                // inside text; with pLen 2 and tLen 5 the starts are 0 to 3.
                for (int i = 0; i + pLen - 1 < tLen; i++)
                {
                    bool result = true;

                    for (int j = 0; j < pLen; j++)
                    {
                        if (!MatchList(patternList[j], textList[i + j]))
                        {
                            result = false;
                            break;
                        }
                    }

                    if (result) return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Logger.Log("Catch Exception : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Requires equal length and a reading match at every position; unlike PartialMatch it
        /// converts characters only as it reaches them and stops at the first mismatch.
        /// </summary>
        public bool FullMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);

                int pLen = pattern.Length;
                int tLen = text.Length;

                if (pLen != tLen)
                {
                    return false;
                }

                for (int i = 0; i < pLen; i++)
                {
                    if (!MatchList(GetPinYinList(pattern[i]), GetPinYinList(text[i])))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log("Catch Exception : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Sentinel distance that is returned when nothing was computed, such as for an empty word2
        /// or after an exception.
        /// </summary>
        private const int inf = 100000000;

        /// <summary>
        /// Edit distance between List1 and the best nonempty prefix of List2 starting at pos.
        /// Substituting one character for another costs nothing when MatchList says they sound
        /// alike and 1 otherwise, and each insertion or deletion costs 1.
        /// </summary>
        public int SubMinDist(List<List<String>> List1, List<List<String>> List2, int pos)
        {
            int l1 = List1.Count;
            int l2 = List2.Count - pos;
            // If either side is empty, the distance is just the length of the other side.
            if (l1 * l2 == 0) return l1 + l2;
            int[,] table = new int[l1 + 1, l2 + 1];
            for (int i = 0; i < l1 + 1; i++)
            {
                table[i, 0] = i;
            }
            for (int j = 0; j < l2 + 1; j++)
            {
                table[0, j] = j;
            }

            int d = inf;
            for (int i = 1; i < l1 + 1; i++)
            {
                for (int j = 1; j < l2 + 1; j++)
                {
                    int left = table[i - 1, j] + 1;
                    int down = table[i, j - 1] + 1;
                    int left_down = table[i - 1, j - 1];
                    if (!MatchList(List1[i - 1], List2[j - 1 + pos]))
                        left_down += 1;
                    table[i, j] = Math.Min(left, Math.Min(down, left_down));
                    // Only the last row is read, and the minimum is taken over every prefix length
                    // j from 1 up, so characters of List2 after the best match cost nothing. If
                    // List1 has 2 entries matching List2[pos] and List2[pos+1], table[2,2] is 0
                    // and d becomes 0.
                    if (i == l1)
                        d = Math.Min(d, table[i, j]);
                }
            }

            return d;
        }

        /// <summary>
        /// Tries every start position of word2 through SubMinDist and keeps the minimum, stopping
        /// early at 0; an empty word2 leaves ret at inf.
        /// </summary>
        public int MinDist(string word1, string word2)
        {
            try
            {
                int l1 = word1.Length;
                int l2 = word2.Length;
                List<List<String>> List1 = new List<List<String>>();
                List<List<String>> List2 = new List<List<String>>();
                foreach (char c in word1)
                {
                    List1.Add(GetPinYinList(c));
                }
                foreach (char c in word2)
                {
                    List2.Add(GetPinYinList(c));
                }

                int ret = inf;

                for (int i = 0; i < l2; i++)
                {
                    ret = Math.Min(ret, SubMinDist(List1, List2, i));
                    if (ret == 0) return 0;
                }

                return ret;

            }
            catch (Exception ex)
            {
                Console.WriteLine("Catch Exception : " + ex);
                return inf;
            }
        }
    }
}
