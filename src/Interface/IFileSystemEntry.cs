using System;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 檔案樹狀結構
    /// </summary>
    public interface IFileSystemEntry
    {
        /// <summary>
        /// 相對於 Repository 路徑
        /// </summary>
        string RelPath { get; }

        /// <summary>
        /// 完整路徑
        /// </summary>
        string FullPath { get; }


        /// <summary>
        /// 複製相對於 Repository 路徑
        /// </summary>
        string CopyFromRelPath { get; }


        /// <summary>
        /// 狀態
        /// </summary>
        Enum.eFileEntryStatus Status { get; }

        /// <summary>
        /// 目錄的子目錄和 / 或檔案的狀態
        /// </summary>
        Enum.eFileEntryStatus? ChildStatus { get; }

        /// <summary>
        /// 目標模式
        /// </summary>
        Enum.eTreeEntryTargetMode? EntryMode { get; }

        /// <summary>
        /// 是否為目錄
        /// </summary>
        bool IsDirectory { get; }

        /// <summary>
        /// 是否已新增
        /// </summary>
        bool IsAdded { get; }

        /// <summary>
        /// 是否已刪除
        /// </summary>
        bool IsDeleted { get; }

        /// <summary>
        /// 是否已重新命名
        /// </summary>
        bool IsRenamed { get; }

        /// <summary>
        /// 是否已複製
        /// </summary>
        bool IsCopied { get; }

        /// <summary>
        /// 是否已修改
        /// </summary>
        bool IsModified { get; }

        /// <summary>
        /// 是否已衝突
        /// </summary>
        bool IsConflicted { get; }

        /// <summary>
        /// 是否未加入版控
        /// </summary>
        bool IsUntracked { get; }

        /// <summary>
        /// 是否未就緒
        /// </summary>
        bool IsUnstaged { get; }

        /// <summary>
        /// 是否已忽略
        /// </summary>
        bool IsIgnored { get; }

        /// <summary>
        /// 是否已修改屬性
        /// </summary>
        bool IsPropertyChanged { get; }
    }
}
