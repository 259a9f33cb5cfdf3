/*
 * Reports whether the current input source is the TV tuner, through a source control for
 * LIVE_TUNER_1. IsLiveTV creates that control on first use, and Terminate disposes it so the next
 * call creates a new one.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using TVSource = Tizen.TV.Broadcast.TVService.Types.Source;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Source
{
    /// <summary>
    /// Tells whether the TV shows live TV, from the source that the TV service reports.
    /// </summary>
    internal class SourceCheckManager : Singleton<SourceCheckManager>
    {
        private ISourceControl sourceControl = null;

        public void Initialize()
        {
            if (sourceControl == null)
            {
                sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.LIVE_TUNER_1, 0);
            }
        }

        public void Terminate()
        {
            sourceControl?.Dispose();
            sourceControl = null;
        }

        public bool IsLiveTV()
        {
            Initialize();
            TVSource source = TVSource.UNDEFINED;
            // The return code is only logged; if the call leaves source at UNDEFINED, the answer
            // is false.
            int ret = sourceControl.GetCurrentSourceInfo(ref source);
            Log.E($"Current source : {source}, ret : {ret}");
            return source == TVSource.TV;
        }
    }
}
