/*
 * Single VoiceClickUiData instance tagged with sType "IOT"; the private constructor blocks others.
 */
namespace Tizen.TV.Service.CNCapsule
{
    public class IOTUiData : VoiceClickUiData
    {
        public static readonly IOTUiData Instance = new IOTUiData();

        private IOTUiData()
        {
            sType = "IOT";
        }
    }
}
