using System;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// Svn Commit 訊息
    /// </summary>
    public interface ISvnCommitLog
    {
        /// <summary>
        /// 是否有合併的子記錄
        /// </summary>
        bool HasChildren { get; }

        /// <summary>
        /// 記錄來源
        /// </summary>
        Uri LogOrigin { get; }

        /// <summary>
        /// 合併記錄的巢狀層級
        /// </summary>
        int MergeLogNestingLevel { get; }

        /// <summary>
        /// 是否為反向合併
        /// </summary>
        bool SubtractiveMerge { get; }

        /// <summary>
        /// 是否不可繼承
        /// </summary>
        bool NotInheritable { get; }
    }
}
