/*
 * Single VoiceClickUiData instance tagged with sType "Home"; the private constructor blocks
 * others.
 */
namespace Tizen.TV.Service.CNCapsule
{
    public class HomeUiData : VoiceClickUiData
    {
        public static readonly HomeUiData Instance = new HomeUiData();

        private HomeUiData()
        {
            sType = "Home";
        }
    }
}
