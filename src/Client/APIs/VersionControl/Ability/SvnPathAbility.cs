/*
 * Answers, for one path inside a Subversion working copy, which version-control actions are
 * available, and overrides the all-false defaults inherited from NonePathAbility. It asks svn
 * nothing: an action is offered when Svn implements it. Actions on a path (add, revert, status,
 * commit, patch, diff, changes, log, export) are offered for any path; repository-wide actions
 * (branches, tags, remotes and the switches, to a revision too) only for the working-copy root
 * itself. Everything Svn leaves unimplemented stays false.
 */
using IXVOTIA.Common.Utility;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    /// <summary>
    /// Svn操作能力
    /// </summary>
    internal class SvnPathAbility : NonePathAbility
    {
        /// <summary>
        /// The base constructor runs first and sets Workspace and Entry. fullpath is kept to tell
        /// the working-copy root from the paths below it.
        /// </summary>
        internal SvnPathAbility(string workspace, string fullpath) : base(workspace, fullpath)
        {
            this.fullpath = fullpath;

            RepositoryType = IXVOTIA.SCM.Enum.eRepositoryType.Svn;
        }


        #region 实现抽象接口

        public override bool HasLocalRepo
        {
            get
            {
                return true;
            }
        }


        public override bool AddToIndex
        {
            get
            {
                return true;
            }
        }


        public override bool ApplyPatch
        {
            get
            {
                return true;
            }
        }


        public override bool CreateNewCommit
        {
            get
            {
                return true;
            }
        }


        public override bool CreatePatch
        {
            get
            {
                return true;
            }
        }


        public override bool ExportToWorkspace
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Branch listing reads the repository layout, so it is offered only for the root.
        /// </summary>
        public override bool GetBranches
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool GetDiff
        {
            get
            {
                return true;
            }
        }


        public override bool GetDiffChanges
        {
            get
            {
                return true;
            }
        }


        public override bool GetLocalStatus
        {
            get
            {
                return true;
            }
        }


        public override bool GetLogs
        {
            get
            {
                return true;
            }
        }


        public override bool GetRemotes
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool GetTags
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool RevertLocalChanges
        {
            get
            {
                return true;
            }
        }


        public override bool SwitchToSpecifiedRevision
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool SwitchToBranch
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool SwitchToSpecifiedPath
        {
            get
            {
                return IsWorkingCopy();
            }
        }


        public override bool SwitchToTag
        {
            get
            {
                return IsWorkingCopy();
            }
        }

        #endregion


        /// <summary>
        /// True only for the working-copy root, which gates every repository-wide ability.
        /// </summary>
        private bool IsWorkingCopy()
        {
            return FileBrowserUtility.IsSamePath(Workspace, fullpath);
        }

        /// <summary>
        /// Kept here because the base class does not expose the path it was given.
        /// </summary>
        private string fullpath;
    }
}
