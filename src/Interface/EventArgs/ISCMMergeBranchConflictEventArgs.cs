using System;
using System.Collections.Generic;

using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    /// <summary>
    /// SCM MergeBranch 衝突事件參數
    /// </summary>
    public interface ISCMMergeBranchConflictEventArgs
    {
        /// <summary>
        /// 本機端衝突檔案列表
        /// </summary>
        IReadOnlyCollection<IFileSystemEntry> Entries { get; }

        /// <summary>
        /// 衝突檔案處理清單
        /// </summary>
        IReadOnlyDictionary<IFileSystemEntry, eConflictHandleAction> Actions { get; }


        /// <summary>
        /// 結束不作任何回復動作
        /// <para>True ： 終止可以執行下一個 MergeBranch 動作</para>
        /// <para>False ： 繼續當前的衝突處理動作</para>
        /// </summary>
        bool Abort { get; }

        /// <summary>
        /// 結束並且套用衝突檔案修改
        /// <para>True ： 終止可以執行下一個 MergeBranch 動作</para>
        /// <para>False ： 繼續當前的衝突處理動作</para>        /// </summary>
        bool Continue { get; }

        /// <summary>
        /// 忽略衝突檔案並且繼續解決衝突
        /// <para>True ： 終止並且忽略衝突檔案</para>
        /// <para>False ： 繼續當前的衝突處理動作</para>        
        /// </summary>
        bool Skip { get; }


        /// <summary>
        /// Stash Tag 訊息
        /// </summary>
        string AutoStashGuid { get; }
    }
}
