using System;

using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Debug 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMDebugEventArgs
    {
        /// <summary>
        /// Error 訊息
        /// </summary>
        string Message { get; }

        /// <summary>
        /// StackTrace 訊息
        /// </summary>
        string StackTrace { get; }
    }
}
