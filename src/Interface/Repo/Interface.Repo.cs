/*
 * Declares source-control-neutral interfaces for branches, remotes and tags; each exposes a git
 * facet and an svn facet beside shared properties, and branches and tags share IRepoTarget so
 * either can be handled by Name.
 */
namespace IXVOTIA.SCM.Interface.Repo
{
    public interface IRepoBranch : IRepoTarget, IRepoBase
    {
        // git?
        IGitBranch Git { get; }
        // svn?
        ISvnBranch Svn { get; }
        //------------------------------
        string PruneName { get; }
        string Revision { get; }
        //------------------------------
        bool IsCurrentRepositoryHead { get; }
        bool IsLocal { get; }
        bool IsTracking { get; }
    }
    public interface IRepoRemote : IRepoBase
    {
        // git?
        IGitRemote Git { get; }
        // svn?
        ISvnRemote Svn { get; }
        //------------------------------
        string Name { get; }
    }
    public interface IRepoTag : IRepoTarget, IRepoBase
    {
        // git?
        IGitTag Git { get; }
        // svn?
        ISvnTag Svn { get; }
        //------------------------------
        string Revision { get; }
    }
    /// <summary>
    /// Common base of IRepoBranch and IRepoTag, letting code select either kind of target through
    /// one Name.
    /// </summary>
    public interface IRepoTarget : IRepoBase
    {
        string Name { get; }
    }

    /// <summary>
    /// Svn-only details, reached through IRepoBranch.Svn and IRepoTag.Svn.
    /// </summary>
    public interface ISvnBranch
    {
        string BranchURL { get; }
        ISCMIdentity CopyFrom { get; }
    }
    public interface ISvnTag
    {
        string TagURL { get; }
        ISCMIdentity CopyFrom { get; }
    }
}
