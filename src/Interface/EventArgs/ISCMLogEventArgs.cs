using System;

using IXVOTIA.SCM.Interface.Option;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM LOG 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMLogEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 本機端路徑
        /// </summary>
        string Workspace { get; }

        /// <summary>
        /// 操作的歷史檔案
        /// </summary>
        ICommitLog Log { get; }
    }
}
