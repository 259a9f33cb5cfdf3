// Stand-in for the platform API `Tizen.Sensor`: the auto-rotation sensor, present where the setting
// `http://tizen.org/feature/sensor.auto_rotation` says so; it reports no motion of its own.
using System;

namespace Tizen.Sensor
{
    public enum AutoRotationState { Degree_0 = 1, Degree_90, Degree_180, Degree_270 }
    public enum SensorDataAccuracy { Undefined = -1, Bad = 0, Normal, Good, VeryGood }

    public class AutoRotationSensorDataUpdatedEventArgs : EventArgs
    {
        public SensorDataAccuracy Accuracy { get; internal set; }
        public AutoRotationState Rotation { get; internal set; }
    }

    public class AutoRotationSensor : IDisposable
    {
        public AutoRotationSensor(uint index = 0) { }
        public static bool IsSupported => Platform.GetBool("http://tizen.org/feature/sensor.auto_rotation");
        public AutoRotationState Rotation => AutoRotationState.Degree_0;
        public event EventHandler<AutoRotationSensorDataUpdatedEventArgs> DataUpdated;
        public void Start() { }
        public void Stop() { }
        public void Dispose() { }
    }
}
