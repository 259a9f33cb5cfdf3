using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    public class ChineseParseNum
    {
        public static readonly ChineseParseNum Instance = new ChineseParseNum();

        private static int[] uniteNum = { 1, 10, 100, 1000, 10000, 100000000 };
        private static string[] unite = { "", "十", "百", "千", "万", "亿" };
        private static int[] uniteLimit = { 0, 1, 10, 100, 1000, 10000000 };
        private static string[] chnNumChar = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        private static Dictionary<char, KeyValuePair<int, int>> chineseValue = new Dictionary<char, KeyValuePair<int, int>>() {
        {'十', new KeyValuePair<int, int>(10, 0)},
        {'百', new KeyValuePair<int, int>(100, 0)},
        {'千', new KeyValuePair<int, int>(1000, 0)},
        { '万', new KeyValuePair<int, int>(10000, 1) },
        { '亿', new KeyValuePair<int, int>(100000000, 1) }
        };
        private static Dictionary<char, int> chineseNum = new Dictionary<char, int>() { { '零', 0 }, {'一', 1 }, {'二', 2 },
            { '三', 3 }, {'四', 4 }, {'五',5 }, {'六',6 }, {'七',7 }, {'八',8 },{ '九',9 } };

        public static string ParseNumToChinese(string strNum)
        {
            // 个单位部分
            long num = long.Parse(strNum, TextResources.TextResources.Resources.Culture);
            // 个数小于10直接转换 
            if (num < 10)
            {
                return chnNumChar[num];
            }
            int unitPos = unite.Length;
            string strChnValue = "";
            for (int pos = unitPos - 1; pos >= 0; pos--)
            {
                if (num >= uniteNum[pos])
                {
                    // 获取节权位上的数
                    long unitNum = num / uniteNum[pos];
                    strChnValue += ParseNumToChinese(unitNum.ToString());
                    strChnValue += unite[pos];
                    // 取余操作
                    num %= uniteNum[pos];
                    if (num == 0)
                        break;
                    if (num < uniteLimit[pos])
                        strChnValue += "零";
                    strChnValue += ParseNumToChinese(num.ToString());
                    break;
                }
            }
            return strChnValue;
        }

        /// <summary>
        /// 中文转整数
        /// </summary>
        /// <param name="strNum"></param>
        /// <returns></returns>
        public static string ParseChineseToNum(string strNum)
        {
            int N = strNum.Length;
            long preNum = 0, num = 0, add = 1;
            for (int i = 0; i < N; i++)
            {
                char ch = strNum[i];
                // 跳过零
                if (ch != '零')
                {
                    // 判断num  或者 add 
                    if (chineseNum.ContainsKey(ch))
                    {
                        int digits = chineseNum[ch];
                        add = digits;
                        if (i == N - 1)
                        {
                            // 防止万万丢失
                            preNum += digits;
                            num += preNum;
                            return num.ToString();
                        }
                    }
                    else
                    {
                        int unit = chineseValue[ch].Value;
                        long base_value = chineseValue[ch].Key;
                        // 判断是十 or 百 还是 千万亿
                        if (unit == 1)
                        {
                            preNum = (preNum + add) * base_value;
                            num += preNum;
                            preNum = 0;
                        }
                        else
                        {
                            preNum += add * base_value;
                        }
                        add = 1;
                        if (i == N - 1)
                        {
                            // 防止万万丢失
                            num += preNum;
                            return num.ToString();
                        }
                    }
                }
            }
            return num.ToString();
        }

        // 判断合法字符
        private static bool IsVaild(char ch)
        {
            if (chineseNum.ContainsKey(ch) || chineseValue.ContainsKey(ch))
            {
                return true;
            }
            return false;
        }
        // 字符串相似度
        private string[] illegaCharacter = {",", "，", " ", "(", ")", ":", "：", "!", "！", "?", "？",
            "“", "”", "，", "（", "）", "<", ">", "《","》", "。", "@", "/", "\"", "、", "；", ";", "`",
            "·", "-", "_", "*", "&", "#", "￥", "$", "%", "^", ".","'",
            "[", "【", "】", "]", "{", "}", "+", "=", "|"};

        public int MinDistance(string word1, string word2)
        {
            int row = word1.Length, column = word2.Length;
            if (row * column == 0)
                return row + column;
            int[,] max = new int[row + 1, column + 1];
            for (int i1 = 0; i1 < row + 1; i1++)
            {
                max[i1, 0] = i1;
            }
            for (int j1 = 0; j1 < column + 1; j1++)
            {
                max[0, j1] = j1;
            }
            for (int i = 1; i < row + 1; i++)
            {
                for (int j = 1; j < column + 1; j++)
                {
                    int left = max[i - 1, j] + 1;
                    int down = max[i, j - 1] + 1;
                    int left_down = max[i - 1, j - 1];
                    if (word1[i - 1] != word2[j - 1])
                    {

                        left_down += 1;
                    }
                    max[i, j] = Math.Min(left, Math.Min(down, left_down));
                }
            }
            return max[row, column];
        }

        //去除标点，英文转小写
        public void Strip(string s, out string ans)
        {
            ans = "";
            foreach (string ch in illegaCharacter)
            {
                s = s.Replace(ch, "");
            }
            ans = s.ToLower(TextResources.TextResources.Resources.Culture);
        }
    }
}
