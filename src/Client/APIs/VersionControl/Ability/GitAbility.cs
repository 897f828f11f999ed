/*
 * Describes what a Git working copy can do. The constructor rejects a blank workspace or full path
 * and wraps both in a GitPathAbility, which Path then exposes. Every boolean override here returns
 * true. Any member not overridden keeps the behaviour of NoneAbility.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using System;
using System.Linq.Expressions;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    internal sealed class GitAbility : NoneAbility
    {
        IPathAbility pathAbility;

        internal GitAbility(string workspace,string fullpath)
        {
            // IsNullOrWhiteSpace rejects null, empty and whitespace-only values alike. The
            // exception's parameter name comes from CallerUtility applied to a lambda that
            // captures the argument.
            if(string.IsNullOrWhiteSpace(workspace))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName<string>(() => workspace));
            }
            if(string.IsNullOrWhiteSpace(fullpath))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName<string>(() => fullpath));
            }
            // Built once per instance, so Path returns the same object on every read.
            this.pathAbility = new GitPathAbility(workspace, fullpath);
        }

        public override IPathAbility Path => pathAbility;

        /// <summary>
        /// Each flag from here down is a fixed true that does not depend on the workspace or path.
        /// </summary>
        public override bool AddToIndex => true;
        public override bool AddRemote => true;
        public override bool CloneToWorkspace => true;
        public override bool DeleteFromIndex => true;
        public override bool DeleteRemote => true;
        public override bool FetchRemotes => true;
        public override bool GetDiff => true;
        public override bool GetDiffChanges => true;
        public override bool GetLocalStatus => true;
        public override bool GetLogs => true;
        public override bool GetRemotes => true;
        public override bool GetTags => true;
        public override bool IsConflicting => true;
        public override bool IsRebaseMerging => true;
        public override bool IsCommitReverting => true;
        public override bool IsMerging => true;
        public override bool MergeAbort => true;
        public override bool MergeBranch => true;
        public override bool MergeContinue => true;
        public override bool SetTrackBranch => true;
        public override bool RevertLocalChanges => true;
        public override bool SwitchToSpecifiedRevision => true;
        public override bool SwitchToBranch => true;
        public override bool SwitchToTag => true;
        public override bool UpdateToBranchHead => true;
        public override bool PushCommitsToServer => true;
        public override bool PullBranchFromServer => true;
    }
}
