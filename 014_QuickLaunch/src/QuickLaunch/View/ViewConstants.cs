/*
 * Sizes in layout units and animation values shared by the views.
 */
namespace QuickLaunch
{
    internal static class ViewConstants
    {
        public static int ItemSize = 8;
        public static int VoiceItemSize = 7;
        public static int PaddingLeft = 10;
        /// <summary>
        /// Derived values are computed once, when the type is initialized: 240 - 8 - 10 - 1 = 221
        /// for landscape and 135 - 8 - 10 - 1 = 116 for portrait. Changing ItemSize later does not
        /// update them.
        /// </summary>
        public static int ListWidthLandscape = 240 - ItemSize - PaddingLeft - 1;
        public static int ListWidthPortrait = 135 - ItemSize - PaddingLeft - 1;
        public static int AIHintListHeight = ItemSize + 1;
        public static int AppsListHeight = ItemSize + 2;
        public static int ListHeight = ItemSize;
        public static int GuideMessgeLayoutHeight = 7;
        /// <summary>
        /// 9 × 2 + 7 = 25.
        /// </summary>
        public static int EntireHeight = AIHintListHeight * 2 + GuideMessgeLayoutHeight;

        public static uint PeriodAnimation = 16;
        public static int AnimationPostionXMove = 5;
        public static float OpacityDisable80Percent = 0.8f;
        public static float OpacityEnableNormal = 1.0f;
    }
}
