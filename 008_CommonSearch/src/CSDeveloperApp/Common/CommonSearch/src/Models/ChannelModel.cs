/*
 * Builds a search-result card model for a broadcast channel from a JSON search item. It fills the
 * poster, logo, title, rating, air year, channel number, channel name and an upcoming flag in the
 * shared BaseModel fields. The constructor does all parsing once. ParseChannelNumberString is
 * called from the constructor and reads the raw data kept by the base class. GetTtsText later
 * reads the fields the constructor filled to build the spoken description. Program details and the
 * schedule are read only when the item type is "umd_channel".
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.UIControls.Generic;
using Tizen.TV.UIControls.Generic.TextLabel;
using static Tizen.TV.Service.CommonSearch.SearchEnums;
using static Tizen.TV.Service.CommonSearch.Types;
using Tizen.TV.Broadcast.TVService.XML.XMLElementTypes;
using Tizen.TV.Service.Notifications.SnapTray;
using Tizen.TV.UIControls.Tile;
using Tizen.TV.UIControls.Tile.Controls;
using System.Runtime.Loader;
using Tizen.TV.Device.Terms;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class ChannelModel : BaseModel
    {
        public string channelName = "";

        public ChannelModel(SafeJsonElement model) : base(model)
        {
            // The poster comes from "program" when present, otherwise from "umd_program"; if
            // neither has one, posterItem stays null and imagePath is not assigned in this
            // constructor.
            SafeJsonElement posterItem = null;
            if (model["program"]["poster"] != null)
            {
                posterItem = model["program"]["poster"];
            }
            else if (model["umd_program"]["poster"] != null)
            {
                posterItem = model["umd_program"]["poster"];
            }
            this.logoIcon[0] = (string)model["umd_channel"]["poster"]["images"]["url"];
            // An empty or missing channel logo URL falls back to the default logo resource, so
            // logoIcon[0] is not left empty.
            if (string.IsNullOrEmpty(this.logoIcon[0]))
            {
                this.logoIcon[0] = ResourceManager.ICON_SEARCH_CH_DEFAULT_LOGO;       // default logo image
            }
            // Poster, images and images.url must all be present before the URL is built; the
            // "%02d" placeholder in the URL is filled with the first entry of images.index.
            if (posterItem != null && posterItem["images"] != null && posterItem["images"]["url"] != null)
            {
                 // It's just for the 'index' of the last Channel card.
                imagePath = posterItem["images"]["url"].ToString().Replace("%02d", posterItem["images"]["index"][0].ToString());   
                CheckImageRatio(posterItem["images"]);
                imagePath = ResziePosterUrl(imagePath);
            }
            itemViewType = uniqueTypeIndex.CHANNEL;

            // Everything below depends on the item type being "umd_channel"; other types keep only
            // the poster, logo and view type set above, plus the title copied into voiceTouchText.
            if (type == "umd_channel")
            {
                if (model["umd_program"] != null)
                {
                    title = (string)model["umd_program"]["title"];

                    // The rating starts as the plain "rating" field, or empty when it is missing,
                    // and is overridden below by parental_rating_text when that is a non-blank
                    // string; the result ends up in addtext[1].
                    if (model["umd_program"]["rating"] != null)
                    {
                        var tmpChannelRating = (string)model["umd_program"]["rating"];
                        SearchLogger.I($"[{SystemSettingsWrapper.Instance.GetCountrycode()}], content: [{title}]'s rating = [{tmpChannelRating}]");
                        originalRatingValue = tmpChannelRating;
                    }
                    else
                    {
                        SearchLogger.I($"[{SystemSettingsWrapper.Instance.GetCountrycode()}], content: [{title}]'s channelRating = [NULL]");
                        originalRatingValue = "";
                    }

                    // The multi-region rating is kept as a JSON string only when it is an object;
                    // GetTtsText passes it to the adult-lock check alongside originalRatingValue.
                    if (model["umd_program"]["parental_rating_multi"].IsObject)
                    {
                        originalMultiRatingJsonString = model["umd_program"]["parental_rating_multi"].ToPrettyJsonString();
                        SearchLogger.I("originalMultiRatingJsonString = " + originalMultiRatingJsonString);
                    }

                    if (model["umd_program"]["parental_rating_text"].IsString && !string.IsNullOrWhiteSpace((string)model["umd_program"]["parental_rating_text"]))
                    {
                        originalRatingValue = (string)model["umd_program"]["parental_rating_text"];
                        SearchLogger.I("originalRatingValue = " + originalRatingValue);
                    }

                    addtext[1] = originalRatingValue;

                    if (model["umd_program"]["original_air_date"] != null)
                    {
                        var temp = (string)model["umd_program"]["original_air_date"];
                        // Only the first four characters (the year part) are kept, and only when
                        // the value is longer than four characters; otherwise addtext[2] is left
                        // unset.
                        if (string.IsNullOrEmpty(temp) == false && temp.Length > 4)
                            addtext[2] = temp.Substring(0, 4);
                    }
                }

                if (model["umd_channel"] != null)
                {
                    SafeJsonElement umd_channel = model["umd_channel"];
                    // The channel number text comes from ParseChannelNumberString, which reads
                    // this.rawData rather than the local model variable.
                    channeNo = ParseChannelNumberString();

                    if (umd_channel["channel_name"] != null)
                    {
                        // The channel name fills both addtext[0], which GetTtsText speaks, and the
                        // public channelName field.
                        addtext[0] = (string)umd_channel["channel_name"];
                        channelName = addtext[0];
                    }

                    if (umd_channel["schedule"] != null)
                    {
                        SafeJsonElement schedule = umd_channel["schedule"];
                        endTime = (string)schedule["end_time"];
                        startTime = (string)schedule["start_time"];

                        // TimeMgr turns all three times into comparable numbers; the current time
                        // is first formatted with the same ISO-style pattern, so it goes through
                        // the same conversion as the schedule strings.
                        long curTime = TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ"));
                        long startT = TimeMgr.ConvertStringToUTCTime(startTime);
                        long endT = TimeMgr.ConvertStringToUTCTime(endTime);
                        SearchLogger.Log("----- schedule = " + (string)schedule);
                        SearchLogger.Log("-----item_startT[" + startTime +  "], curTime[" + TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ") + "], endTime[" + endTime + "]");
                        SearchLogger.Log("-----startT[" + startT.ToString() +  "], curT[" + curTime.ToString() + "], endT[" + endT.ToString() + "]");
                        // The item is flagged upcoming whenever the current time lies outside the
                        // half-open window [start, end): with a start of 10:00 and an end of
                        // 11:00, both 09:59 and 11:00 set isUpcomming, but 10:30 does not.
                        if (curTime < startT || curTime >= endT)
                        {
                            isUpcomming = true;
                        }
                    }
                }
            }
            this.voiceTouchText = title;
        }

        /// <summary>
        /// Chooses one of three sources for the channel number and wraps it in the localized
        /// channel label. With triplet support on an RF channel type, the source_id is mapped to a
        /// service id and only the major number is used, so major 7 and minor 2 yield "7". A lookup
        /// that throws is logged and leaves the number empty. Non-RF types read channel_number
        /// directly, and RF without triplet support asks Tuning by source_id.
        /// </summary>
        private string ParseChannelNumberString()
        {
            string channelNumber = "";
            string channelType = Tuning.Instance.GetChannelType();
            if (TVStatusGetter.Instance.IsTripletSupported() && channelType == "RF")
            {
                string sourceID = (string)this.rawData["umd_channel"]["source_id"];
                SearchLogger.Log("sourceID : " + sourceID);

                try
                {
                    string tcServiceID = Tuning.Instance.GetTCServiceIdByProgramSourceID(sourceID);
                    // An empty service id skips the major/minor lookup and leaves the number
                    // empty.
                    if (tcServiceID != "")
                    {

                        TuneWrapper.Instance.GetMajroAndMinor(tcServiceID, out int majorNumber, out int minorNumber);
                        channelNumber = majorNumber.ToString();
						SearchLogger.E($"{"MAJOR = " + majorNumber} MINOR = {minorNumber}");
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.E(e.Message);
                }
            }
            else if (channelType != "RF")
            {
                channelNumber = (string)this.rawData["umd_channel"]["channel_number"];
            }
            else
            {
                channelNumber = Tuning.Instance.GetUMDChannelNumberBySourceID((string)this.rawData["umd_channel"]["source_id"]);
            }

            return CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber);
        }

        /// <summary>
        /// Builds the spoken text as title, channel number and channel name, each followed by ", ",
        /// skipping the number and the name when they are empty.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            var bundle = new LitJson.JsonData();
            bundle["0"] = "";
            if (channeNo.Length > 0)
            {
                ttsText.Append(channeNo);
                ttsText.Append(", ");
            }
            if (!string.IsNullOrEmpty(addtext[0]))
            {
                ttsText.Append(addtext[0]);
                ttsText.Append(", ");
            }
            // Either the single rating string or the multi-region JSON can trigger the locked
            // text, so both parental checks run on the values captured by the constructor.
            if (ParentLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue) || ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(originalMultiRatingJsonString))
            {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");
            }
            return ttsText.ToString();
        }
    }
}
