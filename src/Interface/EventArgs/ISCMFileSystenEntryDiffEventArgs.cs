using System;
using System.IO;

using IXVOTIA.SCM.Interface.Option;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM IFileSystemEntry 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMFileSystenEntryDiffEventArgs : ISCMFileSystenEntryEventArgs
    {
        /// <summary>
        /// 檔案差異化
        /// </summary>
        StreamReader DiffContent { get; }
    }
}
