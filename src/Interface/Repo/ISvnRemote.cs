namespace IXVOTIA.SCM.Interface.Repo
{
    /// <summary>
    /// Subversion has one remote per working copy, so there is nothing to add beyond IRepoRemote;
    /// a non-null Svn only marks the remote as Subversion.
    /// </summary>
    public interface ISvnRemote
    {
    }
}
