using System;

using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Branch Switch 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMBranchSwitchEventArgs : ISCMRepoCheckoutEventArgs
    {
        /// <summary>
        /// 將 Repository 切換指定 Branch
        /// </summary>
        IRepoBranch Branch { get; }
    }
}
