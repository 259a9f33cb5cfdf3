using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.System;
using System;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider
{
    /// <summary>
    /// Plain holder with public fields and no checks. The string fields stay null until a caller
    /// assigns them, so readers must handle null as well as empty. The enum fields start at their
    /// zero value.
    /// </summary>
    public class LiveMSOAdditionInfor
    {
        /// <summary>
        /// The external source
        /// </summary>
        public Source eTvSource;
        /// <summary>
        /// The type of the external source.
        /// </summary>
        public TvSourceType eTvSourceType;
        /// <summary>
        /// The city name
        /// </summary>
        public string strCityName;
        /// <summary>
        /// Type of the device
        /// </summary>
        public string strDeviceType;
        /// <summary>
        /// The headend identifier
        /// </summary>
        public string strHeadendId;
        /// <summary>
        /// The headend city
        /// </summary>
        public string strHeadendCity;
        /// <summary>
        /// The line up identifier
        /// </summary>
        public string strLineUpID;
        /// <summary>
        /// Name of the mbr.
        /// </summary>
        public string strMbrName;
        /// <summary>
        /// The mso identifier
        /// </summary>
        public string strMsoId;
        /// <summary>
        /// Name of the mso.
        /// </summary>
        public string strMsoName;
        /// <summary>
        /// Type of the mso
        /// </summary>
        public string strMsoType;
        /// <summary>
        /// Name of the provider.
        /// </summary>
        public string strProviderName;
        /// <summary>
        /// The tv source
        /// </summary>
        public string strTvSource;
    }
}
