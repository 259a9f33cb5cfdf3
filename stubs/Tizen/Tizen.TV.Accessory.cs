// Stand-in for the platform API `Tizen.TV.Accessory` (game pads). In memory: the number of connected pads is the
// setting `memory/gamepad/connected_count`; pad i is connected when i is below it.
namespace Tizen.TV.Accessory
{
    public enum PlayerIndex { One = 0, Two, Three, Four }

    public struct GamePadState
    {
        public bool IsConnected { get; internal set; }

        public override string ToString() => "IsConnected=" + IsConnected;
    }

    public struct GamePadCapabilities
    {
        public bool IsConnected { get; internal set; }
    }

    public static class GamePad
    {
        public static int MaximumGamePadCount => 4;

        public static GamePadState GetState(PlayerIndex index) => new GamePadState { IsConnected = (int)index < Platform.GetInt("memory/gamepad/connected_count") };

        public static GamePadCapabilities GetCapabilities(PlayerIndex index) => new GamePadCapabilities { IsConnected = GetState(index).IsConnected };
    }
}
