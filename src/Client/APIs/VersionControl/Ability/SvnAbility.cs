/*
 * Reports which repository operations a Subversion working copy supports and supplies its path
 * helper. The constructor checks both arguments and builds one SvnPathAbility, which Path returns
 * for the object's whole lifetime. Fifteen flags are constants and fifteen are derived, each
 * derived chain ending in CleanUpLocalRepo or CreatePatch, so changing either of those two changes
 * every flag that reads it.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Interface;
using System;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    internal sealed class SvnAbility : NoneAbility
    {
        private SvnPathAbility pathAbility;

        internal SvnAbility(string workspace, string fullpath)
        {
            // Whitespace-only strings count as missing; either argument fails with
            // ArgumentNullException naming it via CallerUtility, before the path helper is built.
            if (string.IsNullOrWhiteSpace(workspace))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => workspace));
            }

            if (string.IsNullOrWhiteSpace(fullpath))
            {
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => fullpath));
            }

            this.pathAbility = new SvnPathAbility(workspace, fullpath);
        }

        public override IPathAbility Path { get { return this.pathAbility; } }
        public override bool ApplyPatch { get { return true; } }
        public override bool AddToIndex { get { return true; } }
        public override bool AddRemote { get { return false; } }
        /// <summary>
        /// Thirteen flags read this value directly or through a chain; for example SwitchToTag
        /// reads SwitchToBranch, which reads SwitchToSpecifiedRevision, which reads this, so all
        /// three follow it.
        /// </summary>
        public override bool CleanUpLocalRepo { get { return true; } }
        public override bool CloneToWorkspace { get { return true; } }
        public override bool CreateNewCommit { get { return true; } }
        /// <summary>
        /// GetDiff and GetDiffChanges both return this value, so turning it off also turns off both
        /// diff operations.
        /// </summary>
        public override bool CreatePatch { get { return true; } }
        public override bool DeleteFromIndex { get { return false; } }
        public override bool DeleteRemote { get { return false; } }
        public override bool EditLocalIgnoreList { get { return this.CleanUpLocalRepo; } }
        public override bool EditLocalPropety { get { return this.CleanUpLocalRepo; } }
        public override bool ExportToWorkspace { get { return true; } }
        public override bool FetchRemotes { get { return false; } }
        public override bool GetBranches { get { return this.CleanUpLocalRepo; } }
        public override bool GetDiff { get { return this.CreatePatch; } }
        public override bool GetDiffChanges { get { return this.CreatePatch; } }
        public override bool GetLocalStatus { get { return this.CleanUpLocalRepo; } }
        public override bool GetLogs { get { return this.CleanUpLocalRepo; } }
        public override bool GetRemoteLogs { get { return this.CleanUpLocalRepo; } }
        /// <summary>
        /// Reads GetLocalStatus, which reads CleanUpLocalRepo, so remote and local status are
        /// always reported together.
        /// </summary>
        public override bool GetRemoteStatus { get { return this.GetLocalStatus; } }
        public override bool GetTags { get { return this.GetBranches; } }
        public override bool ResetLocalRepo { get { return true; } }
        public override bool RevertLocalChanges { get { return true; } }
        public override bool RunGC { get { return false; } }
        public override bool SwitchToSpecifiedRevision { get { return this.CleanUpLocalRepo; } }
        public override bool SwitchToBranch { get { return this.SwitchToSpecifiedRevision; } }
        public override bool SwitchToSpecifiedPath { get { return this.SwitchToBranch; } }
        public override bool SwitchToTag { get { return this.SwitchToBranch; } }
        public override bool PushCommitsToServer { get { return false; } }
        public override bool UpdateToBranchHead { get { return this.SwitchToBranch; } }
    }
}
