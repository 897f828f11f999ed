using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 樹狀檔案目標模式
    /// </summary>
    public enum eTreeEntryTargetMode
    {
        /// <summary>
        /// 不存在
        /// </summary>
        Nonexistent = 0x00000000,

        /// <summary>
        /// 目錄
        /// </summary>
        Directory = 0x00004000,

        /// <summary>
        /// 非執行檔
        /// </summary>
        NonExecutableFile = 0x000081A4,

        /// <summary>
        /// 非執行群組可寫入檔案
        /// </summary>
        NonExecutableGroupWritableFile = 0x000081B4,

        /// <summary>
        /// 執行檔
        /// </summary>
        ExecutableFile = 0x000081ED,

        /// <summary>
        /// 連結
        /// </summary>
        SymbolicLink = 0x0000A000,

        /// <summary>
        /// 版控連結
        /// </summary>
        GitLink = 0x0000E000,
    }
}
