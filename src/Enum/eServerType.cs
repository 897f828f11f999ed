using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// 伺服器類型
    /// </summary>
    [Flags]
    public enum eServerType
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnKnow = 0x00000000,


        /// <summary>
        /// BitBucket Git Server
        /// </summary>
        BitBucket = GIT | 0x00000001, // 無法辨識驗証方式

        /// <summary>
        /// Gerrit Git Sever
        /// </summary>
        Gerrit = GIT | 0x00000002,

        /// <summary>
        /// GitLab Git Server
        /// </summary>
        GitLab = GIT | 0x00000003, // 無法辨識驗証方式

        /// <summary>
        /// GitHub Git Server
        /// </summary>
        GitHub = GIT | 0x00000004, // 無法辨識驗証方式


        /// <summary>
        /// GIT
        /// </summary>
        GIT = 0x00020000,

        /// <summary>
        /// SVN
        /// </summary>
        SVN = 0x00040000,
    }
}
