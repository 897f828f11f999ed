using System;

using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.Option;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM Action 事件參數
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMPathActionEventArgs
    {
        /// <summary>
        /// SCM Action 事件
        /// </summary>
        eSCMAction Action { get; }


        /// <summary>
        /// 本機端路徑
        /// </summary>
        string Workspace { get; }

        /// <summary>
        /// 操作檔案
        /// </summary>
        IFileSystemEntry Entry { get; }

        /// <summary>
        /// 是否失敗
        /// <para>True ： Action 失敗</para>
        /// <para>False ： Action 結束成功</para>
        /// </summary>
        bool IsFail { get; }
    }
}
