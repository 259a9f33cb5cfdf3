// Replacement for the pinyin library's ChineseChar: the pinyin of a Chinese character, upper case with the tone
// number ("ZHONG1"), as the library gives it. ICU's Han-Latin transliteration knows one reading per character.
using System;
using System.Collections.ObjectModel;
using ICU4N.Text;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        private static readonly Transliterator toPinyin = Transliterator.GetInstance("Han-Latin; Latin-NumericPinyin");

        public ChineseChar(char ch)
        {
            if (!IsValidChar(ch))
            {
                throw new NotSupportedException("not a Chinese character: " + ch);
            }
            ChineseCharacter = ch;
            string p;
            lock (toPinyin)
            {
                p = toPinyin.Transliterate(ch.ToString()).Trim().ToUpperInvariant();
            }
            if (p.Length > 0 && !char.IsDigit(p[p.Length - 1]))
            {
                p += "5";
            }
            Pinyins = new ReadOnlyCollection<string>(new[] { p });
        }

        public char ChineseCharacter { get; }
        public ReadOnlyCollection<string> Pinyins { get; }
        public short PinyinCount => (short)Pinyins.Count;

        public static bool IsValidChar(char ch) => ch >= '\u4e00' && ch <= '\u9fa5';
    }
}
