using System;

using IXVOTIA.SCM.Interface.Option;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM IFileSystemEntry 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMFileSystenEntryEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 本機端路徑
        /// </summary>
        string Workspace { get; }

        /// <summary>
        /// 操作檔案
        /// </summary>
        IFileSystemEntry Entry { get; }
    }
}
