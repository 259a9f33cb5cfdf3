/*
 * Routes Store voice-guide text to the AppsTTSWrapper singleton, with one switch that mutes it. It
 * also holds navigation flags that other code sets and reads. One shared instance is exposed
 * through Instance, and the flag properties carry no logic here.
 */
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Voice guide of the Store: speaks through AppsTTSWrapper unless it is held off (ForceDisable).
    /// </summary>
    public class VoiceGuideMgr
    {
        private static VoiceGuideMgr instance = new VoiceGuideMgr();
        /// <summary>
        /// While true, VoiceGuide drops every request; ForceDisable(false) lets speech through
        /// again.
        /// </summary>
        private bool bForceDisable = false;

        public static VoiceGuideMgr Instance
        {
            get
            {
                return instance;
            }
        }

        public bool IsFirstEnterIntoApps { get; set; } = true;
        public bool IsFirstEnterIntoSetting { get; set; } = true;
        public bool IsFirstEnterInfoDetail { get; set; }
        public bool IsBackIntoApps { get; set; }
        public bool IsDeleteSuccessfully { get; set; }

        public void VoiceGuide(string text, bool isHold = false)
        {
            // Logged before the check, so muted requests still appear in the log.
            AppsLogger.Log("text = " + text + ", isHold = " + isHold + ", forceDisable = " + bForceDisable);
            if (bForceDisable)
            {
                return;
            }
            AppsTTSWrapper.GetInstance().Play(text, isHold);
        }

        public void ForceDisable(bool disable)
        {
            AppsLogger.Log("disable = " + disable);
            bForceDisable = disable;
        }

        public int GetTtsMaxLength()
        {
            return (int)AppsTTSWrapper.GetInstance().GetMaxTextSize();
        }
    }
}
