using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// Git Commit 訊息
    /// </summary>
    public interface IGitCommitLog
    {
        /// <summary>
        /// 提交訊息作者
        /// </summary>
        ISignature Author { get; }

        /// <summary>
        /// 提交訊息創建者
        /// </summary>
        ISignature Committer { get; }

        /// <summary>
        /// Parent Commit
        /// </summary>
        IEnumerable<string> ParentsHash { get; }
    }
}
