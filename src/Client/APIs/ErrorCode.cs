namespace IXVOTIA.SCM.Client.APIs
{
    /// <summary>
    /// NLog 錯誤碼
    /// </summary>
    internal static class ErrorCode
    {
        /// <summary>
        /// 預設警示訊號
        /// </summary>
        public const int WARNING_SIGNAL = -1;

        /// <summary>
        /// 使用者取消動作
        /// </summary>
        public const int USER_CANCELED = -2;

        /// <summary>
        /// 不具備存取權限，需登入取得權限
        /// </summary>
        public const int UNAUTHORIZED_ACCESS = -100;

        /// <summary>
        /// 伺服器類型無法辨識
        /// </summary>
        public const int SERVER_TYPE_UNIDENTIFIED = -101;

        /// <summary>
        /// 伺服器登入指定類型錯誤
        /// </summary>
        public const int SERVER_SPECIFY_INVALID_TYPE_TO_LOGIN = -102;

        /// <summary>
        /// 伺服器無法登入
        /// </summary>
        public const int SERVERS_UNABLE_TO_LOGIN = -103;

        /// <summary>
        /// Git 未知的物件辨識
        /// </summary>
        public const int GIT_IDENTIFIER_NOT_FOUND = -200;

        /// <summary>
        /// Git 沒有任何可執行 Commit 動作
        /// </summary>
        public const int GIT_COMMITS_IS_EMPTY = -201;

        /// <summary>
        /// Git Remote 未知的 Fetch Url
        /// </summary>
        public const int GIT_REMOTE_WITHOUT_FETCH_URL = -202;

        /// <summary>
        /// Git Remote 未知的設定
        /// </summary>
        public const int GIT_REMOTE_NOT_FOUND = -203;

        /// <summary>
        /// Git Branch 不可以是 Remote 更新指向本機端
        /// </summary>
        public const int GIT_BRANCH_IS_REMOTE_AND_SET_UPSTREAM = -204;

        /// <summary>
        /// Git Branch 不可以是本機端 更新指向 Remote
        /// </summary>
        public const int GIT_BRANCH_IS_LOCAL_TO_BE_UPSTREAM = -205;

        /// <summary>
        /// Git 非預期狀況 Error 錯誤
        /// </summary>
        public const int GIT_OPERATION_FAIL = -299;

        /// <summary>
        /// 沒有任何 Git Url 可以匯出
        /// </summary>
        public const int NO_URL_SPECIFIED_TO_EXPORT = -300;

        /// <summary>
        /// 匯出檔案名稱不合慣例
        /// </summary>
        public const int INVALID_FILE_NAME_FOR_EXPORT_ZIP_FILE = -301;

        /// <summary>
        /// 匯出目錄不存在
        /// </summary>
        public const int EXPORT_PATH_NOT_FOUND = -302;

        /// <summary>
        /// 無法辨識的項目標識
        /// </summary>
        public const int INVALID_IDENTITY_TYPE = -303;

        /// <summary>
        /// 本機端不存在版控資料
        /// </summary>
        public const int LOCAL_REPO_NOT_FOUND = -400;

        /// <summary>
        /// 無法辨識的版控類型
        /// </summary>
        public const int UNRECOGNIZABLE_REPOSITORY_TYPE = -401;

        /// <summary>
        /// SVN 未知的物件辨識
        /// </summary>
        public const int SVN_IDENTIFIER_NOT_FOUND = -500;

        /// <summary>
        /// 應用 Patch 失敗
        /// </summary>
        public const int SVN_APPLY_PATCH_FAIL = -501;

        /// <summary>
        /// 存取權限不足
        /// </summary>
        public const int SVN_INSUFFICIENT_PERMISSION = -502;

        /// <summary>
        /// SVN 非預期狀況 Error 錯誤
        /// </summary>
        public const int SVN_OPERATION_FAIL = -599;

        /// <summary>
        /// Branch HEAD 指向 Commit 物件
        /// </summary>
        public const int BRANCH_IS_DETACHED = -600;

        /// <summary>
        /// Branch 沒有設定 Track 其他 Remotes
        /// </summary>
        public const int BRANCH_IS_UNTRACKING = -601;

        /// <summary>
        /// 沒有網路連線
        /// </summary>
        public const int NO_NETWORK_AVAILABLE = -700;

        /// <summary>
        /// Ping 指定網址出了狀況
        /// </summary>
        public const int PING_URL_FAIL = -701;
    }
}
