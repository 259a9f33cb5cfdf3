/*
 * Builds a web-link item whose title and voice-touch text are the raw web_link string, at view
 * type 0; GetTtsText speaks that link followed by a localized internet label and a period.
 */
using SearchTextResources;
using LitJson;
using Tizen.TV.Service.SmartActiveUpdate;


namespace Tizen.TV.Service.CommonSearch
{
    public class WebModel : BaseModel
    {
        public WebModel(SafeJsonElement model) : base(model)
        {
            itemViewType = 0;

            title = (string)model["web_info"]["web_link"];

            voiceTouchText = title;
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");

            ttsText.Append(TextResources.Resources.COM_SID_INTERNET_KR_NOTMODE);
            ttsText.Append(". ");

            return ttsText.ToString();
        }
    }
}
