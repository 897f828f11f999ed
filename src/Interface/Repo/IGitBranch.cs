/*
 * Git-specific branch details: remote, canonical name, detached state and tracked branch, all
 * read-only.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IGitBranch
    {
        string RemoteName { get; }
        string CanonicalName { get; }
        bool IsDetached { get; }
        IRepoBranch TrackedBranch { get; }
    }
}
