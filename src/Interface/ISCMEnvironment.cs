using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// SCM 環境
    /// </summary>
    public interface ISCMEnvironment
    {
        /// <summary>
        /// 本機端版控資料
        /// </summary>
        IRepo LocalRepo { get; }

        /// <summary>
        /// 遠端版控資料
        /// </summary>
        IRepo RemoteRepo { get; }


        /// <summary>
        /// 本機端檔案路徑
        /// </summary>
        string Workspace { get; set; }

        /// <summary>
        /// 帳號
        /// </summary>
        string Username { get; set; }

        /// <summary>
        /// 密碼
        /// </summary>
        string Password { get; set; }
    }
}
