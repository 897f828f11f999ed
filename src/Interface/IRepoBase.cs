using System.Linq.Expressions;

using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 儲存庫基底
    /// </summary>
    public interface IRepoBase
    {
        /// <summary>
        /// 版控的類型
        /// </summary>
        eRepositoryType RepoType { get; set; }

        /// <summary>
        /// 伺服器類型
        /// </summary>
        eServerType ServerType { get; set; }

        /// <summary>
        /// URL 位置
        /// </summary>
        string URL { get; set; }
    }
}
