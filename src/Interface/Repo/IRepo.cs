/*
 * Repository adding settable credentials and a read-only flag to IRepoBase.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IRepo : IRepoBase
    {
        string UserName { get; set; }
        string Password { get; set; }
        bool IsReadOnly { get; set; }
    }
}
