/*
 * Validates each caller's option object, then runs the operation either through an SCMCenter bound
 * to one workspace or through a Svn or Git adapter chosen from the local repository's type. Clone,
 * export, server-type lookup, login and local status go to the center and need only a working
 * environment. Every other repository operation first requires a local repository and then goes
 * through a fresh adapter. On a true result each operation raises the option's CompleteDelegate,
 * while exceptions pass to the caller unchanged. Other methods find a repository root by walking
 * up from a path looking for .git or .svn folders, and DEBUG-only helpers tag debug messages with
 * elapsed time from stopwatches stored per option under a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IXVOTIA.Common.Utility;
using IXVOTIA.SCM.Client.APIs.VersionControl;
using IXVOTIA.SCM.Client.APIs.VersionControl.Ability;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.Exceptions;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Unit;

namespace IXVOTIA.SCM.Client
{
    /// <summary>
    /// Bound to one workspace when it is constructed. Its long-lived state is the center plus the
    /// debug stopwatch table, and the public operations differ mainly in which option type they
    /// take and which backend call they forward to.
    /// </summary>
    public class SCMClient : IDisposable
    {
        #region Members

        /// <summary>
        /// Set once in the constructor and never reassigned in this class; the Check helpers still
        /// test it for null before any operation uses it.
        /// </summary>
        private SCMCenter center;

        /// <summary>
        /// Builds a new Svn or Git adapter on every get, so each public call works on its own
        /// adapter instance and nothing is kept between calls here. Reading it twice in one method
        /// would create two adapters.
        /// </summary>
        private IVersionControl VersionControl
        {
            get
            {
                // This raises the same exception as CheckLocalRepoIsAvailable, so the property is
                // guarded on its own. A null Environment, however, would fail here with a
                // NullReferenceException, which is why callers run the check helper first.
                if (center.Environment.LocalRepo == null)
                    throw new LocalRepoNotFoundException();

                // Only Svn and Git have adapters; any other repository type leaves the switch and
                // reaches the exception below.
                switch (center.Environment.LocalRepo.RepoType)
                {
                    case eRepositoryType.Svn:
                        return new APIs.VersionControl.Svn(this, center);
                    case eRepositoryType.Git:
                        return new Git(this, center);
                }

                // An unsupported repository type is reported as OperationCanceledException, with
                // the workspace path in the message.
                throw new OperationCanceledException(
                    string.Format("There is no version control related information under the folder ({0})", center.Environment.Workspace));
            }
        }

        #region For Debug
        /// <summary>
        /// Guards every read and write of debugWatches, because debug calls for different options
        /// may come from different threads.
        /// </summary>
        private object stopwatchLock = new object();
        /// <summary>
        /// Keyed by the option instance, so lookups use the option type's equality, which is
        /// reference equality unless that type overrides it. Registering the same option again
        /// replaces its stopwatch.
        /// </summary>
        private Dictionary<ISCMOption, Stopwatch> debugWatches = new Dictionary<ISCMOption, Stopwatch>();
        #endregion
        #endregion

        #region Constructor and Disposer

        /// <summary>
        /// Hands the client itself and the workspace path to SCMCenter. This constructor does no
        /// validation of its own.
        /// </summary>
        public SCMClient(string workspace)
        {
            this.center = new SCMCenter(this, workspace);
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Only flips IsDisposed and releases nothing in this class. A second call returns at once,
        /// so Dispose can be called any number of times.
        /// </summary>
        public void Dispose()
        {
            if (this.IsDisposed)
                return;
            this.IsDisposed = true;
        }
        #endregion
        #region Member Functions


        #region Base Operation To SCM Environment
        /// <summary>
        /// Used before operations that go straight to the center. A null center or environment
        /// becomes an ArgumentNullException named after that member, instead of a
        /// NullReferenceException deeper in.
        /// </summary>
        private void CheckEnvironmentIsAvailable()
        {
            if (this.center == null)
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => this.center));
            if (this.center.Environment == null)
                throw new ArgumentNullException(CallerUtility.GetMemberName<ISCMEnvironment>(() => this.center.Environment));
        }

        /// <summary>
        /// Runs the environment check first, so a missing environment is reported before a missing
        /// local repository. Every operation that uses VersionControl calls this first.
        /// </summary>
        private void CheckLocalRepoIsAvailable()
        {
            this.CheckEnvironmentIsAvailable();
            if (this.center.Environment.LocalRepo == null)
                throw new LocalRepoNotFoundException();
        }

        /// <summary>
        /// Describes the client's own workspace and passes it as both the root and the target path.
        /// Unlike the operations, it runs neither Check helper.
        /// </summary>
        public IVersionControlAbility GetVersionControlAbility()
        {
            #region When you have the exist repository
            if (this.center.Environment.LocalRepo != null)
            {
                // A local repository of an unknown type leaves this switch and gets NoneAbility,
                // whereas the VersionControl property throws for the same case.
                switch (this.center.Environment.LocalRepo.RepoType)
                {
                    case eRepositoryType.Svn:
                        return new SvnAbility(this.center.Environment.Workspace, this.center.Environment.Workspace);
                    case eRepositoryType.Git:
                        return new GitAbility(this.center.Environment.Workspace, this.center.Environment.Workspace);
                }
            }
            #endregion

            #region When you don't have any repository
            // Reached when there is no local repository or its type has no ability class.
            return new NoneAbility(this.center.Environment.Workspace, this.center.Environment.Workspace);
            #endregion
        }

        /// <summary>
        /// Works for any rooted path, even one outside this client's workspace, by finding that
        /// path's own repository root.
        /// </summary>
        public IVersionControlAbility GetVersionControlAbility(string fullpath)
        {
            // Inherits GetVersionControlRoot's preconditions: a blank or relative path throws. A
            // null or empty result means no .git or .svn folder was found above the path.
            string workspace = this.GetVersionControlRoot(fullpath);
            if (string.IsNullOrEmpty(workspace))
                return new NoneAbility(fullpath, fullpath);

            #region When you have the exist repository
            // This local shadows the field, so a separate SCMCenter is built for the discovered
            // root. For example, with fullpath E:\b\c\x.txt and E:\b\.git present, workspace is
            // E:\b and the result is GitAbility(E:\b, E:\b\c\x.txt).
            SCMCenter center = new SCMCenter(this, workspace);
            if (center.Environment.LocalRepo != null)
            {
                // If the found root yields no LocalRepo, or a type other than Svn or Git, the code
                // falls through and still keeps the discovered root in the NoneAbility below.
                switch (center.Environment.LocalRepo.RepoType)
                {
                    case eRepositoryType.Svn:
                        return new SvnAbility(workspace, fullpath);
                    case eRepositoryType.Git:
                        return new GitAbility(workspace, fullpath);
                }
            }
            #endregion

            #region When you don't have any repository
            // Unlike the early return above, this keeps the found root as the workspace and
            // fullpath as the target.
            return new NoneAbility(workspace, fullpath);
            #endregion
        }
        #endregion

        #region Base SCM Environment Interface
        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool CloneRepository(ISCMCloneOption option)
        {
            // An empty but non-null Workspace or URL is also reported as ArgumentNullException.
            // All three checks run before the environment is inspected.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMCloneOption>(() => option));
            if (string.IsNullOrEmpty(option.Workspace))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            if (string.IsNullOrEmpty(option.URL))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.URL));

            // The catch rethrows with a bare throw, so any exception reaches the caller with its
            // original stack trace, and CompleteDelegate is not raised.
            try
            {
                // Only the environment is required, because cloning creates a repository rather
                // than needing an existing one. The work goes through the center, not
                // VersionControl.
                this.CheckEnvironmentIsAvailable();
                if (this.center.CloneRepository(option))
                {
                    // CompleteDelegate fires only on success; a false result returns silently with
                    // no event.
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool ExportRepository(ISCMExportOption option)
        {
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMExportOption>(() => option));
            // An empty OutputDir gives an ArgumentException with a "can't be empty." message,
            // unlike CloneRepository, which uses ArgumentNullException for empty fields.
            if (string.IsNullOrEmpty(option.OutputDir))
                throw new ArgumentException(
                    CallerUtility.GetMemberName<string>(() => option.OutputDir) + " can't be empty.");

            try
            {
                // Exporting goes through the center, so a local repository is not checked here.
                this.CheckEnvironmentIsAvailable();
                if (this.center.ExportRepository(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }

        }
        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="serverType"></param>
        /// <returns></returns>
        public bool GetServerType(ISCMGetServerTypeOption option, out IXVOTIA.SCM.Enum.eServerType serverType)
        {
            // serverType is assigned by the center call; if validation throws, the out value never
            // reaches the caller.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMGetServerTypeOption>(() => option));
            if (string.IsNullOrEmpty(option.URL))
                throw new ArgumentException(
                    CallerUtility.GetMemberName<string>(() => option.URL) + " can't be empty.");

            try
            {
                this.CheckEnvironmentIsAvailable();
                // A true result from the center triggers the completion event; a false result
                // still hands back whatever serverType the center assigned.
                if (this.center.GetServerType(option, out serverType))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool Login(ISCMGetServerTypeOption option)
        {
            // Takes the same option type as GetServerType and applies the same URL check; no other
            // field of the option is validated here.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMGetServerTypeOption>(() => option));
            if (string.IsNullOrEmpty(option.URL))
                throw new ArgumentException(
                    CallerUtility.GetMemberName<string>(() => option.URL) + " can't be empty.");

            try
            {
                this.CheckEnvironmentIsAvailable();
                
                // Login is delegated to the center, so it works in a workspace without a local
                // repository.
                if (this.center.Login(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the nearest directory, starting at fullpath itself, that contains a .git or .svn
        /// folder, or null when none is found on the way up.
        /// </summary>
        public string GetVersionControlRoot(string fullpath)
        {
            #region Parameter Validation
            // A whitespace-only path is rejected as ArgumentNullException, not ArgumentException.
            if (string.IsNullOrWhiteSpace(fullpath))
                throw new ArgumentNullException(CallerUtility.GetMemberName(() => fullpath));
            // A relative path is rejected because the upward walk needs a rooted path to stop on.
            if (!Path.IsPathRooted(fullpath))
                throw new ArgumentException(CallerUtility.GetMemberName(() => fullpath) + " must be a full path.");
            #endregion

            #region Find Out Repo Root
            string path = fullpath;
            // The walk ends when the path is no longer rooted or FileBrowserUtility.IsRootedDriver
            // accepts it, so that final path is never probed. Example: from C:\w\p\src\a.cs, the
            // file is skipped, C:\w\p\src has no marker, and C:\w\p with .git is returned.
            while (Path.IsPathRooted(path) && !FileBrowserUtility.IsRootedDriver(path))
            {
                // A file path or a path that does not exist yet is not probed. The walk simply
                // moves to its parent, so paths to files and to unsaved items still resolve.
                if (!Directory.Exists(path))
                {
                    path = FileBrowserUtility.GetDirectoryPath(path);
                    continue;
                }

                // Either marker returns the same directory, so checking .git first only changes
                // which probe runs first when both exist.
                if (Directory.Exists(FileBrowserUtility.PathCombine(path, ".git")))
                    return path;

                if (Directory.Exists(FileBrowserUtility.PathCombine(path, ".svn")))
                    return path;

                // Move one level up; the loop condition then decides whether that parent is still
                // probed.
                path = FileBrowserUtility.GetDirectoryPath(path);
            }
            #endregion

            // Reached when no directory on the walk has a marker; GetVersionControlAbility(string)
            // turns this into a NoneAbility.
            return null;
        }
        #endregion
        
        #region Local SCM Interface

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="branches"></param>
        /// <returns></returns>
        public bool GetBranches(ISCMBranchListOption option, out IReadOnlyCollection<IRepoBranch> branches)
        {
            // Only the option itself is validated here; any other field is left to the adapter.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMBranchListOption>(() => option));

            try
            {
                // This check runs before VersionControl is read, so a null environment gives an
                // ArgumentNullException instead of a NullReferenceException inside the property.
                this.CheckLocalRepoIsAvailable();
                // branches is filled by the adapter; on a false result the caller gets whatever
                // the adapter assigned, and no event fires.
                if (this.VersionControl.GetBranches(option, out branches))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool SwitchToBranch(ISCMBranchSwitchOption option)
        {
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMBranchSwitchOption>(() => option));

            try
            {
                this.CheckLocalRepoIsAvailable();
                // The adapter decides what a branch switch means for its repository type; this
                // layer only validates and reports completion.
                if (this.VersionControl.SwitchToBranch(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool PullBranch(ISCMBranchPullOption option)
        {
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMBranchPullOption>(() => option));

            try
            {
                this.CheckLocalRepoIsAvailable();
                // The public name PullBranch maps to the adapter's PullBranchFromServer.
                if (this.VersionControl.PullBranchFromServer(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 只適用於Git服務
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool SetTrackBranch(ISCMPushOption option)
        {
            // It reuses the push option type. The call is forwarded to whichever adapter the
            // repository type selects; no Git-only check is made here.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMPushOption>(() => option));

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.SetTrackBranch(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns>Return false when there is no file need to be pushed into repository.</returns>
        public bool Commit(ISCMCommitOption option)
        {
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMCommitOption>(() => option));

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Forwards to CreateNewCommit. A false result, such as when there is nothing to
                // commit, raises no completion event.
                if (this.VersionControl.CreateNewCommit(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool ApplyPatch(ISCMApplyPatchOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMApplyPatchOption>(() => option));
            // Empty Workspace or PatchPath is reported as ArgumentNullException, like
            // CloneRepository.
            if (string.IsNullOrEmpty(option.Workspace))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            if (string.IsNullOrEmpty(option.PatchPath))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.PatchPath));
            // The patch file must exist before the repository is checked, so a missing file is
            // reported first even when the workspace has no local repository.
            if (!File.Exists(option.PatchPath))
                throw new FileNotFoundException(
                    CallerUtility.GetMemberName<string>(() => option.PatchPath) + " doesn't exist.");
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.ApplyPatch(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="patchPath"></param>
        /// <returns></returns>
        public bool CreatePatch(ISCMCreatePatchOption option, out string patchPath)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMCreatePatchOption>(() => option));
            // option.Patch is read without a null check, so it must be set. Whitespace-only
            // OutputDir or Filename is rejected.
            if (string.IsNullOrWhiteSpace(option.Patch.OutputDir))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Patch.OutputDir));
            if (string.IsNullOrWhiteSpace(option.Patch.Filename))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Patch.Filename));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // patchPath comes from the adapter, which decides the final file location from the
                // option.
                if (this.VersionControl.CreatePatch(option, out patchPath))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="sr"></param>
        /// <returns></returns>
        public bool GetDiff(ISCMDiffOption option, out StreamReader sr)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMDiffOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // The caller receives the StreamReader and is responsible for disposing it;
                // nothing in this method closes it.
                if (this.VersionControl.GetDiff(option, out sr))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="entries"></param>
        /// <returns></returns>
        public bool GetDiffChanges(ISCMDiffOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMDiffOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Shares ISCMDiffOption with GetDiff but returns file-system entries instead of a
                // text stream.
                if (this.VersionControl.GetDiffChanges(option, out entries))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool AddToIndex(ISCMPathOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMPathOption>(() => option));
            // Only a null Workspace is rejected; an empty string passes. A null Paths is rejected,
            // while an empty collection still reaches the adapter.
            if (option.Workspace == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            if (option.Paths == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ICollection<string>>(() => option.Paths));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.AddToIndex(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool DeleteFromIndex(ISCMPathOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMPathOption>(() => option));
            // Unlike AddToIndex, Workspace is not checked here; only Paths must be non-null.
            if (option.Paths == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ICollection<string>>(() => option.Paths));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.DeleteFromIndex(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="logs"></param>
        /// <returns></returns>
        public bool GetLogs(ISCMLogOption option, out IReadOnlyCollection<ICommitLog> logs)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMLogOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // logs is assigned by the adapter; any filtering the option asks for is applied
                // there, not in this method.
                if (this.VersionControl.GetLogs(option, out logs))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool SwitchToSpecifiedRevision(ISCMSwitchOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMSwitchOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // The target revision is read from the option by the adapter; this method does not
                // inspect it.
                if (this.VersionControl.SwitchToSpecifiedRevision(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool MergeBranch(ISCMMergeOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMMergeOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // A merge that stops with conflicts is decided by the adapter. The state can then
                // be queried with IsConflicting or IsMerging and handled with ResolveConflicts,
                // MergeContinue or MergeAbort.
                if (this.VersionControl.MergeBranch(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool MergeAbort(ISCMOption option)
        {
            #region Parameter Validation
            // Takes the base ISCMOption because aborting needs no merge-specific settings.
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.MergeAbort(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool MergeContinue(ISCMMergeOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMMergeOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // MergeContinue uses the merge option type again, so the same settings used to
                // start the merge can be passed back in.
                if (this.VersionControl.MergeContinue(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool ResolveConflicts(ISCMResolveConflictOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMResolveConflictOption>(() => option));
            // Action maps paths to a conflict action and must be non-null; an empty dictionary
            // still reaches the adapter.
            if (option.Action == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<IReadOnlyDictionary<string, eConflictHandleAction>>(() => option.Action));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.ResolveConflicts(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool FetchRemotes(ISCMFetchOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMFetchOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Fetching goes through the adapter, so a local repository is required, unlike
                // Clone, which only needs the environment.
                if (this.VersionControl.FetchRemotes(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="remotes"></param>
        /// <returns></returns>
        public bool GetRemotes(ISCMRemoteListOption option, out IReadOnlyCollection<IRepoRemote> remotes)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMRemoteListOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // remotes is assigned by the adapter, and completion fires only when it reports
                // success.
                if (this.VersionControl.GetRemotes(option, out remotes))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool AddRemote(ISCMRemoteOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMRemoteOption>(() => option));
            // Both RemoteName and URL must contain non-whitespace text before the repository is
            // checked.
            if (string.IsNullOrWhiteSpace(option.RemoteName))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.RemoteName));
            if (string.IsNullOrWhiteSpace(option.URL))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.URL));
            #endregion
            
            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.AddRemote(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool DeleteRemote(ISCMRemoteOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMRemoteOption>(() => option));
            if (string.IsNullOrWhiteSpace(option.RemoteName))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.RemoteName));
            // Deleting a remote also requires a URL, not just a name.
            if (string.IsNullOrWhiteSpace(option.URL))
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.URL));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.DeleteRemote(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool PushCommitsToRemote(ISCMPushOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMPushOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // The public name PushCommitsToRemote maps to the adapter's PushCommitsToServer.
                if (this.VersionControl.PushCommitsToServer(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool RevertLocalChanges(ISCMPathOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMPathOption>(() => option));
            // Only Paths is required; Workspace is not checked, as in DeleteFromIndex.
            if (option.Paths == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ICollection<string>>(() => option.Paths));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.RevertLocalChanges(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 如果您要啟用Debug模式，請於主線程註冊以下事件: 
        ///     option.DebugDelegate = (sender, e) => { /* 取得除錯訊息: e.Message */ };
        /// </summary>
        /// <param name="option"></param>
        /// <param name="entries"></param>
        /// <returns></returns>
        public bool GetLocalStatus(ISCMStatusOption option, out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMStatusOption>(() => option));
            #endregion

            try
            {
                // Status goes through the center with only the environment check, so it can run
                // where CheckLocalRepoIsAvailable would throw.
                this.CheckEnvironmentIsAvailable();
                if (this.center.GetLocalStatus(option, out entries))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Compiled out unless DEBUG is defined, so a release build never records a stopwatch; a
        /// Debug call that finds no registered stopwatch sends its message without elapsed time.
        /// </summary>
        [Conditional("DEBUG")]
        private void RegisterDebugStopWatch(ISCMOption option)
        {
            // A null ShowDebugMsg counts as off. The indexer overwrites any earlier stopwatch
            // registered for the same option instead of throwing on a duplicate key.
            if (option.ShowDebugMsg ?? false)
                lock (this.stopwatchLock)
                    this.debugWatches[option] = StopWatchUtility.BeginStopwatch();
        }

        /// <summary>
        /// Like the other debug helpers, this is removed from non-DEBUG builds. Removing an option
        /// that was never registered does nothing, because Dictionary.Remove just returns false.
        /// </summary>
        [Conditional("DEBUG")]
        private void UnRegisterDebugStopWatch(ISCMOption option)
        {
            // Same gate as registration, so an option whose ShowDebugMsg changed in between may
            // leave its entry in the table.
            if (option.ShowDebugMsg ?? false)
                lock (this.stopwatchLock)
                    this.debugWatches.Remove(option);
        }
        
        /// <summary>
        /// Reads the stopwatch registered for this exact option instance by RegisterDebugStopWatch;
        /// when none is registered the message goes out without elapsed time. The whole call
        /// vanishes outside DEBUG builds, arguments included.
        /// </summary>
        [Conditional("DEBUG")]
        internal void Debug(ISCMOption option, string message)
        {
            if (option.ShowDebugMsg ?? false)
            {
                Stopwatch sw = null;
                // Only the lookup is locked. The handler below runs after the lock is released, so
                // a slow or re-entrant DebugDelegate does not block other debug calls.
                lock (this.stopwatchLock)
                    this.debugWatches.TryGetValue(option, out sw);
                // sw is null when no stopwatch was registered for this option; GetTimeSpanString
                // receives that null as is.
                EventDelegate.NotifyEventHander(option.DebugDelegate, this, new SCMDebugEventArgs(StopWatchUtility.GetTimeSpanString(sw) + " " + message));
            }
        }

        /// <summary>
        /// Formats the message only when debugging is on for the option. A format string whose
        /// placeholders do not match msgArgs throws FormatException from string.Format.
        /// </summary>
        [Conditional("DEBUG")]
        internal void Debug(ISCMOption option, string message, params object[] msgArgs)
        {
            if (option.ShowDebugMsg ?? false)
            {
                Stopwatch sw = null;
                lock (this.stopwatchLock)
                    this.debugWatches.TryGetValue(option, out sw);
                EventDelegate.NotifyEventHander(
                    option.DebugDelegate,
                    this, 
                    new SCMDebugEventArgs(StopWatchUtility.GetTimeSpanString(sw) + " " + string.Format(message, msgArgs)));
            }
        }

        /// <summary>
        /// Sends two separate debug events, message first and stack trace second, both with the
        /// same elapsed-time prefix.
        /// </summary>
        [Conditional("DEBUG")]
        internal void Debug(ISCMOption option, Exception e)
        {
            if (option.ShowDebugMsg ?? false)
            {
                Stopwatch sw = null;
                lock(this.stopwatchLock)
                    this.debugWatches.TryGetValue(option, out sw);
                EventDelegate.NotifyEventHander(
                    option.DebugDelegate,
                    this, 
                    new SCMDebugEventArgs(StopWatchUtility.GetTimeSpanString(sw) + " " + e.Message));
                // An exception that was never thrown has a null StackTrace, so this event would
                // then carry only the time prefix and a space.
                EventDelegate.NotifyEventHander(
                    option.DebugDelegate,
                    this,
                    new SCMDebugEventArgs(StopWatchUtility.GetTimeSpanString(sw) + " " + e.StackTrace));
            }
        }

        /// <summary>
        /// tags is assigned by the adapter, and completion fires only when it succeeds.
        /// </summary>
        public bool GetTags(ISCMTagListOption option, out IReadOnlyCollection<IRepoTag> tags)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMTagListOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.GetTags(option, out tags))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Switching to a tag follows the same path as the branch operations: local repository
        /// check, adapter call, and completion only on a true result.
        /// </summary>
        public bool SwitchToTag(ISCMTagSwitchOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMTagSwitchOption>(() => option));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                if (this.VersionControl.SwitchToTag(option))
                {
                    EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsCommitReverting(ISCMOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMOption>(() => option));
            // The status queries require a non-null Workspace, even though the adapter is chosen
            // from the client's own center and not from this value.
            if (option.Workspace == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // CompleteDelegate fires before the query runs, so it signals even when the query
                // then throws, and whatever the query returns.
                EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                return this.VersionControl.IsCommitReverting(option);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsConflicting(ISCMOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMOption>(() => option));
            if (option.Workspace == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Same order as IsCommitReverting: the completion event comes first, then the
                // adapter's answer is returned directly.
                EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                return this.VersionControl.IsConflicting(option);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsRebaseMerging(ISCMOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMOption>(() => option));
            if (option.Workspace == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Asks the adapter whether a rebase-style merge is in progress; the event has
                // already fired before this line.
                EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                return this.VersionControl.IsRebaseMerging(option);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsMerging(ISCMOption option)
        {
            #region Parameter Validation
            if (option == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<ISCMOption>(() => option));
            if (option.Workspace == null)
                throw new ArgumentNullException(
                    CallerUtility.GetMemberName<string>(() => option.Workspace));
            #endregion

            try
            {
                this.CheckLocalRepoIsAvailable();
                // Lets a caller check for an unfinished merge before choosing MergeContinue or
                // MergeAbort.
                EventDelegate.NotifyEventHander(option.CompleteDelegate, this, new System.EventArgs());
                return this.VersionControl.IsMerging(option);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #endregion

    }
}
