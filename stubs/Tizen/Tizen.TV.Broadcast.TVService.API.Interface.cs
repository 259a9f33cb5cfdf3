// Stand-in for the platform API `Tizen.TV.Broadcast.TVService.API.Interface`: the source control of a tuner.
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface ISourceControl : IDisposable
    {
        int GetCurrentSourceInfo(ref Source source);
        int SetSource(Source source, string option);
    }
}
