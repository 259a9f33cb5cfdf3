// Stand-in for the platform API `Tizen.TV.System.DisplayRotator`: the rotating stand's orientation is the
// setting `memory/display_rotator/orientation`; changing it reports the new orientation.
using System;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorStatus { Error = -1, Undefined = 0, In_LongEdge, In_ShortEdge }
    public enum DisplayRotatorOrientation { Undefined = 0, LandScape, Portrait, LandScape180, Portrait180, Orientation_0 = Portrait, Orientation_180 = Portrait180 }

    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public float Angle { get; internal set; }
        public DisplayRotatorStatus Status { get; internal set; }
        public DisplayRotatorOrientation Orientation { get; internal set; }
    }

    public class DisplayRotator
    {
        private const string OrientationKey = "memory/display_rotator/orientation";
        private EventHandler<DisplayRotatorDataUpdatedEventArgs> handlers;

        public static bool IsSupported => Platform.GetBool("com.quavilor/featureconf/display_rotator.support");

        public DisplayRotatorStatus Status => DisplayRotatorStatus.Undefined;

        public DisplayRotatorOrientation Orientation =>
            Enum.TryParse(Platform.Get(OrientationKey), out DisplayRotatorOrientation o) ? o : DisplayRotatorOrientation.LandScape;

        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated
        {
            add
            {
                if (handlers == null)
                {
                    Platform.Watch(OrientationKey, OnChanged);
                }
                handlers += value;
            }
            remove
            {
                handlers -= value;
                if (handlers == null)
                {
                    Platform.Unwatch(OrientationKey, OnChanged);
                }
            }
        }

        private void OnChanged(string value)
        {
            var o = Orientation;
            float angle = o == DisplayRotatorOrientation.Portrait ? 90 : o == DisplayRotatorOrientation.LandScape180 ? 180 : o == DisplayRotatorOrientation.Portrait180 ? 270 : 0;
            handlers?.Invoke(this, new DisplayRotatorDataUpdatedEventArgs { Angle = angle, Status = Status, Orientation = o });
        }
    }
}
