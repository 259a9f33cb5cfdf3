/*
 * Shared constants for the parental-lock plugin: the age scale that rating strings are converted
 * into, and the vconf key paths of the US and Canadian rating-lock settings. CommonFunction reads
 * these keys to build the restricted-token list, and ParentLockPlugin subscribes to change
 * notifications on the same keys. A new key therefore takes effect only when it is added in both
 * places.
 */
namespace Tizen.TV.Service.ParentLockPlugin
{
    public class ParentLockCommonDefines
    {

        /// <summary>
        /// Logged once when the plugin is constructed.
        /// </summary>
        public static string ParentLockPluginVersion = "3.22.10130";

        public ParentLockCommonDefines()
        {

        }

        /// <summary>
        /// Target scale of the TransferRatingValue methods. RATING_NO_LIMIT (-1) marks a rating
        /// that never locks, because CheckAdultLock compares only values above it. RATING_AGE_31 is
        /// what Spanish labels containing "X" map to.
        /// </summary>
        public enum ProgramAgeRatingValue
        {
            RATING_NO_LIMIT = -1,
            RATING_AGE_3 = 3,
            RATING_AGE_4 = 4,
            RATING_AGE_5 = 5,
            RATING_AGE_6 = 6,
            RATING_AGE_7 = 7,
            RATING_AGE_8 = 8,
            RATING_AGE_9 = 9,
            RATING_AGE_10 = 10,
            RATING_AGE_11 = 11,
            RATING_AGE_12 = 12,
            RATING_AGE_13 = 13,
            RATING_AGE_14 = 14,
            RATING_AGE_15 = 15,
            RATING_AGE_16 = 16,
            RATING_AGE_17 = 17,
            RATING_AGE_18 = 18,
            RATING_AGE_19 = 19,
            RATING_AGE_31 = 31, // X
        };

        /// <summary>
        /// Each TV key holds an integer, and any positive value puts the matching token (TVY, TVY7
        /// and so on) into the restricted list.
        /// </summary>
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        /// <summary>
        /// A single level, not a flag. Lower values lock more movie ratings, as decoded in
        /// GetCurrentUSRestrictedRatingsList.
        /// </summary>
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing = "db/menu/broadcasting/program_rating_lock/canadian_english_rating";
        public readonly static string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing = "db/menu/broadcasting/program_rating_lock/canadian_french_rating";
        
    };

} // namespace Tizen.TV.Service.ParentLockPlugin;
