using System;

using IXVOTIA.Environment.Extension;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 檔案結構深度
    /// </summary>
    public enum eFileEntryDepth
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// 僅檔案
        /// </summary>
        Files = 0x00000001,

        /// <summary>
        /// 僅至上一級
        /// </summary>
        Immediates = 0x00000002,

        /// <summary>
        /// 無限制
        /// </summary>
        Infinity = 0x00000003,
    }
}
