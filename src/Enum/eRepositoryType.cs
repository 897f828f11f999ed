using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 版本控制類型
    /// </summary>
    public enum eRepositoryType
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnKnow = 0x00000000,

        /// <summary>
        /// SVN
        /// </summary>
        Svn = 0x00000001,

        /// <summary>
        /// GIT
        /// </summary>
        Git = 0x00000002,

        /// <summary>
        /// 無版本控制
        /// </summary>
        Local = 0x00000003,
    }
}
