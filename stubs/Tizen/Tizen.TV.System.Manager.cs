// Stand-in for the platform API `Tizen.TV.System.Manager`: the TV's power state, kept in the setting
// `memory/pm/power_state` (Normal, Ambient, Standby...); a change raises Deviced.StateChanged.
using System;

namespace Tizen.TV.System.Manager
{
    public enum PowerState { Normal = 0, Ambient, Standby, ScreenOff, Off }
    public enum AmbientMode { Off = 0, On }
    public enum AmbientModeType { None = 0, Ambient, Art, ArtStore = Art }
    public enum WakeupReason { Unknown = 0, RemoteKey, Voice, Network }

    public class PowerStateChangedEventArgs : EventArgs
    {
        public PowerState State { get; internal set; }
        public PowerState PreviousState { get; internal set; }
        public PowerState PrevState => PreviousState;
        public PowerState CurState => State;
        public AmbientMode PrevMode => PreviousState == PowerState.Ambient ? AmbientMode.On : AmbientMode.Off;
        public AmbientMode CurMode => State == PowerState.Ambient ? AmbientMode.On : AmbientMode.Off;
    }

    public static class Deviced
    {
        private const string Key = "memory/pm/power_state";
        private static EventHandler<PowerStateChangedEventArgs> handlers;
        private static PowerState last = Current;
        private static readonly Action<string> watcher = v =>
        {
            var prev = last;
            last = Current;
            handlers?.Invoke(null, new PowerStateChangedEventArgs { State = last, PreviousState = prev });
        };

        private static PowerState Current => Enum.TryParse(Platform.Get(Key), out PowerState s) ? s : PowerState.Normal;

        public static event EventHandler<PowerStateChangedEventArgs> StateChanged
        {
            add { if (handlers == null) { last = Current; Platform.Watch(Key, watcher); } handlers += value; }
            remove { handlers -= value; if (handlers == null) { Platform.Unwatch(Key, watcher); } }
        }

        public static PowerState GetPowerState() => Current;
        public static AmbientMode GetAmbientMode() => Current == PowerState.Ambient ? AmbientMode.On : AmbientMode.Off;
        public static AmbientModeType GetAmbientModeType() => Current == PowerState.Ambient ? AmbientModeType.Ambient : AmbientModeType.None;
        /// <summary>
        /// A fixed value in this stub: RemoteKey whatever woke the TV, where the platform reports
        /// the actual wake-up reason.
        /// </summary>
        public static WakeupReason DevicePowerGetWakeupReason() => WakeupReason.RemoteKey;
    }

    public static class InternalStorage
    {
        /// <summary>Removes caches the TV can rebuild; there are none here, so nothing is freed.</summary>
        public static int InternalStorageCleanupUnnecessaryFiles() => 0;
    }
}
