namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// 版本功能定義
    /// </summary>
    public interface IVersionControlAbility
    {
        /// <summary>
        /// 檔案樹狀結構
        /// </summary>
        IPathAbility Path { get; }


        /// <summary>
        /// 應用 Patch
        /// </summary>
        bool ApplyPatch { get; }

        /// <summary>
        /// 加入至索引
        /// </summary>
        bool AddToIndex { get; }

        /// <summary>
        /// 增加遠端
        /// </summary>
        bool AddRemote { get; }

        /// <summary>
        /// 清除鎖定
        /// </summary>
        bool CleanUpLocalRepo { get; }

        /// <summary>
        /// 複製儲存庫至本機端指定路徑
        /// </summary>
        bool CloneToWorkspace { get; }

        /// <summary>
        /// 建立新的 Commit
        /// </summary>
        bool CreateNewCommit { get; }

        /// <summary>
        /// 建立 Patch
        /// </summary>
        bool CreatePatch { get; }

        /// <summary>
        /// 從索引中移除
        /// </summary>
        bool DeleteFromIndex { get; }

        /// <summary>
        /// 刪除遠端
        /// </summary>
        bool DeleteRemote { get; }

        /// <summary>
        /// 編輯本機忽略檔列表
        /// </summary>
        bool EditLocalIgnoreList { get; }

        /// <summary>
        /// 編輯本機屬性值
        /// </summary>
        bool EditLocalPropety { get; }

        /// <summary>
        /// 匯出遠端儲存庫至本機端指定路徑
        /// </summary>
        bool ExportToWorkspace { get; }

        /// <summary>
        /// 取回遠端儲存庫
        /// </summary>
        bool FetchRemotes { get; }

        /// <summary>
        /// 取得所有分支資訊
        /// </summary>
        bool GetBranches { get; }

        /// <summary>
        /// 取得異動檔案的差異性
        /// </summary>
        bool GetDiff { get; }

        /// <summary>
        /// 取得指定 From To 的差異性
        /// </summary>
        bool GetDiffChanges { get; }

        /// <summary>
        /// 取得本機端異動的狀態記錄
        /// </summary>
        bool GetLocalStatus { get; }

        /// <summary>
        /// 取得 Log 記錄
        /// </summary>
        bool GetLogs { get; }

        /// <summary>
        /// 取得遠端 Log 記錄
        /// </summary>
        bool GetRemoteLogs { get; }

        /// <summary>
        /// 取得遠端狀態紀錄
        /// </summary>
        bool GetRemoteStatus { get; }

        /// <summary>
        /// 取得 Remote 資訊
        /// </summary>
        bool GetRemotes { get; }

        /// <summary>
        /// 取得所有標籤資訊
        /// </summary>
        bool GetTags { get; }

        /// <summary>
        /// 判斷是否有衝突存在
        /// </summary>
        bool IsConflicting { get; }

        /// <summary>
        /// 判斷是否為 Rebase Merge 狀態
        /// </summary>
        bool IsRebaseMerging { get; }

        /// <summary>
        /// 判斷是否為 Commit 回復狀態
        /// </summary>
        bool IsCommitReverting { get; }

        /// <summary>
        /// 判斷是否為 Merge 狀態
        /// </summary>
        bool IsMerging { get; }

        /// <summary>
        /// 刪除 Merge Branch Log 檔案
        /// </summary>
        bool MergeAbort { get; }

        /// <summary>
        /// 將指定 Repo Branch 合併
        /// </summary>
        bool MergeBranch { get; }

        /// <summary>
        /// 備份 Merge Branch Log 檔案
        /// </summary>
        bool MergeContinue { get; }

        /// <summary>
        /// 復原本機器
        /// </summary>
        bool ResetLocalRepo { get; }

        /// <summary>
        /// 還原本機端未上傳檔案
        /// </summary>
        bool RevertLocalChanges { get; }

        /// <summary>
        /// 執行 Git 垃圾回收機制
        /// </summary>
        bool RunGC { get; }

        /// <summary>
        /// 設定遠端追蹤指向
        /// </summary>
        bool SetTrackBranch { get; }

        /// <summary>
        /// 將版控切換至指定回復點
        /// </summary>
        bool SwitchToSpecifiedRevision { get; }

        /// <summary>
        /// 將版控切換至 Branch
        /// </summary>
        bool SwitchToBranch { get; }

        /// <summary>
        /// 將版控切換至指定路徑
        /// </summary>
        bool SwitchToSpecifiedPath { get; }

        /// <summary>
        /// 將版控切換至 Tag
        /// </summary>
        bool SwitchToTag { get; }

        /// <summary>
        /// 推送 Commit 資訊至遠端
        /// </summary>
        bool PushCommitsToServer { get; }

        /// <summary>
        /// 從伺服器拉取 Commit 至分支
        /// </summary>
        bool PullBranchFromServer { get; }

        /// <summary>
        /// 更新至分支最新狀態
        /// </summary>
        bool UpdateToBranchHead { get; }
    }
}
