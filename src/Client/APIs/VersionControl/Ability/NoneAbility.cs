using IXVOTIA.SCM.Interface;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    /// <summary>
    /// Declares the operations the client offers for a workspace with no recognised repository,
    /// and is the base of GitAbility and SvnAbility. Every flag answers what Path answers for the
    /// same action. Here Path is a NonePathAbility, so every flag is false; a subclass overrides
    /// Path and the flags that hold for its whole workspace, and any flag it leaves alone follows
    /// its path ability.
    /// </summary>
    internal class NoneAbility : IVersionControlAbility
    {
        IPathAbility pathAbility;

        /// <summary>
        /// For subclasses, which build their own path ability and override Path.
        /// </summary>
        protected NoneAbility()
        {
        }

        /// <summary>
        /// Any path is accepted, also one that does not exist: NonePathAbility then leaves its
        /// Workspace and Entry null.
        /// </summary>
        internal NoneAbility(string workspace, string fullpath)
        {
            this.pathAbility = new NonePathAbility(workspace, fullpath);
        }

        public virtual IPathAbility Path => pathAbility;

        public virtual bool ApplyPatch => Path.ApplyPatch;
        public virtual bool AddToIndex => Path.AddToIndex;
        public virtual bool AddRemote => Path.AddRemote;
        public virtual bool CleanUpLocalRepo => Path.CleanUpLocalRepo;
        public virtual bool CloneToWorkspace => Path.CloneToWorkspace;
        public virtual bool CreateNewCommit => Path.CreateNewCommit;
        public virtual bool CreatePatch => Path.CreatePatch;
        public virtual bool DeleteFromIndex => Path.DeleteFromIndex;
        public virtual bool DeleteRemote => Path.DeleteRemote;
        public virtual bool EditLocalIgnoreList => Path.EditLocalIgnoreList;
        public virtual bool EditLocalPropety => Path.EditLocalPropety;
        public virtual bool ExportToWorkspace => Path.ExportToWorkspace;
        public virtual bool FetchRemotes => Path.FetchRemotes;
        public virtual bool GetBranches => Path.GetBranches;
        public virtual bool GetDiff => Path.GetDiff;
        public virtual bool GetDiffChanges => Path.GetDiffChanges;
        public virtual bool GetLocalStatus => Path.GetLocalStatus;
        public virtual bool GetLogs => Path.GetLogs;
        public virtual bool GetRemoteLogs => Path.GetRemoteLogs;
        public virtual bool GetRemoteStatus => Path.GetRemoteStatus;
        public virtual bool GetRemotes => Path.GetRemotes;
        public virtual bool GetTags => Path.GetTags;
        public virtual bool IsConflicting => Path.IsConflicting;
        public virtual bool IsRebaseMerging => Path.IsRebaseMerging;
        public virtual bool IsCommitReverting => Path.IsCommitReverting;
        public virtual bool IsMerging => Path.IsMerging;
        public virtual bool MergeAbort => Path.MergeAbort;
        public virtual bool MergeBranch => Path.MergeBranch;
        public virtual bool MergeContinue => Path.MergeContinue;
        public virtual bool ResetLocalRepo => Path.ResetLocalRepo;
        public virtual bool RevertLocalChanges => Path.RevertLocalChanges;
        public virtual bool RunGC => Path.RunGC;
        public virtual bool SetTrackBranch => Path.SetTrackBranch;
        public virtual bool SwitchToSpecifiedRevision => Path.SwitchToSpecifiedRevision;
        public virtual bool SwitchToBranch => Path.SwitchToBranch;
        public virtual bool SwitchToSpecifiedPath => Path.SwitchToSpecifiedPath;
        public virtual bool SwitchToTag => Path.SwitchToTag;
        public virtual bool PushCommitsToServer => Path.PushCommitsToServer;
        public virtual bool PullBranchFromServer => Path.PullBranchFromServer;
        public virtual bool UpdateToBranchHead => Path.UpdateToBranchHead;
    }
}
