/*
 * Provides the fallback ability set for a path that belongs to no recognised repository: every
 * action reports false, HasLocalRepo is false and RepositoryType stays null. The constructor
 * resolves the workspace folder and builds a plain entry for the path. The virtual members are the
 * hooks a repository-specific subclass overrides. Disposal only records that Dispose was called,
 * and subclasses extend Dispose(bool) for their own cleanup.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Client.APIs.VersionControl.Ability;

using System;
using System.IO;

namespace IXVOTIA.SCM.Client.APIs.VersionControl.Ability
{
    /// <summary>
    /// 不明路径的操作能力
    /// </summary>
    /// <remarks>
    /// 没有远程操作能力
    /// </remarks>
    internal class NonePathAbility : IXVOTIA.SCM.Interface.IPathAbility, IXVOTIA.SCM.Interface.IVersionControlAbility, System.IDisposable
    {
        /// <summary>
        /// Git and Svn are created before any checks, so they are never null, even when the
        /// workspace does not exist. A directory workspace becomes Workspace directly, and a file
        /// workspace is replaced by its containing folder. When the workspace is neither, Workspace
        /// and Entry stay null.
        /// </summary>
        internal NonePathAbility(string workspace, string fullpath)
        {
            Git = new GitExtendAbility();
            Svn = new SvnExtendAbility();

            if (Directory.Exists(workspace))
            {
                Workspace = workspace;

                // The root itself gets an entry relative to itself. Any other path is flagged as a
                // folder when it exists as a directory or when IsFolderPathDescription accepts it.
                Entry = FileBrowserUtility.IsSameDirectory(workspace, fullpath) ?
                    FileSystemEntry.CreateNormalEntry(workspace, workspace)
                    : FileSystemEntry.CreateNormalEntry(workspace, fullpath, Directory.Exists(fullpath) || FileBrowserUtility.IsFolderPathDescription(fullpath));

                return;
            }

            if (File.Exists(workspace))
            {
                Workspace = FileBrowserUtility.GetDirectoryPath(workspace);
                // The entry here is built against the file path passed as workspace, not against
                // the folder stored in Workspace.
                Entry = FileSystemEntry.CreateNormalEntry(workspace, fullpath);
            }
        }



        /// <summary>
        /// Dispose(false) returns at once, so the finalizer never marks the object disposed.
        /// </summary>
        ~NonePathAbility()
        {
            this.Dispose(false);
        }



        #region 实现公有接口

        /// <summary>
        /// Set only by the constructor here. GitPathAbility overrides the getter and does not use
        /// this value.
        /// </summary>
        public virtual IXVOTIA.SCM.Interface.IFileSystemEntry Entry
        {
            get;
            private set;
        }

        public virtual IXVOTIA.SCM.Interface.IGitExtendAbility Git
        {
            get;
            private set;
        }

        public virtual IXVOTIA.SCM.Interface.ISvnExtendAbility Svn
        {
            get;
            private set;
        }

        /// <summary>
        /// Null for this class; subclasses assign their repository kind through the protected
        /// setter.
        /// </summary>
        public IXVOTIA.SCM.Enum.eRepositoryType? RepositoryType
        {
            get;
            protected set;
        }


        public string Workspace
        {
            get;
            private set;
        }


        /// <summary>
        /// Every ability from here on returns false in this class. A subclass enables an action
        /// only by overriding its getter, so any getter it leaves alone stays disabled.
        /// </summary>
        public virtual bool HasLocalRepo
        {
            get
            {
                return false;
            }
        }



        public virtual bool ApplyPatch
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Returns this same object, so callers holding the version-control interface reach the
        /// path abilities without another instance.
        /// </summary>
        public IXVOTIA.SCM.Interface.IPathAbility Path
        {
            get { return this; }
        }


        public virtual bool AddToIndex
        {
            get
            {
                return false;
            }
        }



        public virtual bool AddRemote
        {
            get
            {
                return false;
            }
        }



        public virtual bool CleanUpLocalRepo
        {
            get
            {
                return false;
            }
        }



        public virtual bool CloneToWorkspace
        {
            get
            {
                return false;
            }
        }



        public virtual bool CreateNewCommit
        {
            get
            {
                return false;
            }
        }



        public virtual bool CreatePatch
        {
            get
            {
                return false;
            }
        }



        public virtual bool DeleteFromIndex
        {
            get
            {
                return false;
            }
        }



        public virtual bool DeleteRemote
        {
            get
            {
                return false;
            }
        }



        public virtual bool EditLocalIgnoreList
        {
            get
            {
                return false;
            }
        }



        public virtual bool EditLocalPropety
        {
            get
            {
                return false;
            }
        }



        public virtual bool ExportToWorkspace
        {
            get
            {
                return false;
            }
        }



        public virtual bool FetchRemotes
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetBranches
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetDiff
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetDiffChanges
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetLocalStatus
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetLogs
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetRemoteLogs
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetRemoteStatus
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetRemotes
        {
            get
            {
                return false;
            }
        }



        public virtual bool GetTags
        {
            get
            {
                return false;
            }
        }



        public virtual bool IsConflicting
        {
            get
            {
                return false;
            }
        }



        public virtual bool IsRebaseMerging
        {
            get
            {
                return false;
            }
        }



        public virtual bool IsCommitReverting
        {
            get
            {
                return false;
            }
        }



        public virtual bool IsMerging
        {
            get
            {
                return false;
            }
        }



        public virtual bool ResetLocalRepo
        {
            get
            {
                return false;
            }
        }



        public virtual bool RevertLocalChanges
        {
            get
            {
                return false;
            }
        }



        public virtual bool RunGC
        {
            get
            {
                return false;
            }
        }



        public virtual bool MergeAbort
        {
            get
            {
                return false;
            }
        }



        public virtual bool MergeBranch
        {
            get
            {
                return false;
            }
        }



        public virtual bool MergeContinue
        {
            get
            {
                return false;
            }
        }



        public virtual bool SetTrackBranch
        {
            get
            {
                return false;
            }
        }



        public virtual bool SwitchToSpecifiedRevision
        {
            get
            {
                return false;
            }
        }



        public virtual bool SwitchToBranch
        {
            get
            {
                return false;
            }
        }



        public virtual bool SwitchToSpecifiedPath
        {
            get
            {
                return false;
            }
        }



        public virtual bool SwitchToTag
        {
            get
            {
                return false;
            }
        }



        public virtual bool PushCommitsToServer
        {
            get
            {
                return false;
            }
        }



        public virtual bool PullBranchFromServer
        {
            get
            {
                return false;
            }
        }



        public virtual bool UpdateToBranchHead
        {
            get
            {
                return false;
            }
        }

        #endregion



        #region 实现IDisposable

        /// <summary>
        /// Reports the flag that Dispose(true) sets; it never becomes true through the finalizer.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        #endregion



        #region 辅助类

        /// <summary>
        /// Holds IsNeedToUpgradWorkingCopy, which is null until code in this assembly sets it
        /// through the internal setter.
        /// </summary>
        protected class SvnExtendAbility : IXVOTIA.SCM.Interface.ISvnExtendAbility
        {
            public bool? IsNeedToUpgradWorkingCopy
            {
                get;
                internal set;
            }
        }


        /// <summary>
        /// Has no members; it only supplies a non-null Git value.
        /// </summary>
        protected class GitExtendAbility : IXVOTIA.SCM.Interface.IGitExtendAbility
        {
        }

        #endregion


        #region IDisposable

        /// <summary>
        /// Base step of the dispose chain: overrides call it first, and it records disposal only
        /// when called with disposing set to true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            this.isDisposed = true;
        }



        /// <summary>
        /// Calls the virtual overload so subclass cleanup runs, then suppresses the finalizer,
        /// which would otherwise only call Dispose(false) to no effect.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Backs IsDisposed; once set, it is never cleared.
        /// </summary>
        private bool isDisposed;
    }
}
