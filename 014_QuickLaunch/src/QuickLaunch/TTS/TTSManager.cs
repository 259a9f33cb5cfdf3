/*
 * Builds spoken feedback strings from localized text resources and hands each one to a single
 * shared TTSWraper, always with the Total content position. Initialize must run before any Play
 * method, because the wrapper field stays null until then. Calling Initialize again keeps the
 * existing wrapper.
 */
using Tizen.TV.Service.CoBA.Common;
using QuickLaunchAppTextResource;

namespace QuickLaunch.TTS
{
    internal class TTSManager : Singleton<TTSManager>
    {
        private TTSWraper ttsWrapper = null;

        public TTSManager()
        {
        }

        public void Initialize()
        {
            if(ttsWrapper == null)
            {
                ttsWrapper = new TTSWraper();
            }
        }

        public void Terminate()
        {

        }

        public void Play(string contents)
        {
            Log.E("Play " + contents);
            ttsWrapper.Play(contents, TTSWraper.ContentPosition.Total);
        } 

        public void PlayEntrance(int buttonCount, string buttonName)
        {
            Log.E($"PlayEntrance {buttonCount}, {buttonName}");

            string ttsContents = "";
            // Joins three localized phrases with ", ": the pad-opening phrase, the item count
            // formatted into its template, and the button name formatted into the button template.
            // For example, count 3 and name X give one utterance in three parts.
            ttsContents += TextResource.Resources.TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS;
            ttsContents += ", ";
            ttsContents += string.Format(TextResource.Resources.TV_SID_MIX_ITEMS_KR_ITEM, buttonCount);
            ttsContents += ", ";
            ttsContents += string.Format(TextResource.Resources.COM_SID_MIX_BUTTON, buttonName);

            ttsWrapper.Play(ttsContents, TTSWraper.ContentPosition.Total);
        }

        public void PlayButtonFocused(string buttonName)
        {
            Log.E("PlayButtonFocused " + buttonName);
            if ( string.IsNullOrEmpty(buttonName) )
            {
                Log.E("skip tts because button name is empty");
                return;
            }

            ttsWrapper.Play(string.Format(TextResource.Resources.COM_SID_MIX_BUTTON, buttonName), TTSWraper.ContentPosition.Total);
        }
    }
}
