/*
 * Runs the CNCapsule program as a child process for each test and types voice-app messages, key
 * presses, waits, setting changes and assistant check requests on its input. Voice wraps a result
 * in the message-port command with a 300 ms wait, and Chat, VoiceCommand and Weather build
 * particular results on top of it. The tests compare dumped screens, the speech and selection
 * messages sent to the voice client, the app launches and the check replies. A run that closes the
 * window prints "(window hidden)" for a later dump, which many tests read as the last screen.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Tests.AppRunner;

namespace Tests
{
    /// <summary>CNCapsule (004), run as `dotnet run --project 004_CNCapsule` with voice-app messages and Bixby requests typed in.</summary>
    public class CNCapsuleTests
    {
        /// <summary>
        /// A null settings dictionary keeps the default device settings, in which the default
        /// assistant lets the program start.
        /// </summary>
        private static string CNCapsule(string input, string args = "", Dictionary<string, object> settings = null)
            => Run("004_CNCapsule", "CNCapsule", input, args, settings);

        /// <summary>
        /// Last throws if the run printed no screen, so tests that expect no window check for "==
        /// screen" instead.
        /// </summary>
        private static string Last(string output) => Screens(output).Last();

        /// <summary>A voice-app result on the app's message port (JSON in single quotes).</summary>
        private static string Voice(string viv) => "message CNCAPSULE_PORT \"data={'type':'65535','viv':{" + viv + "}}\"\nwait 300\n";

        /// <summary>
        /// Builds a text-and-image result whose answer text is shown and whose domain picks the
        /// panel title; non-empty hints add a recommend list of voice hints.
        /// </summary>
        private static string Chat(string domain, string answer, string hints = "")
            => Voice("'uitype':'textandimage','message':'ok','session_id':'s1','vivdata':{},'params':{'iflytek':{'domain':'" + domain + "','text':'q','answer':{'text':'" + answer + "'}}"
                + (hints.Length > 0 ? ",'recommend':{'list':[" + hints + "]}" : "") + "}");

        /// <summary>
        /// Four devices with indexes 7 to 10; with four items the list spans two pages in the IoT
        /// test.
        /// </summary>
        private const string IotList = "'uitype':'iot','message':'Which device?','actionid':'a1','domain':'IoT','vivdata':{'items':["
            + "{'text':'Lamp','text1':'Hall','icon':'l.png','index':'7'},{'text':'Fan','text1':'Bed','icon':'f.png','index':'8'},"
            + "{'text':'TV','text1':'Den','icon':'t.png','index':'9'},{'text':'Heater','text1':'Bath','icon':'h.png','index':'10'}]}";

        /// <summary>
        /// Sends a type-14 client function call whose argumentsJson holds a uri query such as
        /// x?OrdinalNumber=9, with its quotes escaped inside the JSON string.
        /// </summary>
        private static string VoiceCommand(string action, string query)
            => "message CNCAPSULE_PORT \"data={'type':'14','viv':{'ClientFunctionCall':{'actionId':'" + action + "','argumentsJson':'{\\'uri\\':\\'x?" + query + "\\'}'}}}\"\nwait 300\n";

        [Fact]
        public void Start_ExitsUnlessBixbyIsTheDefaultAssistant_AndWhenItChanges()
        {
            // With another app as the default assistant the program exits before printing any
            // screen.
            Assert.DoesNotContain("== screen", CNCapsule("dump\n", settings: new Dictionary<string, object> { ["db/multi-assistant/default_assistant_appid"] = "com.other.va" }));
            Assert.Equal("(window hidden)", Last(CNCapsule("dump\n")));
            // Changing the setting while the program runs makes it exit too, so the dump prints
            // nothing.
            string changed = CNCapsule("set db/multi-assistant/default_assistant_appid com.other.va\ndump\n");
            Assert.DoesNotContain("== screen", changed);
        }

        [Fact]
        public void TextAnswer_HalfPanel_UpExpandsAndScrolls_BackFolds()
        {
            // Thirty long sentences make the answer too long for the half panel, so it shows the
            // expand arrow.
            string text = string.Join(" ", Enumerable.Range(0, 30).Select(i => "Line " + i + " of a long answer about the history of television."));
            // Up expands and Down scrolls, so the second dump has the top shadow and no arrow;
            // Back folds it again.
            string output = CNCapsule(Chat("Baike", text) + "dump\nkey Up\nwait 500\nkey Down\ndump\nkey XF86Back\ndump\n");
            var screens = Screens(output);
            Assert.Contains("Line 29 of a long answer", screens[0]);
            Assert.Contains("Encyclopedia", screens[0]);
            Assert.Contains("icon_arrow_fullque.png", screens[0]);
            // The spoken line is fixed text, not the answer, and the voice app is told to show.
            Assert.Contains("message org.tizen.voice-client VOICE_CLIENT_HMP_API command=startTTS data=Here is what I found.", output);
            Assert.Contains("launch org.tizen.voice-app status=show", output);
            Assert.DoesNotContain("icon_arrow_fullque.png", screens[1]);
            Assert.Contains("shadow_up.png", screens[1]);
            Assert.Contains("icon_arrow_fullque.png", screens[2]);
            Assert.DoesNotContain("shadow_up.png", screens[2]);
        }

        [Fact]
        public void UtilityAnswer_ShowsQuestionAndResult()
        {
            // A calculator result shows the question, the answer and the Calculator title.
            string screen = Last(CNCapsule(Voice("'uitype':'tools','message':'ok','vivdata':{'intent':{'operation':'CALC'}},'params':{'iflytek':{'domain':'Utility_Calculator','text':'3 plus 4','answer':{'text':'3 + 4 = 7'}}}") + "dump\n"));
            Assert.Contains("\"3 plus 4\"", screen);
            Assert.Contains("\"3 + 4 = 7\"", screen);
            Assert.Contains("\"Calculator\"", screen);
        }

        [Fact]
        public void MessageScreen_ShowsAndSpeaksTheMessage_AFailedAnswerShowsNoResult()
        {
            string output = CNCapsule(Voice("'uitype':'message','message':'Okay, turning the volume up.','vivdata':{}") + "dump\n");
            Assert.Contains("\"Okay, turning the volume up.\"", Last(output));
            Assert.Contains("command=startTTS data=Okay, turning the volume up.", output);
            // With params but no iFlytek part, the message still shows.
            Assert.Contains("\"Okay.\"", Last(CNCapsule(Voice("'uitype':'message','message':'Okay.','vivdata':{},'params':{}") + "dump\n")));


            // An empty intent operation with a calculator domain shows a failure text; any one of
            // the listed phrases passes.
            string failed = Last(CNCapsule(Voice("'uitype':'textandimage','message':'ok','vivdata':{'intent':{'operation':''}},'params':{'iflytek':{'domain':'Utility_Calculator','text':'q','params':{'text':'q'},'answer':{'text':'x'}}}") + "dump\n"));
            Assert.Contains(new[] { "Sorry", "No result", "Nothing found", "I couldn't find", "still learning" }, s => failed.Contains(s));
        }

        [Fact]
        public void Restaurants_ExpandToTheList()
        {
            // Two restaurants expand into list items; an address and phone are joined with " | ",
            // and an empty phone leaves the address alone.
            string screen = Last(CNCapsule(Voice("'uitype':'qna','message':'ok','vivdata':{'x':1},'params':{'iflytek':{'domain':'LifeService_Restaurant','text':'hotpot','answer':{'result':["
                + "{'name':'Red Pot','address':'1 Main St','phone':'123','img':'a.png'},{'name':'Blue Pot','address':'2 Main St','phone':'','img':'b.png'}]}}}") + "key Up\nwait 500\ndump\n"));
            Assert.Contains("RestaurantItemView", screen);
            Assert.Contains("\"Red Pot\"", screen);
            Assert.Contains("\"1 Main St | 123\"", screen);
            Assert.Contains("\"2 Main St\"", screen);

            // A single restaurant shows without the expand arrow.
            string one = Last(CNCapsule(Voice("'uitype':'qna','message':'ok','vivdata':{'x':1},'params':{'iflytek':{'domain':'LifeService_Restaurant','text':'hotpot','answer':{'result':["
                + "{'name':'Red Pot','address':'1 Main St','phone':'123','img':'a.png'}]}}}") + "dump\n"));
            Assert.Contains("\"Red Pot\"", one);
            Assert.DoesNotContain("icon_arrow_fullque.png", one);
        }

        [Fact]
        public void TrainTickets_ShowTheTableHeadAndRows()
        {
            // Each {0} is replaced by the row number, so row 3 reads 03:00, G3 Beijing-Shanghai
            // and 553 yuan.
            string row = "{'title':{'text':'0{0}:00'},'sub_title':{'text':'G{0} Beijing-Shanghai'},'text_tag':[{'text':'55{0} yuan'}]}";
            string rows = string.Join(",", new[] { 1, 2, 3 }.Select(i => row.Replace("{0}", i.ToString())));
            // The head's req_context becomes the title and the TRAIN_TICKET operation gives the
            // "Train" label; after Up, the rows are still shown once the orientation is set to
            // Portrait.
            var screens = Screens(CNCapsule(Voice("'uitype':'textandimage','message':'ok','vivdata':{'head':{'match_from':'dingdang','req_context':'Beijing to Shanghai'},'intent':{'operation':'TRAIN_TICKET'},'content_info':{'template_rsp':{'result':[" + rows + "]}}},'params':{'iflytek':{'domain':'Ticket','text':'q'}}") + "key Up\nwait 500\ndump\nset memory/display_rotator/orientation Portrait\ndump\n"));
            string screen = screens[0];
            Assert.Contains("\"Beijing to Shanghai\"", screen);
            Assert.Contains("\"Train\"", screen);
            Assert.Contains("TrainTicketItemView", screen);
            Assert.Contains("\"G3 Beijing-Shanghai\"", screen);
            Assert.Contains("\"553 yuan\"", screen);
            Assert.Contains("\"G3 Beijing-Shanghai\"", screens[1]);

            // Cutting at the last ",{" keeps rows 1 and 2, and replacing G with MU gives "MU2
            // Beijing-Shanghai"; with two rows no expand arrow shows.
            string twoRows = rows.Substring(0, rows.LastIndexOf(",{")).Replace("G", "MU");
            string flight = Last(CNCapsule(Voice("'uitype':'textandimage','message':'ok','vivdata':{'head':{'match_from':'dingdang','req_context':'To Chengdu'},'intent':{'operation':'FLIGHT_TICKET'},'content_info':{'template_rsp':{'result':[" + twoRows + "]}}},'params':{'iflytek':{'domain':'Ticket','text':'q'}}") + "key Up\nwait 500\ndump\n"));
            Assert.Contains("\"Flight\"", flight);
            Assert.Contains("FlightTicketItemView", flight);
            Assert.Contains("\"MU2 Beijing-Shanghai\"", flight);
            Assert.DoesNotContain("icon_arrow_fullque.png", flight);
        }

        /// <summary>A weather question (iFlytek action Weather_N) about a city on a day counted from today; the weather comes from the server replacement.</summary>
        private static string Weather(string action, string city, int day, string more = "")
        {
            // The date is today plus day in yyyy-MM-dd form, so day 2 is the day after tomorrow;
            // more is appended inside the params object.
            Servers.ServerHost.Start();
            return CNCapsule(Voice("'uitype':'weather','message':'ok','vivdata':{},'params':{'iflytek':{'domain':'Weather','Action':'" + action + "','text':'q','params':{'location':'"
                + city + "','date':'" + System.DateTime.Now.AddDays(day).ToString("yyyy-MM-dd") + "'" + more + "}}}") + "dump\nkey Up\nwait 500\ndump\n");
        }

        [Fact]
        public void WeatherToday_NowAnd24Hours_UpShowsTheIndexes()
        {
            string output = Weather("Weather_1", "上海市", 0);
            Assert.Contains("command=startTTS data=今天上海小雨,7到12度。", output);
            Assert.Contains("\"上海\"", Screens(output)[0]);
            Assert.Contains("\"12°/7°\"", Screens(output)[0]);
            // Today's view shows six hourly items; after Up the second screen shows the indexes
            // with the air pressure.
            Assert.Equal(6, Screens(output)[0].Split('\n').Count(l => l.Contains("WeatherTodayItemView")));
            Assert.Contains("\"1018hPa\"", Screens(output)[1]);
        }

        [Fact]
        public void WeatherWeek_ShowsSevenDays()
        {
            string output = Weather("Weather_3", "北京", 0);
            Assert.Contains("command=startTTS data=以上是未来七天北京的天气", output);
            // The week action shows seven day items.
            Assert.Equal(7, Screens(output)[0].Split('\n').Count(l => l.Contains("FluxWeatherWeekItemView")));
            Assert.Contains("\"-7°/ 0°\"", Screens(output)[0]);
        }

        [Fact]
        public void WeatherFutureDate_ShowsThatDay_AnInvalidDateFallsBackToTheWeek()
        {
            string output = Weather("Weather_5", "上海", 2);
            Assert.Contains("command=startTTS data=后天上海多云。", output);
            Assert.Contains("\"13°~5°\"", Screens(output)[0]);

            // Twenty days ahead is outside the seven-day range, so the program says so and shows
            // the week instead.
            string invalid = Weather("Weather_5", "上海", 20);
            Assert.Contains("command=startTTS data=我现在只能为您查询到七天内的天气", invalid);
            Assert.Contains("FluxWeatherWeekItemView", Screens(invalid)[0]);
        }

        [Fact]
        public void LifeIndex_ShowsTheIndexesOfTheDay()
        {
            // The value param picks the index asked about, and the answer speaks about tomorrow.
            string output = Weather("Weather_8", "北京", 1, ",'value':'洗车'");
            Assert.Contains("command=startTTS data=以上是明天北京的天气指数信息。天气较好，适合洗车。", output);
            Assert.Contains("\"不带伞\"", Screens(output)[0]);
            Assert.Contains("indicator_red.png", Screens(output)[0]);
        }

        [Fact]
        public void SunriseAndSunset()
        {
            // The condition param chooses sunrise or sunset; times are shown in 12-hour form.
            Assert.Contains("\"04:51 pm\"", Screens(Weather("Weather_2", "北京", 0, ",'condition':'日落'"))[0]);
            Assert.Contains("command=startTTS data=今天上海的日出是上午06:41", Weather("Weather_2", "上海", 0, ",'condition':'日出'"));
        }

        [Fact]
        public void WeatherOfAnUnknownCity_FallsBackToTheDefaultCity()
        {
            // An unknown city name is answered with the default city's weather and a spoken
            // notice.
            string output = Weather("Weather_1", "火星", 0);
            Assert.Contains("command=startTTS data=我现在还不能查询火星的天气, 为您提供北京今天的天气信息。", output);
            Assert.Contains("\"北京\"", Screens(output)[0]);
        }

        [Fact]
        public void Chooser_OkSendsTheSelectedItemAndCloses()
        {
            // The first item starts selected; Right moves to the second, whose Return sends index
            // 4 with the actionid and domain and hides the window.
            string output = CNCapsule(Voice("'uitype':'sso','message':'Pick one','actionid':'sso1','domain':'SSO','vivdata':{'items':[{'text':'HDMI 1','icon':'h.png','index':'3','selected':'true'},{'text':'USB','icon':'u.png','index':'4','selected':'false'}]}")
                + "dump\nkey Right\nkey Return\ndump\n");
            Assert.Contains("\"HDMI 1\"", Screens(output)[0]);
            Assert.Contains("command=itemSelected data={\"actionid\":\"sso1\",\"domain\":\"SSO\",\"index\":\"4\"}", output);
            Assert.Equal("(window hidden)", Last(output));
        }

        [Fact]
        public void IotList_VoiceNumberAndPages_OutOfRangeGivesTheToast()
        {
            // NextPage moves to the second page with Heater focused; ordinal 9 is beyond the four
            // items and shows a toast; after the 3500 ms wait, ordinal 2 selects Fan, index 8,
            // counted from the first item of the whole list.
            string output = CNCapsule(Voice(IotList) + VoiceCommand("SendNavCommand", "NavCommand=NextPageCommand") + "dump\n"
                + VoiceCommand("SendOrdinalNumber", "OrdinalNumber=9") + "dump\nwait 3500\n" + VoiceCommand("SendOrdinalNumber", "OrdinalNumber=2") + "dump\n");
            var screens = Screens(output);
            Assert.Contains("\"Heater\" \"Bath\" size=60x16 *", screens[0]);
            Assert.Contains("\"This number is not in the selection range.\"", screens[1]);
            Assert.Contains("command=itemSelected data={\"actionid\":\"a1\",\"domain\":\"IoT\",\"index\":\"8\"}", output);
            Assert.Equal("(window hidden)", screens[2]);
        }

        [Fact]
        public void VoiceHint_OkReasksByVoice()
        {
            // Return on the first hint launches the voice app with that hint as the command and
            // logs a KPI event.
            string output = CNCapsule(Chat("VoiceChat", "A joke.", "'Weather today','Play some music'") + "dump\nkey Return\nwait 2000\n");
            Assert.Contains("HintItemView", Screens(output)[0]);
            Assert.Contains("\"Play some music\"", Screens(output)[0]);
            Assert.Contains("launch org.tizen.voice-app CallerId=com.quavilor.tv.mybixby cmd_from_mybixby=Weather today", output);
            Assert.Contains("kpi 24_localservice VC_SELECT EV007_VC", output);
        }

        [Fact]
        public void Keys_BackExitAndHomeClose()
        {
            // Back, Exit and Home each tell the voice app to hide and hide the window.
            foreach (var key in new[] { "XF86Back", "XF86Exit", "XF86Home" })
            {
                string output = CNCapsule(Chat("VoiceChat", "A joke.") + "key " + key + "\ndump\n");
                Assert.Contains("launch org.tizen.voice-app status=hide", output);
                Assert.Equal("(window hidden)", Last(output));
            }
        }

        [Fact]
        public void AutoClose_After20sWhenSpeechIsOff_OrWhenSpeechEndsAfterThat()
        {
            // With speech off the panel closes by itself after 20 seconds.
            var off = new Dictionary<string, object> { ["db/mybixby/bixby_voice_eng"] = "OFF" };
            Assert.Equal("(window hidden)", Last(CNCapsule(Chat("VoiceChat", "A joke.") + "wait 20000\ndump\n", settings: off)));
            // With speech on, the panel still shows after 20 seconds and closes only when the
            // finishTTS message arrives.
            string on = CNCapsule(Chat("VoiceChat", "A joke.") + "wait 20000\ndump\nmessage CNCAPSULE_PORT \"data={'finishTTS':1}\"\ndump\n");
            Assert.Contains("\"A joke.\"", Screens(on)[0]);
            Assert.Equal("(window hidden)", Last(on));
        }

        [Fact]
        public void FarFieldWakeUp_StopsHintClicks_ContinuousDialogueToast()
        {
            // While wake_up is 1 the hint's Return sends nothing, so only the second Return
            // launches, giving one matching line.
            string output = CNCapsule(Chat("VoiceChat", "A joke.", "'Weather today'") + "appcontrol --extra wake_up=1\nkey Return\nwait 2000\nappcontrol --extra wake_up=0\nkey Return\nwait 2000\n");
            Assert.Single(output.Split('\n').Where(l => l.Contains("cmd_from_mybixby=Weather today")));

            // A NoWakeUp toast extra shows the toast without a result, and the window hides once
            // 3500 ms have passed.
            string toast = CNCapsule("appcontrol --extra Toast=NoWakeUp\ndump\nwait 3500\ndump\n");
            Assert.Contains("\"This function does not support continuous dialogue.\"", Screens(toast)[0]);
            Assert.Equal("(window hidden)", Last(toast));
        }

        [Fact]
        public void BixbyChecks_SearchRedirect_HomeSearchIotVoiceTouch_State()
        {
            // Requests and the data messages run in order, and each request adds one reply line;
            // the home data lists one tab and two content titles, and the search data one title
            // with a multi-provider flag.
            string output = CNCapsule("bixby state\nbixby nluNoResult.CNVoiceCheck asr=打开电视 session_id=s9\n"
                + "message CNVOICE_ASSISTANT_API \"CNMedia_Data={'tabData':[{'title':'电视剧','lineIndex':0,'itemIndex':0}],'contentData':[{'title':'爱奇艺','lineIndex':1,'itemIndex':0},{'title':'腾讯视频','lineIndex':1,'itemIndex':1}]}\"\n"
                + "bixby homeVoiceTouch.CNVoiceCheck asr=电视剧\nbixby homeVoiceTouch.CNVoiceCheck asr=腾讯\nbixby homeVoiceTouch.CNVoiceCheck asr=爱奇义\nbixby homeVoiceTouch.CNVoiceCheck asr=天气预报\n"
                + "message CNVOICE_ASSISTANT_API \"CNSearch_Data={'contentData':[{'title':'流浪地球','lineIndex':0,'itemIndex':0}],'listData':[{'id':'1','bMultiCp':'True'}]}\"\n"
                + "bixby searchVoiceTouch.CNVoiceCheck asr=流浪地球\nbixby searchVoiceTouch.CNVoiceCheck NavigationNumber=1\n" + Voice(IotList) + "bixby IOTVoiceTouch.CNVoiceCheck asr=Heater\n");
            // The replies are compared by index in request order.
            var replies = output.Split('\n').Where(l => l.StartsWith("bixby-")).ToList();
            Assert.Equal("bixby-state Running", replies[0]);
            Assert.Equal("bixby-reply nluNoResult.CNVoiceCheck {\"result_code\":\"SUCCESS\",\"description\":\"NoneSearch\"}", replies[1]);
            Assert.Contains("\\\"title\\\":\\\"电视剧\\\"", replies[2]);
            Assert.Contains("\"dataType\":\"tabData\"", replies[2]);
            Assert.Contains("腾讯视频", replies[3]);
            // An asr text that differs by one character from a title still matches that title.
            Assert.Contains("爱奇艺", replies[4]);
            // An asr text matching no home item gets a FAILED reply.
            Assert.Equal("bixby-reply homeVoiceTouch.CNVoiceCheck {\"result_code\":\"FAILED\"}", replies[5]);
            Assert.Contains("流浪地球", replies[6]);
            // A navigation number reports the bMultiCp flag of the search list entry.
            Assert.Contains("\"NavigationMultiCpInfo\":\"True\"", replies[7]);
            // The IoT request is answered from the device list shown by the last voice result.
            Assert.Contains("\"result_code\":\"SUCCESS\"", replies[8]);
            Assert.Contains("Heater", replies[8]);
        }

        [Fact]
        public void Rotation_TurnsTheScreen()
        {
            // Portrait orientation swaps the root layout to 135x240 and keeps the answer on
            // screen.
            string output = CNCapsule(Chat("VoiceChat", "A joke.") + "set memory/display_rotator/orientation Portrait\ndump\n");
            Assert.StartsWith("RootLayout size=135x240", Last(output));
            Assert.Contains("\"A joke.\"", Last(output));
        }
    }
}
