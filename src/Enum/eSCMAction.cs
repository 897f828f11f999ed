using System;

namespace IXVOTIA.SCM.Enum
{
    /// <summary>
    /// SCM Action 事件
    /// </summary>
    [Flags]
    public enum eSCMAction
    {
        /// <summary>
        /// 添加 Index
        /// </summary>
        AddIndex = 0x00000001,

        /// <summary>
        /// 移除 Index
        /// </summary>
        RemoveIndex = 0x00000002,

        /// <summary>
        /// 回復檔案
        /// </summary>
        RevertChanges = 0x00000003,

        /// <summary>
        /// 重置 Index
        /// </summary>
        ResetIndex = 0x00000004,

        /// <summary>
        /// 登入
        /// </summary>
        LoginServer = 0x00000005,

        /// <summary>
        /// 複製
        /// </summary>
        CloneRepo = 0x00000006,

        /// <summary>
        /// 匯出
        /// </summary>
        ExportRepo = 0x00000007,

        /// <summary>
        /// 紀錄記檔 Logs
        /// </summary>
        ListLog = 0x00000008,

        /// <summary>
        /// 比對檔案
        /// </summary>
        ListDiff = 0x00000009,

        /// <summary>
        /// 比對檔案栒案變更
        /// </summary>
        ListDiffChanges = 0x0000000A,

        /// <summary>
        /// 壓縮
        /// </summary>
        Zip = 0x0000000B,

        /// <summary>
        /// 本機端更新狀態
        /// </summary>
        ListLoclStatus = 0x0000000C,

        /// <summary>
        /// 合併 Branch
        /// </summary>
        MergeBranch = 0x0000000D,

        /// <summary>
        /// Rebase 整合 Branch
        /// </summary>
        RebaseMergeBranch = 0x0000000E,

        /// <summary>
        /// 拉取 branch
        /// </summary>
        PullBranch = 0x0000000F,

        /// <summary>
        /// 產生差異檔
        /// </summary>
        CreatePatch = 0x00000010,

        /// <summary>
        /// Fetch
        /// </summary>
        FetchRemote = 0x00000011,

        /// <summary>
        /// 取出 branch 列表
        /// </summary>
        ListBranch = 0x00000012,

        /// <summary>
        /// 取出 branch tag 列表
        /// </summary>
        ListTag = 0x00000013,

        /// <summary>
        /// 取出遠端 branch 列表
        /// </summary>
        ListRemote = 0x00000014,

        /// <summary>
        /// 將 branch 換成tag
        /// </summary>
        CheckoutTag = 0x00000015,

        /// <summary>
        /// 轉換 branch
        /// </summary>
        CheckoutBranch = 0x00000016,

        /// <summary>
        /// 將 branch 換成回復點
        /// </summary>
        CheckoutRevision = 0x00000017,

        /// <summary>
        /// 建立新的 Commit
        /// </summary>
        CreateNewCommit = 0x00000018,

        /// <summary>
        /// 推送 Commit 資訊到遠端
        /// </summary>
        PushCommitsToRemote = 0x00000019,

        /// <summary>
        /// 置換合併衝突
        /// </summary>
        ResolveConflicts = 0x0000001A,

        /// <summary>
        /// Action 失敗
        /// </summary>
        Fail = 0x00020000,

        /// <summary>
        /// Action 完成
        /// </summary>
        Completed = 0x00040000,
    }
}
