using System;

using IXVOTIA.Environment.Extension.Interface;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM FeatureServer 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMFeatureServerEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// FeatureServer Element
        /// </summary>
        IFeatureServer Server { get; }
    }
}
