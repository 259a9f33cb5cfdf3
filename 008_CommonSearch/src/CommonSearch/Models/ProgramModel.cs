/*
 * Turns one search-result JSON item into a program tile for the search UI. The one-argument
 * constructor first classifies how the program can be watched: CheckUmdVods reads the "umd_vods"
 * list, then CheckUmdChannels looks for tunable, currently on-air channels in "umd_channels" and
 * may widen that class. Items left at NONE are not parsed. The channel checks leave channelNumber,
 * channelIcon, startTime and endTime behind, and ParseProgramData uses them with the class to fill
 * the inherited display fields (title, rating, year, logos, price, view type). GetTtsText later
 * turns the same fields into spoken text.
 */
using System;
using System.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Hybridcast.Types;
using static Tizen.TV.Service.CommonSearch.CommonDefine;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class ProgramModel : BaseModel
    {
        // Is it available for UMD-P? ProgramAvailableType.NONE means not available
        public ProgramAvailableType availableType = ProgramAvailableType.NONE;
        /// <summary>
        /// Written by CheckDVBEpgTunAble or CheckEpgTunAble during the channel scan and fed into
        /// the localized channel label; stays null when no channel check ran.
        /// </summary>
        private string channelNumber = null;
        /// <summary>
        /// Poster URL of the on-air channel counted last in CheckUmdChannels; when set, it replaces
        /// the logo in the channel branches of ParseProgramData.
        /// </summary>
        private string channelIcon = null;
        /// <summary>
        /// Position in "umd_channels" of that same channel; when two on-air channels are found it
        /// points at the second.
        /// </summary>
        public int channelIndex = 0;
        public string contentID = "";
        public string programCpAppId = "";
        public string programDeeplinkUrl = "";
        public string programCpName = "";
        /// <summary>
        /// Channel number and name kept only for the spoken text built by GetTtsText; both stay
        /// empty when no channel branch of ParseProgramData runs.
        /// </summary>
        private string ttschannelnum = "";
        private string ttschannelname = "";
        /// <summary>
        /// Filled only for ONE_CHANNEL items, from the first "umd_channels" entry.
        /// </summary>
        public string channelName = "";

        /// <summary>
        /// Uses the caller's class as given and parses at once. No channel scan runs, so
        /// channelIcon and channelNumber keep their null defaults, and startTime and endTime keep
        /// whatever the base set.
        /// </summary>
        public ProgramModel(SafeJsonElement model, ProgramAvailableType programType)
            : base(model)
        {
            availableType = programType;
            ParseProgramData(model);
        }

        /// <summary>
        /// Classifies the item first. When CheckAvailableForProgram returns false the constructor
        /// returns early, so only what the base constructor set is filled and availableType stays
        /// NONE.
        /// </summary>
        public ProgramModel(SafeJsonElement model)
            : base(model)
        {
            if (!CheckAvailableForProgram(model))
            {
                return;
            }

            ParseProgramData(model);
        }

        /// <summary>
        /// Works in two stages: program metadata from "umd_program", then logos, price and view
        /// type chosen by availableType. The branches are not exclusive: ONE_CP_MORE_OPTION runs
        /// both the single-CP block and the grid block, so it ends as a grid tile whose slot 0 logo
        /// is rewritten by the grid loop.
        /// </summary>
        private void ParseProgramData(SafeJsonElement model)
        {
            if (model["umd_program"] != null)
            {
                title = (string)model["umd_program"]["title"];
                voiceTouchText = title;

                if (model["umd_program"]["genres"] != null && model["umd_program"]["genres"].IsArray && model["umd_program"]["genres"].Count > 0
                    && model["umd_program"]["genres"][0]["name"] != null)
                {
                    genre = (string)model["umd_program"]["genres"][0]["name"];
                }

                // The plain rating is only a fallback. A non-blank "parental_rating_text" below
                // replaces it, and the final value goes into the rating slot and to the parental
                // lock check in GetTtsText.
                if (model["umd_program"]["rating"] != null)
                {
                    var rating = (string)model["umd_program"]["rating"];
                    SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [" + rating + "]");
                    originalRatingValue = rating;
                }
                else
                {
                    SearchLogger.I("[" + SystemSettingsWrapper.Instance.GetCountrycode() + "], content: [" + title + "]'s rating = [NULL]");
                    originalRatingValue = "";
                }

                // "parental_rating_multi" is an oject
                if (model["umd_program"]["parental_rating_multi"].IsObject)
                {
                    // Kept as a JSON string so GetTtsText can pass it to
                    // CheckAdultLockUsingMultiJsonString.
                    originalMultiRatingJsonString = model["umd_program"]["parental_rating_multi"].ToPrettyJsonString();
                }

                // "parental_rating_text" is a string
                if (model["umd_program"]["parental_rating_text"].IsString
                && !string.IsNullOrWhiteSpace((string)model["umd_program"]["parental_rating_text"]))
                {
                    originalRatingValue = (string)model["umd_program"]["parental_rating_text"];
                }
                addtext[(int)addTextStringType.ADDTEXT_RATING] = originalRatingValue;

                if (model["umd_program"]["original_air_date"] != null)
                {
                    var originalAirDate = (string)model["umd_program"]["original_air_date"];

                    // Keeps the first four characters as the year: "2019-05-01" gives "2019". A
                    // bare four-character value such as "2019" fails the length test, and no year
                    // is set.
                    if (!string.IsNullOrEmpty(originalAirDate) && originalAirDate.Length > 4)
                    {
                        addtext[(int)addTextStringType.ADDTEXT_YEAR] = originalAirDate.Substring(0, 4);
                    }
                }

                if (model["umd_program"]["scores"] != null && model["umd_program"]["scores"].IsArray && model["umd_program"]["scores"].Count > 0
                    && model["umd_program"]["scores"][0] != null)
                {
                    if (model["umd_program"]["scores"][0]["score"] != null)
                    {
                        // A score of "7.8" is shown as "7.8/10.0".
                        imdbScore = (string)model["umd_program"]["scores"][0]["score"] + "/10.0";
                    }
                    if (model["umd_program"]["scores"][0]["image"]["url"] != null)
                    {
                        imdbUrl = (string)model["umd_program"]["scores"][0]["image"]["url"];
                    }
                }

                // The raw poster URL is read first, CheckImageRatio inspects the same image
                // object, and only then is the URL rewritten by ResziePosterUrl.
                imagePath = (string)model["umd_program"]["poster"]["images"]["url"];
                CheckImageRatio(model["umd_program"]["poster"]["images"]);
                imagePath = ResziePosterUrl(imagePath);
                contentID = (string)model["umd_program"]["id"];
            }

            // Vertical is the default; the ONE_CHANNEL and grid branches below replace it.
            itemViewType = (int)ViewType.VIEW_TYPE_VERTICAL;

            SearchLogger.Log("-----availableType=[" + availableType + "]");

            // Single-CP items take the logo, app id and app name from the first "umd_vods" entry,
            // and the deeplink, price and quality from that entry's first option.
            if (availableType == ProgramAvailableType.ONE_CP_ONE_OPTION ||
                availableType == ProgramAvailableType.ONE_CP_MORE_OPTION
                )
            {
                if (model["umd_vods"][0] != null)
                {
                    // Appends a height parameter using the platform's CP icon pixel size.
                    logoIcon[0] = (string)model["umd_vods"][0]["poster"]["images"]["url"] +
                                   "&h=" + FunctionProvider.Instance.GetCPIconPixelSize();
                    SearchLogger.Log("-----logoIcon : " + logoIcon[0]);

                    programCpAppId = (string)model["umd_vods"][0]["app_id"];
                    SearchLogger.Log("-----programCpAppId : " + programCpAppId);

                    programCpName = (string)model["umd_vods"][0]["app_name"];
                    SearchLogger.Log("-----programCpName : " + programCpName);

                    if (model["umd_vods"][0]["options"][0] != null)
                    {

                        programDeeplinkUrl = (string)model["umd_vods"][0]["options"][0]["deeplink"];
                        SearchLogger.Log("-----programDeeplinkUrl : " + programDeeplinkUrl);

                        string licenseStr = "";
                        if (model["umd_vods"][0]["options"][0]["license"] != null)
                        {
                            licenseStr = (string)model["umd_vods"][0]["options"][0]["license"];
                        }
                        SearchLogger.Log("-----item license Info : " + licenseStr);

                        // Maps the license keyword to a localized price label. Any other keyword,
                        // or none, leaves price as it was.
                        switch (licenseStr)
                        {
                            case "free":
                                price = TextResources.Resources.COM_SID_FREE_M_FREE;
                                break;
                            case "rental":
                                price = TextResources.Resources.COM_TV_SID_RENT;
                                break;
                            case "purchase":
                                price = TextResources.Resources.TV_SID_PURCHASE;
                                break;
                            case "subscription":
                                price = TextResources.Resources.TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION;
                                break;
                            case "authentication":
                                price = TextResources.Resources.TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN;
                                break;
                        }
                        SearchLogger.Log("-----item price Info : " + price);

                        if (model["umd_vods"][0]["options"][0]["quality"] != null)
                        {
                            addtext[(int)addTextStringType.ADDTEXT_QUALITY] =
                                (string)model["umd_vods"][0]["options"][0]["quality"];
                        }
                        SearchLogger.Log("-----item quality Info : " + addtext[(int)addTextStringType.ADDTEXT_QUALITY]);

                        if (model["umd_vods"][0]["options"][0]["attributes"].IsArray &&
                            model["umd_vods"][0]["options"][0]["attributes"].Count > 0 &&
                            model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"] != null )
                        {
                            hdr10Url = (string)model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"];
                        }
                    }
                }
            }

            // A single on-air channel gives a horizontal tile. Its logo falls back from the
            // channel poster to the default channel logo, and its channel name goes into the
            // language text slot.
            if (availableType == ProgramAvailableType.ONE_CHANNEL)
            {
                itemViewType = (int)ViewType.VIEW_TYPE_HORIZON;
                if (!string.IsNullOrEmpty(channelIcon))
                {
                    logoIcon[0] = channelIcon;
                }

                if (string.IsNullOrEmpty(logoIcon[0]))
                {
                    logoIcon[0] = ResourceManager.ICON_SEARCH_CH_DEFAULT_LOGO;
                }

                // channelNumber comes from the tunable check in the channel scan and is wrapped in
                // the localized channel format. channeNo is displayed, and the same text is reused
                // for speech.
                channeNo = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber);
                ttschannelnum = channeNo;
                if (model["umd_channels"][0]["channel_name"] != null)
                {
                    addtext[(int)addTextStringType.ADDTEXT_LANGUAGE] = (string)model["umd_channels"][0]["channel_name"];
                    ttschannelname = addtext[(int)addTextStringType.ADDTEXT_LANGUAGE];
                    channelName = addtext[(int)addTextStringType.ADDTEXT_LANGUAGE];
                }
                SearchLogger.Log("-----" + title + ", " + addtext[(int)addTextStringType.ADDTEXT_LANGUAGE] + ", umd_channels=[" + (string)model["umd_channels"] + "]");
            }

            if (availableType == ProgramAvailableType.MORE_CP_OR_CHANNELS ||
                availableType == ProgramAvailableType.ONE_CP_MORE_OPTION
                )
            {
                itemViewType = (int)ViewType.VIEW_TYPE_GRIDVIEW;
                // Grid items with no VOD list take only the channel logo and the spoken channel
                // data, with no more-count.
                if (model["umd_vods"] == null || !model["umd_vods"].IsArray || model["umd_vods"].Count == 0)
                {
                    if (!string.IsNullOrEmpty(channelIcon))
                    {
                        logoIcon[0] = channelIcon;
                    }

                    if (string.IsNullOrEmpty(logoIcon[0]))
                    {
                        logoIcon[0] = ResourceManager.ICON_SEARCH_CH_DEFAULT_LOGO;
                    }

                    ttschannelnum = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber);

                    if (model["umd_channels"][0]["channel_name"] != null)
                    {
                        ttschannelname = (string)model["umd_channels"][0]["channel_name"];
                    }
                }
                else
                {
                    int index = 0;

                    // Only IsOnAirChannel sets startTime and endTime, so both being present means
                    // an on-air channel was found. That channel takes logo slot 0, and VOD logos
                    // start at slot 1.
                    if (!string.IsNullOrEmpty(this.startTime) && !string.IsNullOrEmpty(this.endTime))
                    {
                        if (!string.IsNullOrEmpty(channelIcon))
                        {
                            logoIcon[index] = channelIcon;
                        }

                        if (string.IsNullOrEmpty(logoIcon[0]))
                        {
                            logoIcon[0] = ResourceManager.ICON_SEARCH_CH_DEFAULT_LOGO;
                        }
                        index++;

                        ttschannelnum = CommonFunction.TransferMultiLanguage(TextResources.Resources.COM_SID_MIX_CHANNEL, channelNumber);

                        if (model["umd_channels"][0]["channel_name"] != null)
                        {
                            ttschannelname = (string)model["umd_channels"][0]["channel_name"];
                        }
                    }

                    if (model["umd_vods"] != null && model["umd_vods"].IsArray)
                    {
                        int i = 0;
                        // Fills logo slots up to index 2, three in all. With an on-air channel and
                        // five VODs, slot 0 holds the channel and slots 1 and 2 hold VODs 0 and 1;
                        // i stops at 2 and morecount becomes "+3". Five VODs without a channel
                        // fill three slots and give "+2".
                        for (; i < model["umd_vods"].Count && index < 3; index++, i++)
                        {
                            SearchLogger.Log("-----logoindex[" + index + "]");
                            logoIcon[index] = (string)model["umd_vods"][i]["poster"]["images"]["url"] +
                                              "&h=" + FunctionProvider.Instance.GetCPIconPixelSize();
                        }
                        if (model["umd_vods"].Count > i)
                        {
                            this.morecount = "+" + (model["umd_vods"].Count - i);
                        }
                        // Every level is checked for presence, array type and length before the
                        // HDR badge URL of the first VOD's first option is read.
                        if (model["umd_vods"].Count>0 && 
                            model["umd_vods"][0]["options"].IsArray &&
                            model["umd_vods"][0]["options"].Count > 0 &&
                            model["umd_vods"][0]["options"][0]["attributes"].IsArray &&
                            model["umd_vods"][0]["options"][0]["attributes"].Count > 0 &&
                            model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"] != null)
                        {
                            hdr10Url = (string)model["umd_vods"][0]["options"][0]["attributes"][0]["image"]["url"];
                        }
                    }
                }
            }
        }

        //Control content opport true or false
        private bool CheckAvailableForProgram(SafeJsonElement model)
        {
            SearchLogger.Log("-----TITLE----------------------------------------[" + (string)model["umd_program"]["title"] + "]");

            availableType = ProgramAvailableType.NONE;

            if (model["umd_vods"] == null && model["umd_channels"] == null)
            {
                SearchLogger.Log("umd_vods == null && umd_channels == null, availableType = " + availableType);
                return false;
            }

            // CheckUmdVods must run before CheckUmdChannels, because the channel check widens a
            // VOD class it finds already set to MORE_CP_OR_CHANNELS. The item counts as available
            // only if either step set a class.
            CheckUmdVods(model["umd_vods"]);
            CheckUmdChannels(model);

            SearchLogger.Log("-----availableType = " + availableType);

            if (availableType == ProgramAvailableType.NONE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// One entry whose "options" array holds exactly one item gives ONE_CP_ONE_OPTION. One
        /// entry with any other options shape gives ONE_CP_MORE_OPTION, and two or more entries
        /// give MORE_CP_OR_CHANNELS. An empty or non-array list, or a null single entry, leaves
        /// availableType unchanged.
        /// </summary>
        private void CheckUmdVods(SafeJsonElement umd_vods)
        {
            int umdCount = 0;
            if (umd_vods != null && umd_vods.IsArray && umd_vods.Count > 0)
            {
                umdCount = umd_vods.Count;
                SearchLogger.Log("-----umd_vods Count: " + umd_vods.Count);

                if (umdCount == 1)
                {
                    if (umd_vods[0] != null)
                    {
                        SearchLogger.Log("-----umd_vods=app_name: " + (string)umd_vods[0]["app_name"]);

                        if (umd_vods[0]["options"] != null && umd_vods[0]["options"].IsArray && umd_vods[0]["options"].Count == 1)
                        {
                            availableType = ProgramAvailableType.ONE_CP_ONE_OPTION;
                            SearchLogger.Log("-----programType = " + availableType);
                            return;
                        }

                        availableType = ProgramAvailableType.ONE_CP_MORE_OPTION;
                        SearchLogger.Log("-----programType = " + availableType);
                        return;
                    }
                }
                else if (umdCount > 1)
                {
                    availableType = ProgramAvailableType.MORE_CP_OR_CHANNELS;
                    SearchLogger.Log("-----programType = " + availableType);
                }
            }
        }

        /// <summary>
        /// Counts channels that are both tunable and on air, stopping at the second match, so the
        /// count is 0, 1 or 2. A missing or non-array list, or no usable antenna config, leaves
        /// availableType unchanged.
        /// </summary>
        private void CheckUmdChannels(SafeJsonElement model)
        {
            if (model["umd_channels"] == null || !model["umd_channels"].IsArray)
            {
                SearchLogger.Log("umd_channels == null or is not array, availableType = " + availableType);
                return;
            }

            if (Tuning.Instance.remoteContentConfig == null || Tuning.Instance.remoteContentConfig.AntennaMode == TVAntennaMode.NONE)
            {
                SearchLogger.Log("remoteContentConfig error, availableType = " + availableType);
                return;
            }

            int umdCount = 0;
            for (int i = 0; i < model["umd_channels"].Count; i++)
            {
                SafeJsonElement channelInfo = model["umd_channels"][i];
                SearchLogger.Log(channelInfo.ToPrettyJsonString());

                // The DVB path (triplet support and RF channel type) maps source ids through a
                // service id; every other case goes to CheckEpgTunAble. The tunable check runs
                // first and writes channelNumber as it goes. IsOnAirChannel runs only when that
                // check passed.
                if (TVStatusGetter.Instance.IsTripletSupported() && Tuning.Instance.GetChannelType() == "RF")
                {
                    // for DVB
                    if (CheckDVBEpgTunAble(channelInfo) && IsOnAirChannel(channelInfo))
                    {
                        // On each match the icon and index are overwritten, so with two matches
                        // they describe the second channel.
                        this.channelIcon = (string)model["umd_channels"][i]["poster"]["images"]["url"];
                        this.channelIndex = i;
                        umdCount++;
                        if (umdCount > 1) // Add new condition [ON_CHANNEL]Display only one on-air channel for Multi channel(UMD.B.c)
                        {
                            SearchLogger.Log("-----umd_channels contains more on_air channels, no need check remain channels' shedule");
                            break;
                        }
                    }
                }
                else
                {
                    // for none DVB
                    if (CheckEpgTunAble(channelInfo) && IsOnAirChannel(channelInfo))
                    {
                        this.channelIcon = (string)model["umd_channels"][i]["poster"]["images"]["url"];
                        this.channelIndex = i;
                        umdCount++;
                        if (umdCount > 1) // Add new condition [ON_CHANNEL]Display only one on-air channel for Multi channel(UMD.B.c)
                        {
                            SearchLogger.Log("-----umd_channels contains more on_air channels, no need check remain channels' shedule");
                            break;
                        }
                    }
                }
            }

            SearchLogger.Log("----- umd_channels contains [" + umdCount + "] on_air channel(s)");

            // One match alone gives ONE_CHANNEL. Two matches, or any match on top of a VOD class,
            // give MORE_CP_OR_CHANNELS. For example, one VOD with one option plus one on-air
            // channel ends as MORE_CP_OR_CHANNELS.
            if (umdCount > 0)
            {
                if (availableType == ProgramAvailableType.NONE)
                {
                    if (umdCount == 1)
                    {
                        SearchLogger.Log("-----availableType = " + ProgramAvailableType.ONE_CHANNEL);
                        availableType = ProgramAvailableType.ONE_CHANNEL;
                    }
                    else
                    {
                        SearchLogger.Log("-----availableType = " + ProgramAvailableType.MORE_CP_OR_CHANNELS);
                        availableType = ProgramAvailableType.MORE_CP_OR_CHANNELS;
                    }
                }
                else
                {
                    // availableType is ONE_CP_ONE_OPTION, ONE_CP_MORE_OPTION, or MORE_CP_OR_CHANNELS
                    SearchLogger.Log("-----availableType = " + ProgramAvailableType.MORE_CP_OR_CHANNELS);
                    availableType = ProgramAvailableType.MORE_CP_OR_CHANNELS;
                }
            }
        }

        /// <summary>
        /// Walks the schedules and takes the first one whose interval holds the current UTC time,
        /// start inclusive and end exclusive, so a program ending exactly now is not on air. It
        /// stores that schedule's start and end strings, which ParseProgramData and GetTtsText
        /// later test.
        /// </summary>
        private bool IsOnAirChannel(SafeJsonElement umd_channel)
        {
            if (umd_channel["schedules"] != null && umd_channel["schedules"].IsArray && umd_channel["schedules"][0] != null)
            {
                SearchLogger.Log("----- schedules " + (string)umd_channel["schedules"]);
                for (int i = 0; i < umd_channel["schedules"].Count; i++)
                {
                    string endTimeStr   = (string)(umd_channel["schedules"][i]["end_time"]);
                    string startTimeStr = (string)(umd_channel["schedules"][i]["start_time"]);

                    // The current time is formatted in the same UTC pattern and parsed back with
                    // the same converter as the schedule times, so all three values can be
                    // compared.
                    string curTimeStr = TimeMgr.GetCurUtcTimeStr("%Y-%m-%dT%H:%M:%SZ");
                    long curT = TimeMgr.ConvertStringToUTCTime(curTimeStr);
                    long startT = TimeMgr.ConvertStringToUTCTime(startTimeStr);
                    long endT = TimeMgr.ConvertStringToUTCTime(endTimeStr);

                    SearchLogger.Log("-----item_startT[" + startTimeStr + "], curTime[" + curTimeStr + "], item_endT[" + endTimeStr + "]");
                    SearchLogger.Log("-----startT[" + startT + "], curT[" + curT + "], endT[" + endT + "]");
                    
                    if (curT >= startT && curT < endT)
                    {
                        this.startTime = startTimeStr;
                        this.endTime = endTimeStr;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Needs a source id that maps to a non-empty service id; the major number becomes
        /// channelNumber. An exception during the lookup is only logged, and the channel still
        /// counts as tunable.
        /// </summary>
        private bool CheckDVBEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");

            if (model["source_id"] == null)
            {
                return false;
            }
            string sourceID = (string)model["source_id"];
            SearchLogger.Log("sourceID : " + sourceID);

            try
            {
                string serviceID = Tuning.Instance.GetTCServiceIdByProgramSourceID(sourceID);
                if(serviceID == "")
                {
                    return false;
                }
                int majro;
                int minor;
                TuneWrapper.Instance.GetMajroAndMinor(serviceID, out majro, out minor);
                channelNumber = majro.ToString();

                SearchLogger.E("MAJOR = " + majro + " MINOR = " + minor);
            }
            catch (Exception e)
            {
                SearchLogger.E(e.Message);
            }

            return true;
        }

        /// <summary>
        /// Outside RF, any non-empty "channel_number" passes without a tunable lookup and is used
        /// directly. On RF, the source id must map to a non-empty UMD channel number, which becomes
        /// channelNumber.
        /// </summary>
        private bool CheckEpgTunAble(SafeJsonElement model)
        {
            SearchLogger.Log("in");

            if (Tuning.Instance.GetChannelType() != "RF")
            {
                // none DVB
                if (string.IsNullOrEmpty((string)model["channel_number"]))
                {
                    SearchLogger.Log("NOT RF! No ChNum! Return False!");
                    return false;
                }

                SearchLogger.Log("NOT RF! No need to check tunable, set ch num, return true");
                channelNumber = (string)model["channel_number"];
                return true;
            }

            // DVB
            if (model["source_id"] == null)
            {
                SearchLogger.Log("channel source_id error");
                return false;
            }

            var curSourceId = model["source_id"].ToString();
            SearchLogger.Log("checked sourceID in tunable list, sourceID = " + curSourceId);

            channelNumber = Tuning.Instance.GetUMDChannelNumberBySourceID(curSourceId);
            if (string.IsNullOrEmpty(channelNumber))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the spoken text on every call, clearing the buffer first. With no VOD list it
        /// speaks the title, channel number, channel name and a locked notice. With VODs and an
        /// on-air schedule it speaks the title, channel number and name, price, year and rating.
        /// Otherwise it speaks the title, year and the locked notice.
        /// </summary>
        public override String GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            
            ttsText.Append(this.title);
            ttsText.Append(", ");
            if (this.rawData["umd_vods"] == null || !rawData["umd_vods"].IsArray || rawData["umd_vods"].Count == 0)
            {
                if (this.ttschannelnum.Length > 0)
                {
                    ttsText.Append(this.ttschannelnum);
                    ttsText.Append(", ");
                }

                if (!string.IsNullOrEmpty(this.ttschannelname))
                {
                    ttsText.Append(this.ttschannelname);
                    ttsText.Append(", ");
                }

                // Check parenting lock
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(this.originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(this.originalMultiRatingJsonString))
                {
                    // Spoken when either the plain rating or the multi-rating JSON triggers the
                    // parental lock.
                    ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                    ttsText.Append(", ");
                }
            }
            else if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                if (this.ttschannelnum.Length > 0)
                {
                    ttsText.Append(this.ttschannelnum);
                    ttsText.Append(", ");
                }

                if (!string.IsNullOrEmpty(this.ttschannelname))
                {
                    ttsText.Append(this.ttschannelname);
                    ttsText.Append(", ");
                }

                // Only the Free label is spoken; rental, purchase and the other price labels are
                // left out.
                if (this.price == TextResources.Resources.COM_SID_FREE_M_FREE)
                {
                    ttsText.Append(this.price);
                    ttsText.Append(", ");
                }

                if (!string.IsNullOrEmpty(this.addtext[(int)addTextStringType.ADDTEXT_YEAR]))
                {
                    ttsText.Append(this.addtext[(int)addTextStringType.ADDTEXT_YEAR]);
                    ttsText.Append(", ");
                }

                if (!string.IsNullOrEmpty(this.addtext[(int)addTextStringType.ADDTEXT_RATING]))
                {
                    ttsText.Append(this.addtext[(int)addTextStringType.ADDTEXT_RATING]);
                    ttsText.Append(". ");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.addtext[(int)addTextStringType.ADDTEXT_YEAR]))
                {
                    ttsText.Append(this.addtext[(int)addTextStringType.ADDTEXT_YEAR]);
                    ttsText.Append(", ");
                }

                // Check parenting lock
                if (ParentLockPluginWrapper.Instance.CheckAdultLock(this.originalRatingValue) ||
                    ParentLockPluginWrapper.Instance.CheckAdultLockUsingMultiJsonString(this.originalMultiRatingJsonString))
                {
                    ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                    ttsText.Append(", ");
                }
            }

            return ttsText.ToString();
        }
    }
}
