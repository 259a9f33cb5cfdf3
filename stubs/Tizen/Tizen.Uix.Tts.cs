// Stand-in for the platform API `Tizen.Uix.Tts`: text to speech. What is spoken is printed as `speak TEXT`.
using System;
using System.Collections.Generic;

namespace Tizen.Uix.Tts
{
    public enum State { Created = 0, Ready, Playing, Paused, Unavailable }
    public enum Mode { Default = 0, Notification, ScreenReader }

    public class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; internal set; }
        public State Current { get; internal set; }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }

    public class TtsClient : IDisposable
    {
        private readonly List<string> queue = new List<string>();
        private State state = State.Created;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public Mode CurrentMode { get; set; }
        public State CurrentState => state;
        public uint MaxTextSize => 2000;

        private void SetState(State next)
        {
            var prev = state;
            state = next;
            if (prev != next)
            {
                StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = prev, Current = next });
            }
        }

        public void Prepare() => Platform.Post(() => SetState(State.Ready));
        public void Unprepare() => SetState(State.Created);

        /// <summary>
        /// This stub ignores language, voice type and speed, and returns the queue length rather
        /// than the utterance id the platform client returns.
        /// </summary>
        public int AddText(string text, string language, int voiceType, int speed)
        {
            if (state == State.Created)
            {
                throw new InvalidOperationException("not prepared");
            }
            queue.Add(text);
            return queue.Count;
        }

        public void Play()
        {
            if (state != State.Ready && state != State.Paused)
            {
                throw new InvalidOperationException("invalid state " + state);
            }
            foreach (var t in queue)
            {
                Platform.Show("speak " + t);
            }
            queue.Clear();
            SetState(State.Playing);
        }

        public void Pause() => SetState(State.Paused);

        public void Stop()
        {
            queue.Clear();
            SetState(State.Ready);
        }

        /// <summary>
        /// An empty body here, while the platform client releases its engine handle on Dispose.
        /// </summary>
        public void Dispose() { }
    }
}
