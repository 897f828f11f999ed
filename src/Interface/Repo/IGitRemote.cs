/*
 * Git-specific remote detail: a read-only push URL.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IGitRemote
    {
        string PushURL { get; }
    }
}
