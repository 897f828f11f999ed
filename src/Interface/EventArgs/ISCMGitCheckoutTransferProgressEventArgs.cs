using System;

using IXVOTIA.SCM.Interface.Option;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Git Checkout Transfer Progress 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitCheckoutTransferProgressEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 物件總數
        /// </summary>
        int TotalObjects { get; }

        /// <summary>
        /// Index 總數
        /// </summary>
        int IndexedObjects { get; }

        /// <summary>
        /// 已接收物件總數
        /// </summary>
        int ReceivedObjects { get; }

        /// <summary>
        /// 已接收物件總數 Bytes
        /// </summary>
        long ReceivedBytes { get; }
    }
}
