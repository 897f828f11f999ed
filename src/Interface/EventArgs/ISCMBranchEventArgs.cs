using System;

using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Branch 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMBranchEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// Repository 分支
        /// </summary>
        IRepoBranch Branch { get; }
    }
}
