/*
 * Builds the text shown for a chat or question-answer reply from data held in DataManager. One
 * shared instance keeps the result in its properties, and each call to InitData overwrites them,
 * so InitData must run and return true before they are read. For the QNA domain the message comes
 * straight from DataManager. Otherwise it is taken from the answer's text field, or built by
 * joining every result's briefDescr with newlines.
 */
using System;
namespace Tizen.TV.Service.CNCapsule
{
    internal class TextViewPresenter
    {
        /// <summary>
        /// The private constructor and the static Instance field mean all callers share one
        /// presenter and its last result.
        /// </summary>
        private TextViewPresenter() { }
        public static readonly TextViewPresenter Instance = new TextViewPresenter();
        public string title { get; set; }
        public string content { get; set; }
        public string label { get; set; }
        public string response { get; set; }
        public string titleIconUrl { get; set; }
        public bool InitData()
        {
            try
            {
                title = DataManager.Instance.GetIflyTekChatTitle();
                label = Strings.CP_NAME_IFLYTEK;

                // Content is reset first so text from an earlier call cannot carry over into this
                // one.
                content = "";
                var jData = DataManager.Instance.JIflytekData;
                if (DataManager.Instance.strDomainName == Strings.DOMAIN_NAME_QNA)
                {
                    content = DataManager.Instance.GetIflyTekChatMessage();
                }
                else
                {
                    if (jData["answer"].ContainsKey("text"))
                    {
                        content = jData["answer"]["text"].ToString();
                    }
                    else if (jData["answer"].ContainsKey("result"))
                    {
                        if (jData["answer"]["result"].Count > 0)
                        {
                            int j = 0;
                            foreach (LitJson.JsonData item3 in jData["answer"]["result"])
                            {
                                if (item3.ContainsKey("briefDescr"))
                                {
                                    // The newline goes only between items. For results A, B and C,
                                    // j runs 0 to 2, giving "A\nB\nC".
                                    content += item3["briefDescr"].ToString() + (j < jData["answer"]["result"].Count - 1 ? "\n" : "");
                                }
                                else
                                {
                                    // Any result without briefDescr fails the whole call, and
                                    // content keeps the text gathered so far.
                                    return false;
                                }
                                ++j;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                titleIconUrl = DataManager.Instance.strTextViewDomainIcon;
                // In no-screen mode the response repeats the content itself; otherwise it is the
                // fixed success string.
                response = TVStatusGetter.Instance.IsNoScreenMode() ? content : Strings.RESPONSE_QA_SUCCESS;
                // Empty content counts as failure even when the JSON had the expected shape.
                return content.Length > 0;
            }
            catch (Exception ex)
            {
                // JSON lookup or conversion errors end up here and also yield false.
                Logger.Log(ex.ToString());
                return false;
            }
        }
    }
}
