using System;

using IXVOTIA.Environment.Extension.Struct;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM FeatureListCache 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMFeatureListCacheEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 遠端 Repository Url
        /// </summary>
        string URL { get; }

        /// <summary>
        /// FeatureListCache 
        /// </summary>
        FeatureListCache FeatureListCache { get; set; }
    }
}
