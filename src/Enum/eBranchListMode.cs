using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// Branch 列表模式
    /// </summary>
    [Flags]
    public enum eBranchListMode
    {
        /// <summary>
        /// 本機端
        /// </summary>
        Local = 0x00000001,

        /// <summary>
        /// 遠端
        /// </summary>
        Remote = 0x00000002,

        /// <summary>
        /// 目前分支
        /// </summary>
        Current = 0x00000004,

        /// <summary>
        /// 所有分支
        /// </summary>
        All = Local | Remote | Current
    }
}
