/*
 * Holds a set of filter criteria: source type, device, provider and name strings, detected lineup
 * names, antenna mode and a detection flag. Reset returns them all to an empty state.
 */
using System.Collections.Generic;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace CSServiceProvider.Filter
{
    /// <summary>
    /// Filter parameter.
    /// </summary>
    public class FilterPara
    {
        /// <summary>
        /// Value outside the enum's declared members that Reset uses to mark the antenna mode as
        /// unset. A fresh instance starts with the enum's default of zero instead.
        /// </summary>
        private const AntennaMode UndefinedAntennaMode = (AntennaMode)(-1);

        public TvSourceType eSourceType;

        public string device = string.Empty;

        public string provider = string.Empty;

        public string mbrname = string.Empty;

        public List<string> detectedLineupList = new List<string>();

        public AntennaMode antennaMode;

        public bool bIsUsingDetectPrd = false;

        /// <summary>
        /// Reset all pareamter.
        /// </summary>
        public void Reset()
        {
            eSourceType = TvSourceType.eTvSourceNone;
            device = string.Empty;
            provider = string.Empty;
            mbrname = string.Empty;
            detectedLineupList.Clear();
            antennaMode = UndefinedAntennaMode;
            bIsUsingDetectPrd = false;
        }
    }
}
