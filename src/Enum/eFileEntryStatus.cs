using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 檔案狀態
    /// </summary>
    [Flags]
    public enum eFileEntryStatus
    {
        /// <summary>
        /// 不存在
        /// </summary>
        Nonexistent = unchecked((int)0x80000000),

        /// <summary>
        /// 尚未異動
        /// </summary>
        Normal = 0x00000000,

        /// <summary>
        /// 新增檔案 / 已異動
        /// </summary>
        Added = 0x00000001,

        /// <summary>
        /// 新增檔案 / 已就緒
        /// </summary>
        Staged = 0x00000002,

        /// <summary>
        /// 已刪除
        /// </summary>
        Deleted = 0x00000004,

        /// <summary>
        /// 已重新命名
        /// </summary>
        RenamedInIndex = 0x00000008,

        /// <summary>
        /// 已異動類型
        /// </summary>
        TypeChangeInIndex = 0x00000010,

        /// <summary>
        /// 已複製
        /// </summary>
        CopiedInIndex = 0x00000020,        

        /// <summary>
        /// 未加入版控
        /// </summary>
        Untracked = 0x00000080,

        /// <summary>
        /// 已修改
        /// </summary>
        Modified = 0x00000100,

        /// <summary>
        /// 缺少與 Index Entry 對應的檔案
        /// </summary>
        Missing = 0x00000200,

        /// <summary>
        /// Text 檔與 Hex 檔轉換
        /// </summary>
        TypeChangeInWorkdir = 0x00000400,

        /// <summary>
        /// 已重新命名
        /// </summary>
        RenamedInWorkdir = 0x00000800,

        /// <summary>
        /// 無法讀取檔案
        /// </summary>
        Unreadable = 0x00001000,

        /// <summary>
        /// 忽略
        /// </summary>
        Ignored = 0x00004000,

        /// <summary>
        /// 衝突
        /// </summary>
        Conflicted = 0x00008000,

        /// <summary>
        /// 屬性已修改
        /// </summary>
        PropertyChanged = 0x00010000,
    }
}
