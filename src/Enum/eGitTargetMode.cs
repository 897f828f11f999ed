using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// Git 目標模式
    /// </summary>
    public enum eGitTargetMode
    {
        /// <summary>
        /// 工作目錄
        /// </summary>
        WorkDirectory = 0x00000000,

        /// <summary>
        /// Index
        /// </summary>
        Index = 0x00000001,

        /// <summary>
        /// 工作目錄和Index
        /// </summary>
        Both = 0x00000002,
    }
}
