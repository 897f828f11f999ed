using System;

using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository GitCheckout Progress 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitCheckoutProgressEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 顯示進度百分比
        /// </summary>
        string Progress { get; }
    }
}
