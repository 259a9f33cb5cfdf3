/*
 * Builds a search-result item for an app from the "app_info" object of a server result, on top of
 * the fields BaseModel's constructor reads from the same element. The constructor turns the raw
 * JSON into display strings: addtext[0] gets the category, addtext[1] an age label, and addtext[2]
 * a row of five colored star markups, while grade keeps the numeric score. GetTtsText later reads
 * those fields and the app's live install state to build the spoken description, so it gives a
 * full result only after construction.
 */
using System;
using System.Globalization;
using SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class AppsModel : BaseModel
    {
        public string appID = "";//app id
        /// <summary>
        /// Stays -1.0 when the result has no evaluation_score, and GetTtsText uses that to leave
        /// the score out.
        /// </summary>
        private double grade = -1.0;

        public AppsModel(SafeJsonElement model) : base(model)
        {
            itemViewType = 1;
            if (model["app_info"] != null)
            {
                SafeJsonElement app_info = model["app_info"];
                appID = (string)app_info["id"];
                title = (string)app_info["title"];
                voiceTouchText = title;
                addtext[0] = (string)app_info["category"];
                imagePath = (string)app_info["poster"]["images"]["url"];
                // On 4K TVs the "250x250" token in the poster URL becomes "448x448"; the ?. keeps
                // a missing URL null instead of throwing.
                if (TVStatusGetter.Instance.Is4KTV())
                {
                    imagePath = imagePath?.Replace("250x250", "448x448");
                }
                SearchLogger.Log("imagePath : " + imagePath);
                thumbnailRatioType = Types.ImageRatio.TYPE_1_1;
                if (app_info["age_limit"] != null)
                {
                    addtext[1] = (string)app_info["age_limit"];
                    SearchLogger.Log($"----- app title=[{title}]'s age_limit=[{addtext[1]}]");
                    // An age limit of "0" becomes the localized all-ages text, and any other value
                    // gets a plus sign, so "12" becomes "12+".
                    if (addtext[1] == "0")
                    {
                        addtext[1] = TextResources.Resources.COM_SID_ALL_AGES;
                    }
                    else
                    {
                        addtext[1] += "+";
                    }
                }
                if (app_info["evaluation_score"] != null)
                {
                    // The score is parsed with "." as the decimal separator, so "4.5" reads the
                    // same whatever the device culture is.
                    NumberFormatInfo provider = new NumberFormatInfo
                    {
                        NumberDecimalSeparator = "."
                    };
                    grade = Convert.ToDouble((string)app_info["evaluation_score"], provider);

                    // Math.Round rounds halves to even by default: 3.6 gives 4 filled slots, but
                    // 4.5 gives 4 and 2.5 gives 2.
                    double count = Math.Round(grade);
                    string black_star = "";
                    string white_star = "";

                    // For a reversed OSD the two color strings swap and the count is mirrored, so
                    // a score rounding to 4 emits one slot and then four, putting the filled color
                    // in the last four slots.
                    if (FunctionProvider.Instance.IsOSDReversed())
                    {
                        black_star = " <color value='0x6629C5FF'>\uF072</color>";
                        white_star = " <color value='0xFF29C5FF'>\uF072</color>";
                        count = 5 - count;
                    }
                    else
                    {
                        black_star = " <color value='0xFF29C5FF'>\uF072</color>";
                        white_star = " <color value='0x6629C5FF'>\uF072</color>";
                    }

                    addtext[2] = "";
                    for (int i = 0; i < 5; i++)
                    {
                        if (i < count)
                        {
                            addtext[2] += black_star;
                        }
                        else
                        {
                            addtext[2] += white_star;
                        }
                    }
                    SearchLogger.Log($"----- app title=[{title}]'s evaluation_score=[{(string)app_info["evaluation_score"]}], grade=[{grade}], count=[{count}], star=[{addtext[2]}]");
                }
            }
        }

        public override string GetTtsText() 
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            if (!string.IsNullOrEmpty(addtext[0]))
            {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[1]))
            {
                ttsText.Append(addtext[1]);
                ttsText.Append(", ");
            }
            // Only true when the constructor parsed a score; the double is appended in the current
            // culture's number format.
            if (grade > -1.0)
            {
                ttsText.Append(grade);
                ttsText.Append(", ");
            }

            // Any non-zero state adds the installed text, and state 2 also adds the locked text.
            int installedState = FunctionProvider.Instance.GetAppStateInfo(appID);
            if (installedState != 0)
            {
                ttsText.Append(TextResources.Resources.TV_SID_INSTALLED);
                ttsText.Append(", ");
                if(installedState == 2)
                {
                    ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                    ttsText.Append(". ");
                }
            }
            return ttsText.ToString();
        }
    }
}
