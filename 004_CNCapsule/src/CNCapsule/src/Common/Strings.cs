/*
 * English display texts for the answer panels: domain names, content-provider names, QA and
 * no-result responses, ticket labels and two ticket intent keys. Because they are const, each
 * value is copied into the code that uses it at compile time, so changing one here means
 * rebuilding that code along with it.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Texts of the answer panels.</summary>
    class Strings
    {
        /// <summary>
        /// Each DOMAIN_NAME entry matches an ICON_DOMAIN path in DomainIcons by suffix. The
        /// exception is utility, which has three names here and one icon there.
        /// </summary>
        public const string DOMAIN_NAME_ACCESSIBILITY = "Accessibility";
        public const string DOMAIN_NAME_AMBIENTMODE = "Ambient Mode";
        public const string DOMAIN_NAME_BIXBY = "Bixby";
        public const string DOMAIN_NAME_CALENDAR = "Calendar";
        public const string DOMAIN_NAME_CHAT = "Chat";
        public const string DOMAIN_NAME_CLOCK = "Clock";
        /// <summary>
        /// A display text can differ from its constant's suffix; for example, CONSTELLATION shows
        /// Horoscope and DEEPLINKING shows Apps.
        /// </summary>
        public const string DOMAIN_NAME_CONSTELLATION = "Horoscope";
        public const string DOMAIN_NAME_DEEPLINKING = "Apps";
        public const string DOMAIN_NAME_ENCYCLOPEDIA = "Encyclopedia";
        public const string DOMAIN_NAME_FITNESS = "Fitness";
        public const string DOMAIN_NAME_FM = "Radio";
        public const string DOMAIN_NAME_FOOD = "Recipes";
        public const string DOMAIN_NAME_GALLARY = "Gallery";
        public const string DOMAIN_NAME_IOT = "Smart Home";
        public const string DOMAIN_NAME_JDIOT = "JD Smart Home";
        public const string DOMAIN_NAME_LIFESERVICE = "Local Services";
        public const string DOMAIN_NAME_MEDIACONTROL = "Media Control";
        public const string DOMAIN_NAME_MULTIVIEW = "Multi View";
        public const string DOMAIN_NAME_MUSIC = "Music";
        public const string DOMAIN_NAME_QNA = "Q&A";
        public const string DOMAIN_NAME_QUAVILORACCOUNT = "Quavilor Account";
        public const string DOMAIN_NAME_SEARCH = "Search";
        public const string DOMAIN_NAME_SETTING = "Settings";
        public const string DOMAIN_NAME_TRANSLATE = "Translate";
        public const string DOMAIN_NAME_TVCHANNEL = "TV Channels";
        public const string DOMAIN_NAME_TVCONTROL = "TV Control";
        public const string DOMAIN_NAME_UTILITY_CALCULATOR = "Calculator";
        public const string DOMAIN_NAME_UTILITY_EXCHANGE = "Exchange Rates";
        public const string DOMAIN_NAME_UTILITY_UNITCONVERT = "Unit Conversion";
        public const string DOMAIN_NAME_WEATHER = "Weather";
        /// <summary>
        /// The CP_NAME entries name content providers, not domains.
        /// </summary>
        public const string CP_NAME_IFLYTEK = "iFLYTEK";
        public const string CP_NAME_CHINA_WEATHER = "China Weather";
        public const string CP_NAME_TENCENT_DINGDANG = "Tencent Dingdang";
        public const string CP_NAME_TENCENT_AILAB = "Tencent AI Lab";
        public const string RESPONSE_QA_SUCCESS = "Here is what I found.";
        /// <summary>
        /// The eight no-result responses are separate constants numbered 1 to 8; nothing in this
        /// class chooses among them.
        /// </summary>
        public const string NO_RESULT_RESPONSE_1 = "Sorry, I didn't find an answer to that.";
        public const string NO_RESULT_RESPONSE_2 = "Sorry, I don't know that yet.";
        public const string NO_RESULT_RESPONSE_3 = "I couldn't find anything for that. Try asking another way.";
        public const string NO_RESULT_RESPONSE_4 = "Sorry, I can't help with that yet.";
        public const string NO_RESULT_RESPONSE_5 = "No result was found. Please try something else.";
        public const string NO_RESULT_RESPONSE_6 = "I'm still learning that one. Try another question.";
        public const string NO_RESULT_RESPONSE_7 = "Sorry, I didn't catch a result for that.";
        public const string NO_RESULT_RESPONSE_8 = "Nothing found. You can ask me about weather, tickets or restaurants.";
        /// <summary>
        /// Labels used by the ticket views.
        /// </summary>
        public const string TICKET_VIEW_FLIGHT = "Flight";
        public const string TICKET_VIEW_TRAIN = "Train";
        public const string TICKET_VIEW_TIME = "Time";
        public const string TICKET_VIEW_PRICE = "Price";
        /// <summary>
        /// These two hold upper-case intent identifiers, unlike the display sentences around them.
        /// </summary>
        public const string TECENT_INTENT_FLIGHT_TICKET = "FLIGHT_TICKET";
        public const string TECENT_INTENT_TRAIN_TICKET = "TRAIN_TICKET";
    }
}
