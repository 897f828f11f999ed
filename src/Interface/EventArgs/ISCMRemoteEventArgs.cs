using System;

using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Remote 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRemoteEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 遠端 Git 儲存庫
        /// </summary>
        IRepoRemote Remote { get; }
    }
}
