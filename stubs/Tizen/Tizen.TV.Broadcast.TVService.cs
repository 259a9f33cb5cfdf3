// Stand-in for the platform API `Tizen.TV.Broadcast.TVService`: the TV service. The current source is the
// setting `memory/tvservice/current_source` (a Source name such as TV or HDMI1).
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        public ISourceControl CreateSourceControl(Profile profile, ushort index) => new SourceControl();

        private class SourceControl : ISourceControl
        {
            private const string Key = "memory/tvservice/current_source";

            public int GetCurrentSourceInfo(ref Source source)
            {
                if (!Enum.TryParse(Platform.Get(Key), out source))
                {
                    source = Source.UNDEFINED;
                    return -1;
                }
                return 0;
            }

            public int SetSource(Source source, string option)
            {
                Platform.Set(Key, source.ToString());
                return 0;
            }

            public void Dispose() { }
        }
    }
}
