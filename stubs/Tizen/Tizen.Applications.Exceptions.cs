// Stand-in for the platform API `Tizen.Applications.Exceptions`: the launch errors.
using System;

namespace Tizen.Applications.Exceptions
{
    /// <summary>
    /// Launch errors that only pass their message to InvalidOperationException.
    /// </summary>
    public class AppNotFoundException : InvalidOperationException
    {
        public AppNotFoundException(string message) : base(message) { }
    }

    public class LaunchRejectedException : InvalidOperationException
    {
        public LaunchRejectedException(string message) : base(message) { }
    }

    public class LaunchFailedException : InvalidOperationException
    {
        public LaunchFailedException(string message) : base(message) { }
    }
}
