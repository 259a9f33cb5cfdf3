/*
 * Holds the file paths of the search UI's images and color table, and picks the variant that fits
 * the current TV. Every path is built once, during static initialization, from the folder returned
 * by FunctionProvider.Instance.GetCommonSearchPath(). The getters read the device state on each
 * call and return one of these prebuilt strings. That state comes from TVStatusGetter (4K panel,
 * screen resolution and ratio), from SystemSettingsWrapper (high contrast, where 1 means on) and
 * from StateMachine.EnterPointState.isSeroTV. The only mutable state is a static counter that
 * cycles through the placeholder thumbnails.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class ResourceManager
    {
        public static readonly string SEARCH_CUSTOM_COLORTABLE = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/search_custom_colortable.json";

        /// <summary>
        /// Static field initializers run in declaration order, so this must stay above every field
        /// that concatenates it. If a dependent field ran first, it would see null, and the string
        /// concatenation would silently yield only the relative file name.
        /// </summary>
        public static readonly string RESOURCE_PATH = FunctionProvider.Instance.GetCommonSearchPath() + "shared/res/images/";

        /// <summary>
        /// A 4K variant uses the same file name as its base image and differs only by this
        /// subfolder, so adding a 4K asset means placing the file here under the same name.
        /// </summary>
        public static readonly string RESOURCE_PATH_4K = RESOURCE_PATH + "4K/";

        public static readonly string ICON_LOCKED = RESOURCE_PATH + "r_icon_thumbnailinfo_lock.png";

        public static readonly string CONTENTLOCK = RESOURCE_PATH + "home_i_icon_content_lock.webp";

        public static readonly string ICON_SEARCH_CH_DEFAULT_LOGO = RESOURCE_PATH + "search_i_default_ch.svg";

        public static readonly string ICON_SEARCH_TVPLUS_DEFAULT_LOGO = RESOURCE_PATH + "search_tvplus_default_logo_F_72.png";

        public static readonly string ICON_SEARCH_APP_DEFAULT_LOGO = RESOURCE_PATH + "search_i_app_default.svg";

        public static readonly string ICON_PARTIAL_VIEW_ARROW_UP = RESOURCE_PATH + "r_icon_l_arrow_t_b_00.png";

        public static readonly string ICON_SEARCH_QUAVILOR_LOGO = RESOURCE_PATH + "search_header_img_logo.svg";

        public static readonly string ICON_DELETE_RECENT_KEYWORD = RESOURCE_PATH + "search_keyword_i_delete.svg";

        public static readonly string ICON_OFF_RECENT_KEYWORD = RESOURCE_PATH + "search_keyword_i_off.svg";

        public static readonly string ICON_ON_RECENT_KEYWORD = RESOURCE_PATH + "search_keyword_i_on.svg";

        public static readonly string ICON_SEARCH_DIVIDER = RESOURCE_PATH + "home_i_icon_list_text_divider.svg";

        public static readonly string ICON_SEARCH_DISCOUNT_DOWN_ARROW = RESOURCE_PATH + "home_i_icon_discount_down_arrow.svg";

        public static readonly string ICON_SEARCH_HEAD = RESOURCE_PATH + "search_header_i_search.svg";

        public static readonly string ICON_SEARCH_SETTING = RESOURCE_PATH + "search_settings.svg";

        /// <summary>
        /// The IME backgrounds exist per theme but have no 4K or high-contrast counterparts. They
        /// are exposed directly rather than chosen by a getter.
        /// </summary>
        public static readonly string DARK_THEME_IME_DEPTH_BG_9 = RESOURCE_PATH + @"/IME_BG/DARK_THEME/ime_depth_bg.9.png";
        public static readonly string DARK_THEME_IME_BG_INPUT_HC_9 = RESOURCE_PATH + @"/IME_BG/DARK_THEME/ime_bg_input_hc.9.png";
        public static readonly string OPEN_THEME_IME_DEPTH_BG_9 = RESOURCE_PATH + @"/IME_BG/OPEN_THEME/ime_depth_bg.9.png";
        public static readonly string OPEN_THEME_IME_BG_INPUT_HC_9 = RESOURCE_PATH + @"/IME_BG/OPEN_THEME/ime_bg_input_hc.9.png";
        public static readonly string OPTIONAL1_THEME_IME_DEPTH_BG_9 = RESOURCE_PATH + @"/IME_BG/OPTIONAL1_THEME/ime_depth_bg.9.png";
        public static readonly string OPTIONAL1_THEME_IME_BG_INPUT_HC_9 = RESOURCE_PATH + @"/IME_BG/OPTIONAL1_THEME/ime_bg_input_hc.9.png";
        public static readonly string OPTIONAL2_THEME_IME_DEPTH_BG_9 = RESOURCE_PATH + @"/IME_BG/OPTIONAL2_THEME/ime_depth_bg.9.png";
        public static readonly string OPTIONAL2_THEME_IME_BG_INPUT_HC_9 = RESOURCE_PATH + @"/IME_BG/OPTIONAL2_THEME/ime_bg_input_hc.9.png";

        public static readonly string IMG_SCROLLSHADOW_LEFT = RESOURCE_PATH + "i_img_scrollshadow_left.9.png";
        public static readonly string IMG_SCROLLSHADOW_RIGHT = RESOURCE_PATH + "i_img_scrollshadow_right.9.png";

        /// <summary>
        /// Rotated by GetDefaultThunbnailSequentially. The four entries must stay in step with the
        /// hard-coded modulus there.
        /// </summary>
        private static readonly string[] default_thumbnails = {
                "home_i_icon_content_thumbnail_default_1.webp", 
                "home_i_icon_content_thumbnail_default_2.webp", 
                "home_i_icon_content_thumbnail_default_3.webp",
                "home_i_icon_content_thumbnail_default_4.webp"
                };
        /// <summary>
        /// Shared across all callers and only ever incremented. It counts how many default
        /// thumbnails have been handed out.
        /// </summary>
        private static int cur_default_thumbnail_index = 0;

        /// <summary>
        /// The voice banner family has twelve variants: three layouts (standard, 21_9 and _p), each
        /// in plain or high contrast, each in base or 4K. Only GetDefaultBannerImageResource
        /// returns them.
        /// </summary>
        private static readonly string IMG_BANNER_VOICE = RESOURCE_PATH + "search_img_banner_voice.png";

        private static readonly string IMG_BANNER_VOICE_4K = RESOURCE_PATH_4K + "search_img_banner_voice.png";

        private static readonly string IMG_BANNER_VOICE_21_9 = RESOURCE_PATH + "search_img_banner_voice_21_9.png";

        private static readonly string IMG_BANNER_VOICE_21_9_4K = RESOURCE_PATH_4K + "search_img_banner_voice_21_9.png";

        private static readonly string IMG_BANNER_VOICE_P = RESOURCE_PATH + "search_img_banner_voice_p.png";

        private static readonly string IMG_BANNER_VOICE_P_4K = RESOURCE_PATH_4K + "search_img_banner_voice_p.png";

        private static readonly string IMG_BANNER_VOICE_HC = RESOURCE_PATH + "search_img_banner_voice_hc.png";

        private static readonly string IMG_BANNER_VOICE_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_hc.png";

        private static readonly string IMG_BANNER_VOICE_21_9_HC = RESOURCE_PATH + "search_img_banner_voice_21_9_hc.png";

        private static readonly string IMG_BANNER_VOICE_21_9_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_21_9_hc.png";

        private static readonly string IMG_BANNER_VOICE_P_HC = RESOURCE_PATH + "search_img_banner_voice_p_hc.png";

        private static readonly string IMG_BANNER_VOICE_P_HC_4K = RESOURCE_PATH_4K + "search_img_banner_voice_p_hc.png";

        public static readonly string SEARCH_VOICE_GUIDE = RESOURCE_PATH + "search_voice_guide.svg";

        /// <summary>
        /// The no-hint banner and the keyword guide background vary only by 4K.
        /// </summary>
        private static readonly string SEARCH_IMG_BANNER_NO_HINT = RESOURCE_PATH + "search_img_banner_no_hint.9.png";

        private static readonly string SEARCH_IMG_BANNER_NO_HINT_4K = RESOURCE_PATH_4K + "search_img_banner_no_hint.9.png";

        /// <summary>
        /// The promotion background has the same three layouts as the voice banner but no
        /// high-contrast versions.
        /// </summary>
        private static readonly string BG_PROMOTION = RESOURCE_PATH + "search_bg_promotion.png";

        private static readonly string BG_PROMOTION_4K = RESOURCE_PATH_4K + "search_bg_promotion.png";

        private static readonly string BG_PROMOTION_21_9 = RESOURCE_PATH + "search_bg_promotion_21_9.png";

        private static readonly string BG_PROMOTION_21_9_4K = RESOURCE_PATH_4K + "search_bg_promotion_21_9.png";

        private static readonly string BG_PROMOTION_P = RESOURCE_PATH + "search_bg_promotion_p.png";

        private static readonly string BG_PROMOTION_P_4K = RESOURCE_PATH_4K + "search_bg_promotion_p.png";

        /// <summary>
        /// The header and partial backgrounds vary by high contrast and by 4K, giving four paths
        /// each. The partial base background varies by 4K only.
        /// </summary>
        private static readonly string HEADER_BG = RESOURCE_PATH + "search_header_bg.9.png";

        private static readonly string HEADER_BG_4K = RESOURCE_PATH_4K + "search_header_bg.9.png";

        private static readonly string HEADER_BG_HC = RESOURCE_PATH + "search_header_bg_hc.9.png";

        private static readonly string HEADER_BG_4K_HC = RESOURCE_PATH_4K + "search_header_bg_hc.9.png";

        private static readonly string KEYWORD_GUIDE_BG = RESOURCE_PATH + "search_keyword_guide_bg.9.png";

        private static readonly string KEYWORD_GUIDE_BG_4K = RESOURCE_PATH_4K + "search_keyword_guide_bg.9.png";

        private static readonly string SEARCH_PARTIAL_BG = RESOURCE_PATH + "search_partial_bg.9.png";

        private static readonly string SEARCH_PARTIAL_BG_HC = RESOURCE_PATH + "search_partial_bg_hc.9.png";

        private static readonly string SEARCH_PARTIAL_BG_4K = RESOURCE_PATH_4K + "search_partial_bg.9.png";

        private static readonly string SEARCH_PARTIAL_BG_4K_HC = RESOURCE_PATH_4K + "search_partial_bg_hc.9.png";

        private static readonly string SEARCH_PARTIAL_BASE_BG = RESOURCE_PATH + "search_partial_bg_base.9.png";

        private static readonly string SEARCH_PARTIAL_BASE_BG_4K = RESOURCE_PATH_4K + "search_partial_bg_base.9.png";

        /// <summary>
        /// Chooses the layout first, then high contrast, then resolution. isSeroTV overrides the
        /// screen checks. Example: not Sero, resolution 0, ratio 2, high contrast 1, 4K panel, so
        /// IMG_BANNER_VOICE_21_9_HC_4K is returned.
        /// </summary>
        public static string GetDefaultBannerImageResource()
        {
            // Read once up front, so all three layout branches compare against the same value. Any
            // result other than 1 selects the plain images.
            int isHighContrastEnabled = SystemSettingsWrapper.Instance.GetHighContrast();
            if (StateMachine.EnterPointState.isSeroTV)
            {
                if (isHighContrastEnabled == 1)
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_P_HC_4K;
                    }
                    return IMG_BANNER_VOICE_P_HC;
                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_P_4K;
                    }
                    return IMG_BANNER_VOICE_P;
                }
            }

            // Either test alone is enough to pick the 21_9 images. Resolution 1 with ratio 0
            // qualifies, and so does resolution 0 with ratio 2.
            if (TVStatusGetter.Instance.GetScreenResolution() == 1
                || TVStatusGetter.Instance.GetScreenRatio() > 1)
            {
                if (isHighContrastEnabled == 1)
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_21_9_HC_4K;
                    }
                    return IMG_BANNER_VOICE_21_9_HC;
                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_21_9_4K;
                    }
                    return IMG_BANNER_VOICE_21_9;
                }
            }
            else
            {
                if (isHighContrastEnabled == 1)
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_HC_4K;
                    }
                    return IMG_BANNER_VOICE_HC;
                }
                else
                {
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return IMG_BANNER_VOICE_4K;
                    }
                    return IMG_BANNER_VOICE;
                }
            }
        }

        public static string GetSearchImgBannerNoHint()
        {
            if (TVStatusGetter.Instance.Is4KTV())
            {
                return SEARCH_IMG_BANNER_NO_HINT_4K;
            }
            return SEARCH_IMG_BANNER_NO_HINT;
        }

        /// <summary>
        /// Uses the same layout order as the banner, written as a negated isSeroTV test, but skips
        /// high contrast entirely. Example: Sero TV on a non-4K panel gives BG_PROMOTION_P.
        /// </summary>
        public static string GetSearchPromotionBg()
        {
            if (!StateMachine.EnterPointState.isSeroTV)
            {
                if (TVStatusGetter.Instance.GetScreenResolution() == 1
                    || TVStatusGetter.Instance.GetScreenRatio() > 1)
                {
                    SearchLogger.Log("----");
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return BG_PROMOTION_21_9_4K;
                    }

                    return BG_PROMOTION_21_9;
                }
                else
                {
                    SearchLogger.Log("----");
                    if (TVStatusGetter.Instance.Is4KTV())
                    {
                        return BG_PROMOTION_4K;
                    }
                    return BG_PROMOTION;
                }
            }
            else
            {
                SearchLogger.Log("----");
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return BG_PROMOTION_P_4K;
                }
                return BG_PROMOTION_P;
            }
        }

        /// <summary>
        /// High contrast is decided before 4K. A 4K panel with high contrast on gets
        /// HEADER_BG_4K_HC.
        /// </summary>
        public static string GetHeaderBg()
        {
            if (SystemSettingsWrapper.Instance.GetHighContrast() == 1)
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return HEADER_BG_4K_HC;
                }
                return HEADER_BG_HC;
            }
            else
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return HEADER_BG_4K;
                }
                return HEADER_BG;
            }
        }  

        public static string GetKeywordGuideBG()
        {
            if (TVStatusGetter.Instance.Is4KTV())
            {
                return KEYWORD_GUIDE_BG_4K;
            }
            return KEYWORD_GUIDE_BG;
        }

        /// <summary>
        /// Uses the same two-level choice as GetHeaderBg, applied to the partial-view background.
        /// </summary>
        public static string GetSearchPartialBG()
        {
            if (SystemSettingsWrapper.Instance.GetHighContrast() == 1)
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return SEARCH_PARTIAL_BG_4K_HC;
                }
                return SEARCH_PARTIAL_BG_HC;
            }
            else
            {
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    return SEARCH_PARTIAL_BG_4K;
                }
                return SEARCH_PARTIAL_BG;
            }
        }

        public static string GetSearchPartialBaseBG()
        {
            if (TVStatusGetter.Instance.Is4KTV())
            {
                return SEARCH_PARTIAL_BASE_BG_4K;
            }
            return SEARCH_PARTIAL_BASE_BG;
        }

        /// <summary>
        /// Appends the next file name to RESOURCE_PATH and advances the shared counter. Successive
        /// calls return default_1, 2, 3, 4, then default_1 again. The counter is post-incremented,
        /// so the first call uses index 0.
        /// </summary>
        public static string GetDefaultThunbnailSequentially()
        {
            return RESOURCE_PATH + default_thumbnails[(cur_default_thumbnail_index++)%4];
        }
    }
}
