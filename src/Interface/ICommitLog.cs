using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// Commit 訊息
    /// </summary>
    public interface ICommitLog
    {
        /// <summary>
        /// GIT Commit
        /// </summary>
        IGitCommitLog Git { get; }

        /// <summary>
        /// SVN Commit
        /// </summary>
        ISvnCommitLog Svn { get; }

        /// <summary>
        /// 提交訊息日期
        /// </summary>
        DateTime DateTime { get; }

        /// <summary>
        /// 提交訊息作者
        /// </summary>
        string Author { get; }

        /// <summary>
        /// 提交訊息日期
        /// </summary>
        string Date { get; }

        /// <summary>
        /// 提交的回復點
        /// </summary>
        string Revision { get; }

        /// <summary>
        /// 提交訊息內容
        /// </summary>
        string Message { get; }

        /// <summary>
        /// 異動的檔案資訊
        /// </summary>
        IReadOnlyCollection<IFileSystemEntry> Changes { get; }
    }
}
