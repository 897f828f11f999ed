using System;

using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Checkout Entry 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoCheckoutEntryEventArgs : ISCMRepoCheckoutEventArgs
    {
        /// <summary>
        /// 存取檔案
        /// </summary>
        IFileSystemEntry Entry { get; }
    }
}
