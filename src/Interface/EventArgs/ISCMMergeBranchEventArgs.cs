using System;

using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM MergeBranch 事件參數
    /// </summary>
    public interface ISCMMergeBranchEventArgs : ISCMCancelEventArgs
    {
        /// <summary>
        /// 本機端路徑
        /// </summary>
        string Workspace { get; }


        /// <summary>
        /// 原始的 Branch
        /// </summary>
        IRepoBranch OriginalBranch { get; }

        /// <summary>
        /// 主體 Branch 指向
        /// </summary>
        IRepoBranch OntoBranch { get; }


        /// <summary>
        /// 是否為 Merge 合併
        /// <para>True ： Merge</para>
        /// <para>False ： 不是 Merge</para>
        /// </summary>
        bool IsMerging { get; }

        /// <summary>
        /// 是否為 Rebase 合併
        /// <para>True ： Rebase</para>
        /// <para>False ： 不是 Rebase</para>        
        /// </summary>
        bool IsRebasing { get; }
    }
}
