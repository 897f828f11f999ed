using System;

using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Repository Checkin Entry 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoCheckinEntryEventArgs : ISCMRepoEventArgs
    {
        /// <summary>
        /// 本機端路徑
        /// </summary>
        string Workspace { get; }

        /// <summary>
        /// 存取回復點
        /// </summary>
        ISCMIdentity Revision { get; }


        /// <summary>
        /// 存取檔案
        /// </summary>
        IFileSystemEntry Entry { get; }
    }
}
