using System.Collections.Generic;
using System.IO;

using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Enum;

namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 版本控制定義
    /// </summary>
    public interface IVersionControl
    {
        /// <summary>
        /// 功能
        /// </summary>
        IVersionControlAbility Ability { get; }


        /// <summary>
        /// 應用 Patch
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否應用成功</returns>
        bool ApplyPatch(ISCMApplyPatchOption option);

        /// <summary>
        /// 加入至索引
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否加入成功</returns>
        bool AddToIndex(ISCMPathOption option);

        /// <summary>
        /// 增加遠端
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否增加成功</returns>
        bool AddRemote(ISCMRemoteOption option);

        /// <summary>
        /// 清除鎖定
        /// </summary>
        /// <returns>是否清除成功</returns>
        bool CleanUpLocalRepo();

        /// <summary>
        /// 複製儲存庫至本機端指定路徑
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="dict">FeatureList Cache 資訊</param>
        /// <returns>是否複製成功</returns>
        bool CloneWithFeatureCache(ISCMCloneOption option, IReadOnlyDictionary<IRepoBase, FeatureListCache.FeatureRepository> dict);

        /// <summary>
        /// 複製儲存庫至本機端指定路徑
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否複製成功</returns>
        bool CloneToWorkspace(ISCMCloneOption option);

        /// <summary>
        /// 建立新的 Commit
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否建立成功</returns>
        bool CreateNewCommit(ISCMCommitOption option);

        /// <summary>
        /// 建立 Patch
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="patchPath">Patch 檔案路徑</param>
        /// <returns>是否建立成功</returns>
        bool CreatePatch(ISCMCreatePatchOption option, out string patchPath);

        /// <summary>
        /// 從索引中移除
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否移除成功</returns>
        bool DeleteFromIndex(ISCMPathOption option);

        /// <summary>
        /// 刪除遠端
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否刪除成功</returns>
        bool DeleteRemote(ISCMRemoteOption option);

        /// <summary>
        /// 編輯本機忽略檔列表
        /// </summary>
        /// <returns>是否編輯成功</returns>
        bool EditLocalIgnoreList();

        /// <summary>
        /// 編輯本機屬性值
        /// </summary>
        /// <returns>是否編輯成功</returns>
        bool EditLocalPropety();

        /// <summary>
        /// 匯出遠端儲存庫至本機端指定路徑
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否匯出成功</returns>
        bool ExportToWorkspace(ISCMExportOption option);

        /// <summary>
        /// 取回遠端儲存庫
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否取回成功</returns>
        bool FetchRemotes(ISCMFetchOption option);

        /// <summary>
        /// 取得所有分支資訊
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="branches">異動的檔案清單</param>
        /// <returns>是否取得成功</returns>
        bool GetBranches(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches);

        /// <summary>
        /// 取得異動檔案的差異性
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="sr">異動的檔案資訊</param>
        /// <returns>是否取得成功</returns>
        bool GetDiff(ISCMDiffOption option, out StreamReader sr);

        /// <summary>
        /// 取得指定 From To 的差異性
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="entries">異動的檔案清單</param>
        /// <returns>是否取得成功</returns>
        bool GetDiffChanges(ISCMDiffOption option, out IReadOnlyCollection<IFileSystemEntry> entries);

        /// <summary>
        /// 取得本機端異動的狀態紀錄
        /// </summary>
        /// <param name="option">本機端狀態參數</param>
        /// <param name="entries">異動的狀態紀錄</param>
        /// <returns>是否取得成功</returns>
        bool GetLocalStatus(ISCMStatusOption option, out IReadOnlyCollection<IFileSystemEntry> entries);

        /// <summary>
        /// 取得 Log 記錄
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="logs">異動的檔案歷史訊息</param>
        /// <returns>是否取得成功</returns>
        bool GetLogs(ISCMLogOption option, out IReadOnlyCollection<ICommitLog> logs);

        /// <summary>
        /// 取得遠端 Log 記錄
        /// </summary>
        /// <returns>是否取得成功</returns>
        bool GetRemoteLogs();

        /// <summary>
        /// 取得遠端狀態紀錄
        /// </summary>
        /// <returns>是否取得成功</returns>
        bool GetRemoteStatus();

        /// <summary>
        /// 取得 Remote 資訊
        /// </summary>
        /// <param name="option">選項</param>
        /// <param name="remotes">遠端資訊列表</param>
        /// <returns>是否取得成功</returns>
        bool GetRemotes(ISCMRemoteListOption option, out IReadOnlyCollection<IRepoRemote> remotes);

        /// <summary>
        /// 取得所有標籤資訊
        /// </summary>
        /// <param name="option">參數</param>
        /// <param name="tags">異動的檔案清單</param>
        /// <returns>是否取得成功</returns>
        bool GetTags(ISCMTagListOption option, out IReadOnlyCollection<IRepoTag> tags);

        /// <summary>
        /// 判斷是否有衝突存在
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否判斷成功</returns>
        bool IsConflicting(ISCMOption option);

        /// <summary>
        /// 判斷是否為 Rebase Merge 狀態
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否判斷成功</returns>
        bool IsRebaseMerging(ISCMOption option);

        /// <summary>
        /// 判斷是否為 Commit 回復狀態
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否判斷成功</returns>
        bool IsCommitReverting(ISCMOption option);

        /// <summary>
        /// 判斷是否為 Merge 狀態
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否判斷成功</returns>
        bool IsMerging(ISCMOption option);

        /// <summary>
        /// 刪除 Merge Branch Log 檔案
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否刪除成功</returns>
        bool MergeAbort(ISCMOption option);

        /// <summary>
        /// 將指定 Repo Branch 合併
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否合併成功</returns>
        bool MergeBranch(ISCMMergeOption option);

        /// <summary>
        /// 備份 Merge Branch Log 檔案
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否備份成功</returns>
        bool MergeContinue(ISCMMergeOption option);

        /// <summary>
        /// 解決衝突
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否解決成功</returns>
        bool ResolveConflicts(ISCMResolveConflictOption option);

        /// <summary>
        /// 復原本機器
        /// </summary>
        /// <param name="option">復原本機端選項參數</param>
        /// <returns>是否取得成功</returns>
        bool ResetLocalRepo(ISCMResetLocalOption option);

        /// <summary>
        /// 還原本機端未上傳檔案
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否還原成功</returns>
        bool RevertLocalChanges(ISCMPathOption option);

        /// <summary>
        /// 執行 Git 垃圾回收機制
        /// </summary>
        /// <returns>是否回收成功</returns>
        bool RunGC();

        /// <summary>
        /// 設定遠端追蹤指向
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否設定成功</returns>
        bool SetTrackBranch(ISCMPushOption option);

        /// <summary>
        /// 將版控切換至指定回復點
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否切換成功</returns>
        bool SwitchToSpecifiedRevision(ISCMSwitchOption option);

        /// <summary>
        /// 將版控切換至 Branch
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否切換成功</returns>
        bool SwitchToBranch(ISCMBranchSwitchOption option);

        /// <summary>
        /// 將版控切換至指定路徑
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否切換成功</returns>
        bool SwitchToSpecifiedPath(ISCMSwitchOption option);

        /// <summary>
        /// 將版控切換至 Tag
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否切換成功</returns>
        bool SwitchToTag(ISCMTagSwitchOption option);

        /// <summary>
        /// 推送 Commit 資訊至遠端
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否推送成功</returns>
        bool PushCommitsToServer(ISCMPushOption option);

        /// <summary>
        /// 從伺服器拉取 Commit 至分支
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否拉取成功</returns>
        bool PullBranchFromServer(ISCMBranchPullOption option);

        /// <summary>
        /// 更新至分支最新狀態
        /// </summary>
        /// <param name="option">參數</param>
        /// <returns>是否更新成功</returns>
        bool UpdateToBranchHead(ISCMBranchPullOption option);
    }
}
