/*
 * Declares WallModeManager with only an empty constructor, holding no state or behavior.
 */
namespace Tizen.TV.Service.CNCapsule
{
    class WallModeManager
    {
        public WallModeManager()
        {

        }
    }
}
