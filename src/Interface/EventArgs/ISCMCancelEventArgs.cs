using System;

using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Cancel 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMCancelEventArgs
    {
        /// <summary>
        /// Event 動作的取消資訊
        /// </summary>
        bool Cancel { get; set; }
    }
}
