// Stand-in for the platform API `Tizen.TV.Application.Utility`: locale names.
namespace Tizen.TV.Application.Utility
{
    public static class LanguageUtil
    {
        /// <summary>"en_US.UTF-8" to "en-US".</summary>
        public static string ConvertTizenLocaleToDotnetLocale(string locale)
        {
            if (string.IsNullOrEmpty(locale))
            {
                return "en-US";
            }
            int dot = locale.IndexOf('.');
            return (dot >= 0 ? locale.Substring(0, dot) : locale).Replace('_', '-');
        }

        public static global::System.Globalization.CultureInfo ConvertTizenLocaleToCultureInfo(string locale)
        {
            return new global::System.Globalization.CultureInfo(ConvertTizenLocaleToDotnetLocale(locale));
        }
    }
}

namespace Tizen.TV.Application.Utility
{
    /// <summary>The TV's menu language (the setting db/menu_widget/language).</summary>
    public class MenuLanguageUtil
    {
        public string MenuLanguage() => Platform.Get("db/menu_widget/language", "en_US.UTF-8");
    }
}
