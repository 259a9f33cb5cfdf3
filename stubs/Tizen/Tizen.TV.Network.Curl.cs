// Stand-in for the platform API `Tizen.TV.Network.Curl`: the server address and the device's request headers.
// The server host is the setting `rtc/db/comss/gpmurl/meta`; the headers come from the comss settings.
using System.Text;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        public static int GetUri(string path, string service, out StringBuilder uri)
        {
            uri = new StringBuilder(Platform.Get("rtc/db/comss/gpmurl/meta", "http://127.0.0.1:18080") + path);
            return 0;
        }

        public static int GetSmartTVClient(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("SmartTV-Client");
            value = new StringBuilder(Platform.Get("db/comss/modelid", "") + "/" + Platform.Get("db/comss/infolinkversion", ""));
            return 0;
        }

        public static int GetATokenValue(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("atoken");
            value = new StringBuilder(Platform.Get("db/comss/atoken", ""));
            return 0;
        }

        public static int GetFirmwareVersion(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("firmwareVersion");
            value = new StringBuilder(Platform.Get("tizen_build_version", ""));
            return 0;
        }

        public static int GetDUIDValue(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("DUID");
            value = new StringBuilder(Platform.Get("db/comss/duid", ""));
            return 0;
        }

        public static int GetLangCodeQuery(out StringBuilder langCode)
        {
            string lang = Platform.Get("db/menu_widget/language", "en_US.UTF-8");
            int dot = lang.IndexOf('.');
            langCode = new StringBuilder("lang=" + (dot >= 0 ? lang.Substring(0, dot) : lang).Replace('_', '-'));
            return 0;
        }
    }
}
