using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// Git 合併策略
    /// </summary>
    public enum eGitMergeStrategy
    {
        /// <summary>
        /// 合併
        /// </summary>
        Merge = 0,

        /// <summary>
        /// Rebase 後合併
        /// </summary>
        RebaseMerge,
    }
}
