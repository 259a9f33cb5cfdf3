/*
 * Tracks whether the screen is in landscape or portrait and raises OnChangeRotationState when a
 * new state is decided. Initialize picks one source: a DisplayRotator when the platform supports
 * it, otherwise an AutoRotationSensor, and with neither GetRotationState returns Invalid. Rotator
 * events drive a small state machine that records a base angle, marks RotatingState while a turn
 * is under way, decides the new state from the angle and edge status, and recovers after abnormal
 * statuses once a defined orientation arrives. Sensor events simply map the sensor reading onto
 * the two states.
 */
using System;
using Tizen.Sensor;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DisplayRotator;

namespace QuickLaunch.System.AutoRotation
{
    public enum RotationState
    {
        Invalid = 0,
        Landscape,
        Portrait
    }

    class AutoRotationController : Singleton<AutoRotationController>
    {
        /// <summary>
        /// m_CurrentRotationState is the last decided state handed to subscribers;
        /// m_StartRotationState keeps the state that was current when a rotator turn was decided,
        /// and Invalid means no turn is pending.
        /// </summary>
        private RotationState m_CurrentRotationState;
        private RotationState m_StartRotationState;
        private AutoRotationSensor sensor = null;
        private DisplayRotator displayRotator = null;
        private bool isInitialized = false;
        /// <summary>
        /// Angle captured on the first undefined-orientation rotator event of a turn; 0 means not
        /// captured yet, so a real reading of 0 is captured again on the next event.
        /// </summary>
        private int initRotateAngle = 0;

        private bool IsInitialized
        {
            get { Log.E($"Initialized:{isInitialized} CurrentState:{m_CurrentRotationState}"); return isInitialized; }
            set { isInitialized = value; }
        }

        public bool RotatingState { get; private set; }
        public bool RotateAbnormalState { get; set; }

        public delegate void ChangeRotationState(RotationState CurrentStateSensorAPI);

        public event ChangeRotationState OnChangeRotationState;

        public void Initialize()
        {
            Log.E();

            // Check DisplayRotator Support Status
            bool displayRotatorSupport = DisplayRotator.IsSupported;
            Log.E($"displayRotatorSupport {displayRotatorSupport}");

            if (displayRotatorSupport) // displayRotator
            {
                displayRotator = new DisplayRotator();               
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
                Log.E($"displayRotator.Orientation: {displayRotator.Status}");
            }
            else // AutoRotationSensor
            {
                //Check the state of sensor support
                bool sensorSupport = AutoRotationSensor.IsSupported;
                Log.E($"sensorSupport {sensorSupport}");

                // if sensor available, 
                if (sensorSupport)
                {
                    //sensor
                    sensor = new AutoRotationSensor(0);
                    sensor.Start();
                    sensor.DataUpdated += Sensor_DataUpdated;

                }
            }

            // Read after the source is chosen, so it reflects the rotator or sensor just created;
            // with neither it is Invalid.
            m_CurrentRotationState = GetRotationState();

            isInitialized = true;

            RotateAbnormalState = false;

            m_StartRotationState = RotationState.Invalid;
        }

        public void Terminate()
        {
            // Only unsubscribes the handlers and clears the initialized flag; the rotator and
            // sensor objects stay assigned, so GetRotationState still reads them.
            Log.E();

            if (displayRotator != null)
                displayRotator.DataUpdated -= DisplayRotator_DataUpdated;

            if (sensor != null)
                sensor.DataUpdated -= Sensor_DataUpdated;

            isInitialized = false;
        }

        void OnRotation()
        {
            OnChangeRotationState?.Invoke(m_CurrentRotationState);
        }

        void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            Log.E($"{e.Angle} / {e.Status}");

            // Any status at or below Undefined in enum order sets the abnormal flag, which changes
            // how the next defined orientation is handled.
            if (e.Status <= DisplayRotatorStatus.Undefined)
            {
                RotateAbnormalState = true;
            }

