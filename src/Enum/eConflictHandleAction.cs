using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// Conflict 衝突處理
    /// </summary>
    public enum eConflictHandleAction
    {
        /// <summary>
        /// 無動作
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// 已目前為主
        /// </summary>
        ResolveByMine = 0x00000001,

        /// <summary>
        /// 已別人為主
        /// </summary>
        ResolveByTheirs = 0x00000002,

        /// <summary>
        /// 標記為已解決
        /// </summary>
        MarkResolved = 0x00000003,

        /// <summary>
        /// 標記為未解決
        /// </summary>
        MarkUnResolved = 0x00000004,

        /// <summary>
        /// 重頭整合
        /// </summary>
        RestartMerge = 0x00000005,
    }
}
