namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// Svn 功能擴展定義
    /// </summary>
    public interface ISvnExtendAbility
    {
        /// <summary>
        /// 需要升級版本
        /// </summary>
        bool? IsNeedToUpgradWorkingCopy { get; }
    }
}
