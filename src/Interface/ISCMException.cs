namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// SCM 例外處理
    /// </summary>
    public interface ISCMException
    {
        /// <summary>
        /// 錯誤代碼
        /// </summary>
        int ErrorCode { get; }
    }
}
