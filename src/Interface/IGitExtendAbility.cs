namespace IXVOTIA.SCM.Interface
{
    /// <summary>
    /// Git 功能擴展定義
    /// </summary>
    /// <remarks>
    /// Has no members yet; it is the Git counterpart of ISvnExtendAbility, so IPathAbility.Git is
    /// never null.
    /// </remarks>
    public interface IGitExtendAbility
    {
    }
}