            if (e.Orientation == DisplayRotatorOrientation.Undefined)
            {
                if (RotateAbnormalState == false)
                {
                    if (initRotateAngle == 0)
                    {
                        initRotateAngle = (int)e.Angle;
                    }
                    // Example: base 10 and angle 40 give 30, inside the exclusive 28..34 window,
                    // so only RotatingState is set; angle 60 gives 50, inside 46..54, so the state
                    // is decided below. Differences outside both windows change nothing.
                    int angle = Math.Abs(initRotateAngle - (int)e.Angle);
                    if(angle > 28 && angle < 34)
                    {
                        Log.E($"{angle}");
                        RotatingState = true;
                        return;
                    }
                    else if (angle > 46 && angle < 54)
                    {
                        Log.E($"{angle}");
                        m_StartRotationState = m_CurrentRotationState;

                        if (e.Status == DisplayRotatorStatus.In_LongEdge)
                        {
                            // On the long edge, angles in (0,90) or (180,270) mean portrait and
                            // anything else landscape; the short-edge branch is the mirror image.
                            // Example: angle 60 gives Portrait on In_LongEdge and Landscape on
                            // In_ShortEdge.
                            if((e.Angle > 0 && e.Angle < 90) || (e.Angle > 180 && e.Angle < 270) )
                            {
                                Log.E("portrait");
                                m_CurrentRotationState = RotationState.Portrait;
                            }
                            else
                            {
                                Log.E("landscape");
                                m_CurrentRotationState = RotationState.Landscape;
                            }
                        }
                        else if (e.Status == DisplayRotatorStatus.In_ShortEdge)
                        {
                            if ((e.Angle > 0 && e.Angle < 90) || (e.Angle > 180 && e.Angle < 270))
                            {
                                Log.E("landscape");
                                m_CurrentRotationState = RotationState.Landscape;
                            }
                            else
                            {
                                Log.E("portrait");
                                m_CurrentRotationState = RotationState.Portrait;
                            }
                        }
                        else
                        {
                            // Any other status ends without a decision, but m_StartRotationState
                            // has already been overwritten above.
                            return;
                        }
                        

                        // Subscribers are notified only after Initialize; the decided state is
                        // kept either way.
                        if (IsInitialized)
                        {
                            OnRotation();
                        }
                    }
                }
            }
            else if (e.Orientation != DisplayRotatorOrientation.Undefined)
            {
                // Checks the rotator's own Status rather than the event's; when it is Undefined,
                // the state is recomputed and reported even if unchanged and even before
                // Initialize.
                if (displayRotator.Status == DisplayRotatorStatus.Undefined)
                {
                    m_CurrentRotationState = GetRotationState();

                    OnRotation();
                }
                else
                {
                    // A defined orientation ends the turn, so the next turn captures a fresh base
                    // angle.
                    initRotateAngle = 0;
                    RotatingState = false;

                    //For stop rotate Case...
                    if (RotateAbnormalState == true)
                    {
                        Log.E($"startRotationState : {m_StartRotationState}");
                        // After an abnormal status the reported orientation is used, but only when
                        // a decided turn moved the state away from its start; this path notifies
                        // without checking IsInitialized and returns before the start state is
                        // cleared.
                        if (m_StartRotationState != RotationState.Invalid && m_StartRotationState != m_CurrentRotationState)
                        {
                            if (e.Orientation == DisplayRotatorOrientation.LandScape || e.Orientation == DisplayRotatorOrientation.LandScape180)
                            {
                                m_CurrentRotationState = RotationState.Landscape;
                            }
                            else if (e.Orientation == DisplayRotatorOrientation.Portrait || e.Orientation == DisplayRotatorOrientation.Portrait180)
                            {
                                m_CurrentRotationState = RotationState.Portrait;
                            }

                            RotateAbnormalState = false;

                            OnRotation();

                            return;
                        }
                        else
                        {
                            RotateAbnormalState = false;
                        }
                    }

                    m_StartRotationState = RotationState.Invalid;             

                }
            }            
        }

        private void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            Log.E($"{e.Accuracy.ToString()} {e.Rotation.ToString()} {m_CurrentRotationState} {CurrentStateSensorAPI}");

            // The state is read from the sensor on each event and reported even if unchanged.
            if (IsInitialized)
            {
                m_CurrentRotationState = CurrentStateSensorAPI;

                OnRotation();
            }
        }

        /// <summary>
        /// Degree_0 and Degree_180 mean landscape and any other reading portrait; without a sensor
        /// it reports Landscape.
        /// </summary>
        private RotationState CurrentStateSensorAPI
        {
            get
            {
                if (sensor == null)
                {
                    Log.E($"sensor null");

                    // 초기 값 설정
                    return RotationState.Landscape;
                }

                AutoRotationState state = sensor.Rotation;

                Log.E($"status {state}");

                if (state == AutoRotationState.Degree_0
                    || state == AutoRotationState.Degree_180)
                {
                    return RotationState.Landscape;
                }
                else
                {
                    return RotationState.Portrait;
                }
            }
        }

        public RotationState GetRotationState()
        {
            if (displayRotator != null)
            {
                // The live rotator orientation is used unless both RotatingState and
                // RotateAbnormalState are true; in that case, or when the orientation is none of
                // the four named values, the last decided state is returned.
                if (RotatingState == false || RotateAbnormalState == false)
                {
                    Log.E($"displayRotator.Orientation: {displayRotator.Status}");
                    Log.E($"displayRotator.Orientation: {displayRotator.Orientation}");
                    if (displayRotator.Orientation == DisplayRotatorOrientation.LandScape || displayRotator.Orientation == DisplayRotatorOrientation.LandScape180)
                    {
                        return RotationState.Landscape;
                    }
                    else if (displayRotator.Orientation == DisplayRotatorOrientation.Portrait || displayRotator.Orientation == DisplayRotatorOrientation.Portrait180)
                    {
                        return RotationState.Portrait;
                    }
                }

                Log.E($"currentRotationState: {m_CurrentRotationState}");
                return m_CurrentRotationState;
            }

            // Sensor readings other than the four degree values fall through to Invalid, as does
            // having no source at all.
            if (sensor != null)
            {
                Log.E($"sensor.Rotation: {sensor.Rotation}");
                if (sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270)
                {
                    return RotationState.Portrait;
                }
                else if (sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180)
                {
                    return RotationState.Landscape;
                }
            }

            return RotationState.Invalid;
        }
    }
}
