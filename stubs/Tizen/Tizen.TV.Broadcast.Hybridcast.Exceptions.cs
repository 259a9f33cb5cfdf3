// Stand-in for the platform API `Tizen.TV.Broadcast.Hybridcast.Exceptions`.
using System;

namespace Tizen.TV.Broadcast.Hybridcast.Exceptions
{
    public class HybridcastException : Exception
    {
        public HybridcastException(string message) : base(message) { }
    }
}
