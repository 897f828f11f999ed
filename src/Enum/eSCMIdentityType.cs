using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 路徑項目類型
    /// </summary>
    [Flags]
    public enum eSCMIdentityType
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnKnow = 0x00000000,

        /// <summary>
        /// GIT / SVN
        /// </summary>
        None = 0x00000001,


        #region GIT

        /// <summary>
        /// GIT 當前
        /// </summary>
        Head = 0x00000002,

        /// <summary>
        /// GIT Revision 前綴
        /// </summary>
        RevisionPrefix = 0x0000000E,

        /// <summary>
        /// GIT 完整參考名稱 (refs/heads/..., refs/tags/...)
        /// </summary>
        GitReference = 0x0000000F,

        /// <summary>
        /// GIT 物件 (Commit SHA)，與 None | Zero | GIT 相同
        /// </summary>
        GitObject = None | Zero | GIT,

        /// <summary>
        /// GIT 縮短的 ID，與 RevisionPrefix 合用
        /// </summary>
        ShortenedID = 0x00010000,

        #endregion


        #region SVN

        /// <summary>
        /// SVN SVN_REVISION_BASE
        /// </summary>
        Working = 0x00000003,

        /// <summary>
        /// SVN SVN_REVISION_BASE
        /// </summary>
        Base = 0x00000004,

        /// <summary>
        /// SVN SVN_REVISION_PREVIOUS
        /// </summary>
        Previous = 0x00000005,

        /// <summary>
        /// SVN SVN_REVISION_COMMITTED;
        /// </summary>
        Committed = 0x00000006,

        /// <summary>
        /// SVN 版號 1
        /// </summary>
        One = 0x00000007,

        /// <summary>
        /// SVN 版號 0
        /// </summary>
        Zero = 0x00000008,

        /// <summary>
        /// SVN Revision
        /// </summary>
        Revision = 0x00000009,

        #endregion


        #region 共用

        /// <summary>
        /// Branch
        /// </summary>
        Branch = 0x0000000A,

        /// <summary>
        /// Tag
        /// </summary>
        Tag = 0x0000000B,

        /// <summary>
        /// Branch 指定日期
        /// </summary>
        BranchDate = 0x0000000C,

        /// <summary>
        /// Branch 指定版本
        /// </summary>
        BranchVersion = 0x0000000D,

        /// <summary>
        /// GIT
        /// </summary>
        GIT = 0x00020000,

        /// <summary>
        /// SVN
        /// </summary>
        SVN = 0x00040000,

        #endregion
    }
}
