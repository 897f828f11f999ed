using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 路徑功能定義
    /// </summary>
    public interface IPathAbility : IVersionControlAbility
    {
        /// <summary>
        /// 檔案樹狀結構
        /// </summary>
        IFileSystemEntry Entry { get; }


        /// <summary>
        /// Git 功能
        /// </summary>
        IGitExtendAbility Git { get; }

        /// <summary>
        /// Svn 功能
        /// </summary>
        ISvnExtendAbility Svn { get; }


        /// <summary>
        /// 存取目錄型態
        /// </summary>
        eRepositoryType? RepositoryType { get; }


        /// <summary>
        /// 目錄路徑
        /// </summary>
        string Workspace { get; }

        /// <summary>
        /// 目錄是否存在版控檔
        /// </summary>
        bool HasLocalRepo { get; }
    }
}
