/*
 * Builds a channel-program search item from a JSON element with vc_channel and vc_program parts.
 * The logo falls back to a default when the channel poster gives nothing. The image is the program
 * poster's first indexed frame. The rating is reduced to "18" or "0" from the program's cert flag.
 * GetTtsText speaks title, channel number, channel name and a locked notice.
 */
using System;
using SearchTextResources;
using LitJson;
using Tizen.TV.Service.SmartActiveUpdate;


namespace Tizen.TV.Service.CommonSearch
{
    public class VCChannelModel : BaseModel
    {
        public VCChannelModel(SafeJsonElement model) : base(model)
        {
            if(model["vc_channel"]["poster"] != null) {
                logoIcon[0] = Parse1to1RatioPoster(model["vc_channel"]["poster"]);
            }

            // Covers both a missing poster and a poster that yields an empty logo.
            if (string.IsNullOrEmpty(logoIcon[0]))
            {
                logoIcon[0] = ResourceManager.ICON_SEARCH_TVPLUS_DEFAULT_LOGO;
            }
            SafeJsonElement poster = null;
            SafeJsonElement vc_program = model["vc_program"];

            if (vc_program != null && vc_program["poster"] != null)
            {
                poster = vc_program["poster"];
            }

            if (poster != null && poster["images"]["url"] != null && poster["images"]["index"].Count > 0)
            {
                // Replace does a literal swap, not formatting, so a template ".../img_%02d.jpg"
                // with first index 3 becomes ".../img_3.jpg" without zero padding.
                imagePath = poster["images"]["url"].ToString().Replace("%02d", poster["images"]["index"][0].ToString());
            }

            // Fixed view type for every channel item.
            itemViewType = 5;

            if (vc_program != null)
            {
                title = vc_program["title"]?.ToString();
                voiceTouchText = title;
                // A flag without "Y" maps to "18", one containing "Y" maps to "0"; without a flag,
                // originalRatingValue keeps its earlier value.
                if (vc_program["cert_flag"] != null)
                {
                    if (!vc_program["cert_flag"].ToString().Contains("Y"))
                    {
                        originalRatingValue = "18";
                    }
                    else
                    {
                        originalRatingValue = "0";
                    }
                }
            }

            if (model["vc_channel"]["number"] != null) {
                // Puts the raw channel number into the localized channel text, which GetTtsText
                // later speaks.
                channeNo = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, (string)model["vc_channel"]["number"], null);
            }

            if (model["vc_channel"] != null)
            {
                if(model["vc_channel"]["name"] != null) {
                    addtext[0] = (string) model["vc_channel"]["name"];
                }
                
                SafeJsonElement schedule = model["vc_channel"]["schedule"];
                if(schedule != null) {
                    // Start and end times are copied as the server sent them, with no conversion.
                    startTime = (string)schedule["start_time"];
                    endTime = (string)schedule["end_time"];
                }
            }
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            JsonData jsonData1 = new JsonData
            {
                ["0"] = ""
            };
            // Speaks the number only when it was set from vc_channel.number.
            if (channeNo.Length > 0) {
                ttsText.Append(channeNo);
                ttsText.Append(", ");

            }

            if (!string.IsNullOrEmpty(addtext[0])) {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }
            /* Original Content Lock Check Code */
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString)) {
                // Unlike the other parts, the locked notice ends with ". ".
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }

            return ttsText.ToString();
        }
    }
}
