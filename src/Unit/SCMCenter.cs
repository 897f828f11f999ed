/*
 * Logs in to remote version-control servers, then clones, exports or lists a workspace through an
 * Svn or Git version-control object chosen by the repository type. Login probes a URL with Svn,
 * Gerrit, BitBucket and Git checks and stores the recognized repository in the shared
 * environment's RemoteRepo. It also writes the outcome back into the option's URL, Username,
 * Password and TryToLogin, so CloneRepository and ExportRepository call Login before
 * CreateVersionControl reads RemoteRepo. CloneRepository can instead walk a feature-list cache of
 * servers that a query delegate supplies, logging in to each one and collecting their Git
 * repositories for a single cached clone. GetLocalStatus hands off to the local repository when
 * there is one, and otherwise lists plain file-system entries to a given depth. Progress, prompts,
 * cancellation and failures are reported through delegates on the option, and a handler that sets
 * Cancel makes the operation return false.
 */
using IXVOTIA.BitBucket.API2;
using IXVOTIA.BitBucket.API2.Exceptions;
using IXVOTIA.BitBucket.API2.Json.Repositories;
using IXVOTIA.BitBucket.API2.Options;
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Credentials;
using IXVOTIA.Gerrit.API;
using IXVOTIA.Gerrit.API.Exceptions;
using IXVOTIA.Gerrit.API.Json;
using IXVOTIA.Gerrit.API.Options;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Utility;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.APIs.VersionControl;
using IXVOTIA.SCM.Client.Exceptions;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using IXVOTIA.SCM.Settings;
using IXVOTIA.Svn.Extensions;
using IXVOTIA.Svn.Extensions.Enum;
using SharpSvn;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;

namespace IXVOTIA.SCM.Unit
{
    /// <summary>
    /// SCM 中心
    /// </summary>
    public class SCMCenter : ISCMCenter
    {
        /// <summary>
        /// Client used as the sender of fail, cancel and credential events, and handed to each Svn
        /// or Git version-control object that CreateVersionControl builds; this class never
        /// disposes it.
        /// </summary>
        private SCMClient client;
        /// <summary>
        /// Shared state holding Workspace, LocalRepo, RemoteRepo and default credentials; the login
        /// probes write RemoteRepo and the clone, export and status paths read it. Dispose sets it
        /// to null, so Environment returns null afterwards.
        /// </summary>
        private SCMEnvironment environment;

        /// <summary>
        /// Set only by Dispose(true); the public methods do not check it before they run.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// 初始化 <see cref="SCMCenter"/> class.
        /// </summary>
        /// <param name="client">SCM 客户端</param>
        /// <param name="workspace">工作空间</param>
        /// <exception cref="ArgumentNullException"></exception>
        public SCMCenter(SCMClient client,
                         string workspace)
        {
            // The workspace is not checked here; it goes straight into the environment.
            if (client == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => client)); }

            this.client = client;
            // The environment gets a reference back to this center, so the two objects refer to
            // each other.
            this.environment = new SCMEnvironment(this, workspace);
        }

        /// <summary>
        /// 获取 SCM 中心环境
        /// </summary>
        /// <value>SCM 中心环境</value>
        public ISCMEnvironment Environment
        {
            get { return this.environment; }
        }

        /// <summary>
        /// 克隆仓库到工作空间
        /// </summary>
        /// <param name="option">克隆选项</param>
        /// <returns><c>true</c> 克隆成功, 否则克隆失败</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool CloneRepository(ISCMCloneOption option)
        {
            // The checks run in order, so a null option is reported before its empty Workspace or
            // URL.
            if (option == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option)); }
            else if (String.IsNullOrEmpty(option.Workspace))
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.Workspace)); }
            else if (String.IsNullOrEmpty(option.URL))
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.URL)); }

            // Asks the caller for a feature-list cache for this URL. A handler fills
            // FeatureListCache on the args, and an unset cache or one with no servers selects the
            // plain single-server login below.
            SCMFeatureListCacheArgs queryFeatureListCacheArgs = new SCMFeatureListCacheArgs() { URL = option.URL };
            EventDelegate.NotifyEventHander(option.QueryFeatureListCacheDelegate, this, queryFeatureListCacheArgs);

            // Maps each Git repository found on the feature servers to its cache entry. Only the
            // feature-cache branch fills it, so the plain branch passes it empty to
            // CloneWithFeatureCache.
            Dictionary<IRepoBase, IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureRepository> loggingFeatureRepositories = new Dictionary<IRepoBase, IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureRepository>();
            if (queryFeatureListCacheArgs.FeatureListCache == null || queryFeatureListCacheArgs.FeatureListCache.Servers.Length == 0)
            {
                // Login returns true at once when TryToLogin is false and leaves RemoteRepo as it
                // was; otherwise it probes the URL and sets RemoteRepo.
                if (Login(option) == false)
                { return false; }
            }
            else
            {
                // Servers with a priority above zero come first, sorted ascending. Servers with no
                // priority or a negative one are appended in their given order, and a priority of
                // zero is dropped. Example: priorities 3, null, 1, 0, -2 give the order 1, 3,
                // null, -2.
                List<IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureServer> featureServers = new List<IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureServer>(queryFeatureListCacheArgs.FeatureListCache.Servers.Where(s => s.Priority.GetValueOrDefault(-1) > 0));
                featureServers.Sort((x, y) => (x.Priority ?? -1).CompareTo(y.Priority ?? -1));
                featureServers.AddRange(queryFeatureListCacheArgs.FeatureListCache.Servers.Where(s => s.Priority.GetValueOrDefault(-1) < 0));
                // Inactive servers are skipped; a server with no Active value counts as active.
                foreach (IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureServer featureServer in featureServers.Where(s => s.Active.GetValueOrDefault(true)))
                {
                    SCMFeatureServerEventArgs loggingServerArgs = new SCMFeatureServerEventArgs() { Server = featureServer };
                    EventDelegate.NotifyEventHander(option.BeginLoginServerDelegate, this, loggingServerArgs);
                    // Cancelling before a server's login stops the whole clone, not just that
                    // server.
                    if (loggingServerArgs.Cancel)
                    {
                        // Cancel and fail events use the client as sender, while the
                        // feature-server events use this center.
                        EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.CloneRepo, Workspace = option.Workspace });
                        return false;
                    }

                    // The same option is reused for every server, so its URL, TryToLogin and
                    // LoginType are overwritten and the caller's URL is replaced after the first
                    // server. A null ServerType is cast from 0.
                    option.URL = featureServer.URL;
                    option.TryToLogin = true;
                    option.LoginType = (eServerType)(featureServer.ServerType ?? 0);
                    // A real login leaves TryToLogin false and RemoteRepo set to this server; a
                    // failure either ends the loop or moves on, as decided below.
                    if (Login(option) == false)
                    {
                        // The "last server" test looks at the last active server, the last one
                        // that the Where above lets through.
                        if (featureServer == featureServers.Last(s => s.Active.GetValueOrDefault(true)))
                        {
                            // A failure on the last active server is fatal only when no earlier
                            // server yielded a repository; otherwise the loop ends and the clone
                            // uses what was collected.
                            if (loggingFeatureRepositories.Count == 0)
                            {
                                EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.SERVERS_UNABLE_TO_LOGIN, "All feature servers cannot log in."));
                                return false;
                            }
                            else
                            { break; }
                        }
                        else
                        {
                            // Before moving on to the next server the caller may cancel the whole
                            // clone.
                            SCMRepoEventArgs loggingErrorArgs = new SCMRepoEventArgs();
                            EventDelegate.NotifyEventHander(option.PromptLoginNextServerDelegate, this, loggingErrorArgs);
                            if (loggingErrorArgs.Cancel)
                            {
                                EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.CloneRepo, Workspace = option.Workspace });
                                return false;
                            }
                            // The failed server's features are skipped; the loop goes on to the
                            // next server.
                            continue;
                        }
                    }

                    // Only active features of a server that logged in are gathered; a feature with
                    // no Active value counts as active.
                    foreach (IXVOTIA.Environment.Extension.Struct.FeatureListCache.FeatureRepository repo in featureServer.Features.Where(f => f.Active.GetValueOrDefault(true)))
                    {
                        // This reads RemoteRepo as set by this server's successful Login.
                        if (this.Environment.RemoteRepo.RepoType != eRepositoryType.Svn)
                        {
                            // Each feature is tagged with the server's repository and server type.
                            // Svn servers add nothing, so a list of only Svn servers yields an
                            // empty map, and a later feature whose key equals an earlier one
                            // replaces its cache entry.
                            RepoBase repoBase = new RepoBase(repo.URL, this.Environment.RemoteRepo.RepoType) { ServerType = this.Environment.RemoteRepo.ServerType };
                            loggingFeatureRepositories[repoBase] = repo;
                        }
                    }
                    // Sent after the server's features are collected, with the same args as the
                    // begin event.
                    EventDelegate.NotifyEventHander(option.EndLoginServerDelegate, this, loggingServerArgs);
                }
                // The cached clone always goes through the Git version control, whatever
                // RemoteRepo holds. TryToLogin is off, which makes Login return at once if it is
                // called with this option.
                option.UseCache = true;
                option.TryToLogin = false;
                return new Client.APIs.VersionControl.Git(this.client, this).CloneWithFeatureCache(option, loggingFeatureRepositories);
            }

            // Three cases apply. UseCache on with an Svn remote, or UseCache off (null counts as
            // off), does a plain clone. UseCache on with a Git remote calls CloneWithFeatureCache
            // with the empty map, because only the feature-server branch fills it.
            if (option.UseCache.GetValueOrDefault(false) && this.Environment.RemoteRepo.RepoType == eRepositoryType.Svn)
            {
                // SVN do not support feature branch
                return CreateVersionControl(this.Environment.RemoteRepo).CloneToWorkspace(option);
            }
            else if (option.UseCache.GetValueOrDefault(false) == false)
            { return CreateVersionControl(this.Environment.RemoteRepo).CloneToWorkspace(option); }
            else
            { return CreateVersionControl(this.Environment.RemoteRepo).CloneWithFeatureCache(option, loggingFeatureRepositories); }
        }

        /// <summary>
        /// 导入远端仓库至文件系统
        /// </summary>
        /// <param name="option">导入选项</param>
        /// <returns><c>true</c> 导入成功, 否则导入失败</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool ExportRepository(ISCMExportOption option)
        {
            if (option == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option)); }
            else if (String.IsNullOrEmpty(option.Workspace))
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.Workspace)); }

            // RemoteRepo is cleared first so that the Login below fills it in. A URL that names
            // the workspace's own repository is exported from the local repository.
            this.environment.RemoteRepo = null;
            // With no URL, the export reads from the workspace's local repository and reports
            // NO_URL_SPECIFIED_TO_EXPORT when there is none.
            if (String.IsNullOrEmpty(option.URL))
            {
                if (this.Environment.LocalRepo == null)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.NO_URL_SPECIFIED_TO_EXPORT, "No URL specified to export."));
                    return false;
                }

                return CreateVersionControl(this.Environment.LocalRepo).ExportToWorkspace(option);
            }
            else if (this.Environment.LocalRepo != null && UrlUtility.IsSameUri(this.Environment.LocalRepo.URL, option.URL))
            { return CreateVersionControl(this.Environment.LocalRepo).ExportToWorkspace(option); }
            else
            {
                // Login probes the URL and sets RemoteRepo, which the export then reads.
                if (Login(option) == false)
                { return false; }

                return CreateVersionControl(this.Environment.RemoteRepo).ExportToWorkspace(option);
            }
        }

        /// <summary>
        /// 检查本地的仓库状态
        /// </summary>
        /// <param name="option">状态选项</param>
        /// <param name="entries">更改项目清单</param>
        /// <returns><c>true</c> 处理完成, 否则处理失败</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool GetLocalStatus(ISCMStatusOption option,
                                   out IReadOnlyCollection<IFileSystemEntry> entries)
        {
            if (option == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option)); }
            else if (String.IsNullOrEmpty(option.Workspace))
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option.Workspace)); }

            // When the workspace is version-controlled, the status comes from the Svn or Git
            // object and none of the file-system listing below runs.
            if (this.Environment.LocalRepo != null)
            { return CreateVersionControl(this.Environment.LocalRepo).GetLocalStatus(option, out entries); }

            // entries is bound to the list that is filled below, so after a false return caused by
            // a cancel it still holds the entries gathered before that cancel.
            List<IFileSystemEntry> systemEntries = new List<IFileSystemEntry>();
            entries = systemEntries;
            // A missing workspace yields a single Nonexistent entry and the call returns true;
            // this notification does not check Cancel.
            if (Directory.Exists(this.Environment.Workspace) == false)
            {
                IFileSystemEntry entry = FileSystemEntry.CreateEntry(this.Environment.Workspace, this.Environment.Workspace, true, eFileEntryStatus.Nonexistent);
                systemEntries.Add(entry);
                EventDelegate.NotifyEventHander(option.ListStatusDelegate, this.client, new SCMFileSystenEntryEventArgs() { Entry = entry, Workspace = this.Environment.Workspace });
                return true;
            }

            // A null depth means Infinity. Every entry below is built with CreateNormalEntry and
            // NonExecutableFile mode.
            eFileEntryDepth queryDepth = option.Depth ?? eFileEntryDepth.Infinity;
            // With no paths given, the workspace root is what gets listed.
            if (option.Paths == null || option.Paths.Count == 0)
            {
                switch (queryDepth)
                {
                    // Only the root is listed; as in the missing-workspace case, its notification
                    // does not check Cancel.
                    case eFileEntryDepth.None:
                        {
                            IFileSystemEntry entry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, this.Environment.Workspace, true, eTreeEntryTargetMode.NonExecutableFile);
                            systemEntries.Add(entry);
                            EventDelegate.NotifyEventHander(option.ListStatusDelegate, this.client, new SCMFileSystenEntryEventArgs() { Workspace = this.Environment.Workspace, Entry = entry });
                        }
                        return true;

                    // Lists the root and then its top-level files, without subdirectories; a
                    // cancel at any entry returns false.
                    case eFileEntryDepth.Files:
                        {
                            IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, this.Environment.Workspace, true, eTreeEntryTargetMode.NonExecutableFile);
                            systemEntries.Add(thisEntry);

                            if (NotifyListStatusEvent(option, thisEntry) == false)
                            { return false; }

                            foreach (string file in Directory.EnumerateFiles(this.Environment.Workspace))
                            {
                                IFileSystemEntry fileEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, file, false, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(fileEntry);

                                if (NotifyListStatusEvent(option, fileEntry) == false)
                                { return false; }
                            }
                        }
                        return true;

                    // Lists the root, then its immediate subdirectories, then its immediate files,
                    // without going deeper.
                    case eFileEntryDepth.Immediates:
                        {
                            IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, this.Environment.Workspace, true, eTreeEntryTargetMode.NonExecutableFile);
                            systemEntries.Add(thisEntry);

                            if (NotifyListStatusEvent(option, thisEntry) == false)
                            { return false; }

                            foreach (string directory in Directory.EnumerateDirectories(this.Environment.Workspace))
                            {
                                IFileSystemEntry directoryEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, directory, true, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(directoryEntry);

                                if (NotifyListStatusEvent(option, directoryEntry) == false)
                                { return false; }
                            }

                            foreach (string file in Directory.EnumerateFiles(this.Environment.Workspace))
                            {
                                IFileSystemEntry fileEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, file, false, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(fileEntry);

                                if (NotifyListStatusEvent(option, fileEntry) == false)
                                { return false; }
                            }
                        }
                        return true;

                    case eFileEntryDepth.Infinity:
                        // Walks the whole tree through GetAllEntriesStatus.
                        return GetAllEntriesStatus(option, systemEntries);

                    default:
                        // Any other depth value throws.
                        throw new NotImplementedException();
                }
            }
            else
            {
                // Paths arrive sorted with parents first, and the filter runs lazily against the
                // growing list, so a path already added while expanding an earlier path is
                // skipped. Example: with Infinity, paths a and a\b.txt list a's whole tree first,
                // so a\b.txt is skipped; with None, a adds only itself and a\b.txt is listed
                // afterwards.
                foreach (var queryPath in EnumQueryStatusPath(option).Where(p => systemEntries.Any(e => FileBrowserUtility.IsSamePath(p.Item1, e.FullPath)) == false))
                {
                    // A file path is never expanded and always uses depth None, while a directory
                    // uses the requested depth.
                    eFileEntryDepth depth = queryPath.Item2 == false ? eFileEntryDepth.None : queryDepth;
                    switch (depth)
                    {
                        case eFileEntryDepth.None:
                            {
                                IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, queryPath.Item1, queryPath.Item2, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(thisEntry);

                                if (NotifyListStatusEvent(option, thisEntry) == false)
                                { return false; }
                            }
                            break;

                        case eFileEntryDepth.Files:
                            {
                                IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, queryPath.Item1, queryPath.Item2, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(thisEntry);

                                if (NotifyListStatusEvent(option, thisEntry) == false)
                                { return false; }

                                // Reached only for directories, since file paths take depth None.
                                foreach (string file in Directory.EnumerateFiles(queryPath.Item1))
                                {
                                    IFileSystemEntry fileEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, file, false, eTreeEntryTargetMode.NonExecutableFile);
                                    systemEntries.Add(fileEntry);

                                    if (NotifyListStatusEvent(option, fileEntry) == false)
                                    { return false; }
                                }
                            }
                            break;

                        case eFileEntryDepth.Immediates:
                            {
                                IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, queryPath.Item1, queryPath.Item2, eTreeEntryTargetMode.NonExecutableFile);
                                systemEntries.Add(thisEntry);

                                if (NotifyListStatusEvent(option, thisEntry) == false)
                                { return false; }

                                foreach (string directory in Directory.EnumerateDirectories(queryPath.Item1))
                                {
                                    IFileSystemEntry directoryEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, directory, true, eTreeEntryTargetMode.NonExecutableFile);
                                    systemEntries.Add(directoryEntry);

                                    if (NotifyListStatusEvent(option, directoryEntry) == false)
                                    { return false; }
                                }

                                foreach (string file in Directory.EnumerateFiles(queryPath.Item1))
                                {
                                    IFileSystemEntry fileEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, file, false, eTreeEntryTargetMode.NonExecutableFile);
                                    systemEntries.Add(fileEntry);

                                    if (NotifyListStatusEvent(option, fileEntry) == false)
                                    { return false; }
                                }
                            }
                            break;

                        case eFileEntryDepth.Infinity:
                            {
                                // The walk yields the directory itself first, so no separate root
                                // entry is added here.
                                foreach (var path in EnumAllFileSystemEntries(FileBrowserUtility.GetPhysicalPath(queryPath.Item1)))
                                {
                                    IFileSystemEntry thisEntry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, path.Item1, path.Item2, eTreeEntryTargetMode.NonExecutableFile);
                                    systemEntries.Add(thisEntry);

                                    if (NotifyListStatusEvent(option, thisEntry) == false)
                                    { return false; }
                                }
                            }
                            break;

                        default:
                            throw new NotImplementedException();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 获取并处理服务器种类
        /// </summary>
        /// <param name="option">要询问的服务器选项</param>
        /// <param name="serverType">[out]服务器种类</param>
        /// <returns><c>true</c> 处理完毕, 否则处理失败</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool GetServerType(ISCMGetServerTypeOption option,
                                  out eServerType serverType)
        {
            if (option == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option)); }

            // serverType stays UnKnow unless LoginServer recognizes the server.
            serverType = eServerType.UnKnow;
            // Option credentials that are blank or whitespace-only fall back to the environment's
            // stored ones.
            string username = String.IsNullOrWhiteSpace(option.Username) ? this.Environment.Username : option.Username;
            string password = String.IsNullOrWhiteSpace(option.Password) ? this.Environment.Password : option.Password;
            // Probes whatever the value of TryToLogin, and as a side effect rewrites option.URL
            // and may replace the environment's RemoteRepo.
            return LoginServer(option, username, password, out serverType);
        }

        /// <summary>
        /// 登入服务器
        /// 因为为了快速获取信息, 库内有部分api 无返回值, 所以验证登入还是保守使用此方法
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <returns><c>true</c> 服务器存在可登入权限, 否则服务器不存在或者不可登入</returns>
        public bool Login(ISCMGetServerTypeOption option)
        {
            // With TryToLogin false the call succeeds without any network access and leaves
            // RemoteRepo untouched.
            if (option == null)
            { throw new ArgumentNullException(CallerUtility.GetMemberName(() => option)); }
            else if (option.TryToLogin == false)
            { return true; }

            // The credential is built from the option's Username and Password on entry; later
            // probes may clear the option's copies but not these. new Uri throws for a null or
            // malformed URL.
            UrlCredential urlCredential = new UrlCredential();
            urlCredential.Url = new Uri(option.URL);
            urlCredential.UrlCredentials = new NetworkCredential(option.Username, option.Password);

            SCMAuthenticationEventArgs authenticationArgs = new SCMAuthenticationEventArgs()
            {
                Repo = new RepoBase(option.URL, eRepositoryType.UnKnow),
                Credential = urlCredential
            };
            // The domain handler may cancel, and it may set AccountManagedByDomain on these args.
            // That flag later decides whether the username can be edited and whether
            // SetCredentialDelegate runs.
            if (option.IdentifyDomainDelegate != null)
            {
                EventDelegate.NotifyEventHander(option.IdentifyDomainDelegate, this.client, authenticationArgs);
                if (authenticationArgs.Cancel)
                {
                    EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.LoginServer, Workspace = option.Workspace });
                    return false;
                }
            }

            /// 登入区分种类
            if ((option.LoginType ?? eServerType.UnKnow) != eServerType.UnKnow && LoginRecognizedServer(option, option.LoginType.Value, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password) == false)
            {
                // A given LoginType is tried first with the entered credentials. After a failed
                // attempt, TryToLogin is false only when LoginRecognizedServer hit its default
                // case for an unhandled type, which fails here. A rejected attempt, or one that
                // got no real login, leaves TryToLogin true, and the flow goes on.
                if (option.TryToLogin == false)
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.SERVER_SPECIFY_INVALID_TYPE_TO_LOGIN, String.Format("Login error ({0}). Unable to login the server (type:{1}), or insufficient permissions", new Uri(option.URL).AbsoluteUri, (int)(option.LoginType ?? eServerType.UnKnow))));
                    return false;
                }
            }

            // 常规登入
            eServerType serverType = option.LoginType ?? eServerType.UnKnow;
            // LoginServer runs only when no type was given, and it picks a type and RemoteRepo
            // from all the probes; with a given type, serverType keeps that type.
            if (serverType == eServerType.UnKnow && LoginServer(option, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password, out serverType) == false)
            {
                EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.SERVER_TYPE_UNIDENTIFIED, String.Format("Login error ({0}). Unable to identifier the server type, or insufficient permissions", new Uri(option.URL).AbsoluteUri)));
                return false;
            }

            // 因为无法知道服务器类型, 所以确认有没有登入成功, 不执行确认权限行为
            if (option.TryToLogin == false)
            {
                // Reached when a probe logged in with real credentials, because CreateRepo clears
                // TryToLogin; an answer without a real login leaves TryToLogin true.
                EventDelegate.NotifyEventHander(option.ReleaseServerAccountDelegate, this.client, authenticationArgs);
                return true;
            }

            // 检验服务器种类
            if (serverType == eServerType.UnKnow)
            { throw new UnrecognizableRepositoryTypeException(String.Format("Unable to identify the server type of the URL ({0}).\r\nPlease make sure it is an SVN or GIT repository.", new Uri(option.URL).AbsoluteUri)); }

            // 检验密码和账号
            List<Tuple<string, string>> usedCredentials = new List<Tuple<string, string>>();
            // usedCredentials is empty at this point, so the entered pair is tried whenever it has
            // a username. A pair that fails is recorded so that a prompt returning the same pair
            // is not tried again.
            if (String.IsNullOrEmpty(urlCredential.UrlCredentials.UserName) == false && IsUsedCredentials(usedCredentials, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password) == false)
            {
                if (LoginRecognizedServer(option, serverType, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password))
                {
                    EventDelegate.NotifyEventHander(option.ReleaseServerAccountDelegate, this.client, authenticationArgs);
                    return true;
                }
                else
                { usedCredentials.Add(new Tuple<string, string>(urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password)); }
            }

            // Without a prompt handler, a rejected or missing credential ends in
            // UNAUTHORIZED_ACCESS.
            if (option.QueryUsernamePasswordDelegate != null)
            {
                // The prompt args share urlCredential, so the pair tested after each prompt is
                // read back from that same object. The repository type is Svn when serverType has
                // the SVN flag, and Git otherwise.
                SCMAuthenticationEventArgs queryAuthenticationArgs = new SCMAuthenticationEventArgs()
                {
                    Repo = new RepoBase(option.URL, serverType.HasFlag(eServerType.SVN) ? eRepositoryType.Svn : eRepositoryType.Git) { ServerType = serverType },
                    Credential = urlCredential,
                    AllowSetupUsername = !authenticationArgs.AccountManagedByDomain.GetValueOrDefault(false),
                    AccountManagedByDomain = authenticationArgs.AccountManagedByDomain
                };

                // At most three prompts are made, and a prompt that returns an already failed pair
                // is skipped but still uses up a round. Example: the entered pair A fails, then
                // the prompts return A (skipped), B (fails) and C; the call succeeds only if C
                // logs in.
                for (int queryUsernameCounter = 0; queryUsernameCounter < 3; ++queryUsernameCounter)
                {
                    EventDelegate.NotifyEventHander(option.QueryUsernamePasswordDelegate, this.client, queryAuthenticationArgs);
                    if (queryAuthenticationArgs.Cancel)
                    {
                        EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.LoginServer, Workspace = this.Environment.Workspace });
                        return false;
                    }
                    if (IsUsedCredentials(usedCredentials, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password) == false)
                    {
                        if (authenticationArgs.AccountManagedByDomain.GetValueOrDefault(false)) // 如果账户受域管理, 则必须执行域账户修改
                        {
                            EventDelegate.NotifyEventHander(option.SetCredentialDelegate, this.client, queryAuthenticationArgs);
                            if (queryAuthenticationArgs.Cancel)
                            {
                                EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.LoginServer, Workspace = this.Environment.Workspace });
                                return false;
                            }
                        }

                        // On success, AuthenticationSucceeded and then ReleaseServerAccount are
                        // raised with the prompt args.
                        if (LoginRecognizedServer(option, serverType, urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password))
                        {
                            EventDelegate.NotifyEventHander(option.AuthenticationSucceededDelegate, this.client, queryAuthenticationArgs);
                            EventDelegate.NotifyEventHander(option.ReleaseServerAccountDelegate, this.client, queryAuthenticationArgs);
                            return true;
                        }
                        else
                        { usedCredentials.Add(new Tuple<string, string>(urlCredential.UrlCredentials.UserName, urlCredential.UrlCredentials.Password)); }
                    }
                }
            }

            // Reached when there is no prompt handler or when all three rounds fail.
            EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.UNAUTHORIZED_ACCESS, String.Format("Make sure you have the access rights to connect to {0}.", new Uri(option.URL).AbsoluteUri)));
            return false;
        }

        /// <summary>
        /// Stays false until Dispose is called.
        /// </summary>
        public bool IsDisposed
        {
            get { return this.isDisposed; }
        }

        /// <summary>
        /// Public disposal only marks the center as disposed and drops the environment.
        /// </summary>
        public void Dispose()
        { Dispose(true); }

        /// <summary>
        /// Common shape of the four probes, so that LoginServer can run them from one list. Each
        /// returns true with repo set when it recognizes the server, or false with repo null.
        /// </summary>
        private delegate bool LoginCallBack(ISCMGetServerTypeOption option,
                                            string username,
                                            string password,
                                            out IRepo repo);

        /// <summary>
        /// Repeated calls return at once. With disposing false nothing changes, not even the flag,
        /// and the client is left alone in both cases.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            { return; }

            if (disposing)
            {
                this.isDisposed = true;

                this.environment = null;
            }
        }

        /// <summary>
        /// Svn and Git repository types map to their version-control classes, both built on the
        /// shared client and this center. Any other type throws OperationCanceledException naming
        /// the workspace, and a null repo throws when RepoType is read.
        /// </summary>
        private IVersionControl CreateVersionControl(IRepo repo)
        {
            switch (repo.RepoType)
            {
                case eRepositoryType.Svn:
                    return new Client.APIs.VersionControl.Svn(this.client, this);

                case eRepositoryType.Git:
                    return new Client.APIs.VersionControl.Git(this.client, this);

                default:
                    throw new OperationCanceledException(String.Format("There is no version control related information under the folder ({0})", this.Environment.Workspace));
            }
        }

        /// <summary>
        /// Walks the whole workspace for depth Infinity when no paths are given. It stops with
        /// false at the first cancel and keeps the entries added so far in the caller's list.
        /// </summary>
        private bool GetAllEntriesStatus(ISCMStatusOption option,
                                         ICollection<IFileSystemEntry> entries)
        {
            foreach (var path in EnumAllFileSystemEntries(FileBrowserUtility.GetPhysicalPath(this.Environment.Workspace)))
            {
                IFileSystemEntry entry = FileSystemEntry.CreateNormalEntry(this.Environment.Workspace, path.Item1, path.Item2, eTreeEntryTargetMode.NonExecutableFile);
                entries.Add(entry);

                if (NotifyListStatusEvent(option, entry) == false)
                { return false; }
            }

            return true;
        }

        /// <summary>
        /// Sends one entry to ListStatusDelegate with the client as sender. A handler that sets
        /// Cancel raises UserCanceled with action ListLoclStatus, and the callers then stop with
        /// false.
        /// </summary>
        private bool NotifyListStatusEvent(ISCMStatusOption option,
                                           IFileSystemEntry entry)
        {
            SCMFileSystenEntryEventArgs checkStatusArgs = new SCMFileSystenEntryEventArgs()
            {
                Entry = entry,
                Workspace = this.Environment.Workspace
            };

            EventDelegate.NotifyEventHander(option.ListStatusDelegate, this.client, checkStatusArgs);
            if (checkStatusArgs.Cancel)
            {
                EventDelegate.NotifyEventHander(option.UserCanceledDelegate, this.client, new SCMUserCanceledEventArgs() { Action = eSCMAction.ListLoclStatus, Workspace = this.Environment.Workspace });
                return false;
            }

            return true;
        }

        /// <summary>
        /// 遍历所有文件系统实体
        /// </summary>
        /// <param name="directory">探索目录</param>
        /// <returns>文件系统实体枚举</returns>
        private IEnumerable<Tuple<string, bool>> EnumAllFileSystemEntries(string directory)
        {
            // A missing directory yields nothing, not even a root entry.
            if (Directory.Exists(directory) == false)
            { yield break; }

            // The walk is pre-order and lazy: the directory comes first, then each subdirectory's
            // whole subtree, then the directory's own files. Example: root R with file g and
            // subdirectory s holding f gives R, R\s, R\s\f, R\g. A caller that stops early leaves
            // the remaining directories unread.
            yield return new Tuple<string, bool>(directory, true);
            foreach (string subDirectory in Directory.EnumerateDirectories(directory))
            {
                foreach (Tuple<string, bool> path in EnumAllFileSystemEntries(subDirectory))
                { yield return path; }
            }

            foreach (string file in Directory.EnumerateFiles(directory))
            { yield return new Tuple<string, bool>(file, false); }
        }

        /// <summary>
        /// 遍历所有搜寻目录
        /// </summary>
        /// <param name="option">状态选项</param>
        /// <returns>搜寻目录</returns>
        /// <remrks>使用时需要注意, 该函数会排序所有文件</remrks>
        private IEnumerable<Tuple<string, bool>> EnumQueryStatusPath(ISCMStatusOption option)
        {
            // Each tuple holds a full path and whether that path is a directory.
            List<Tuple<string, bool>> searchPaths = new List<Tuple<string, bool>>();

            // 排序搜寻路径, 优先父路径, 再字母排序, 目录优先于文件
            foreach (string path in option.Paths)
            {
                // Relative paths resolve against the workspace, and paths that fall outside it are
                // dropped.
                string fullpath = FileBrowserUtility.GetFullPath(this.Environment.Workspace, path);
                if (FileBrowserUtility.IsInside(this.Environment.Workspace, fullpath) == false) // 如果搜寻路径不是子路径则跳过
                { continue; }

                // A path equal to one already kept is dropped, so a duplicate in Paths is listed
                // once.
                if (searchPaths.Any(p => FileBrowserUtility.IsSamePath(p.Item1, fullpath)))
                { continue; }

                // Paths that exist neither as a file nor as a directory are dropped without any
                // event.
                if (File.Exists(fullpath))
                { searchPaths.Add(new Tuple<string, bool>(fullpath, false)); }
                else if (Directory.Exists(fullpath))
                { searchPaths.Add(new Tuple<string, bool>(fullpath, true)); }
            }

            // Case is ignored except on Mono, and this String.Compare overload is
            // culture-sensitive. Paths with different segment counts compare as whole strings, so
            // a parent comes before its own children because it is their prefix.
            searchPaths.Sort((x, y) =>
            {
                string[] xSplitPath = FileBrowserUtility.SplitPath(x.Item1, StringSplitOptions.RemoveEmptyEntries);
                string[] ySplitPath = FileBrowserUtility.SplitPath(y.Item1, StringSplitOptions.RemoveEmptyEntries);
                if (xSplitPath.Length != ySplitPath.Length)
                { return String.Compare(x.Item1, y.Item1, Win32Helper.IsRunningOnMono == false); }

                // At the same depth, paths compare segment by segment, and only at the last
                // segment does a directory come before a file. Example: ws\a\z (a directory) and
                // ws\a\b.txt (a file) differ at the last segment, so z comes first even though
                // b.txt sorts lower.
                for (int index = 0; index < xSplitPath.Length; ++index)
                {
                    int cmp = String.Compare(xSplitPath[index], ySplitPath[index], Win32Helper.IsRunningOnMono == false);
                    if (cmp != 0)
                    {
                        if (index != xSplitPath.Length - 1) // 如果没有到最后一层目录, 则返回比较结果
                        { return cmp; }
                        else if (!x.Item2 && y.Item2) // 如果都到达最后一层目录, 且 x 不是目录而 y 是目录, 移动 x 到最后
                        { return 1; }
                        else if (x.Item2 && !y.Item2) // 如果都到达最后一层目录, 且 x 是目录而 y 不是目录, 则移动 y 到最后
                        { return -1; }
                        else
                        { return cmp; }
                    }
                }

                // Equal paths give 0, and List.Sort is not stable, so their order is not fixed.
                return 0;
            });

            // The whole list is built and sorted before the first yield, because the sort needs
            // every path.
            foreach (Tuple<string, bool> path in searchPaths)
            { yield return path; }
        }

        #region LoginServer

        /// <summary>
        /// 登入服务器
        /// </summary>
        /// <param name="option">服务器询问选项</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户名称</param>
        /// <param name="serverType">[out]服务器类型</param>
        /// <returns><c>true</c> 登入成功, 否则登入失败</returns>
        private bool LoginServer(ISCMGetServerTypeOption option,
                                 string username,
                                 string password,
                                 out eServerType serverType)
        {
            // Stays UnKnow unless a probe result is accepted below.
            serverType = eServerType.UnKnow;

            // With no network the call fails at once, before any probe runs.
            if (NetworkUtility.IsNetworkAvailable() == false)
            {
                EventDelegate.NotifyEventHander(option.FailDelegate, this.client, new SCMFailEventArgs(ErrorCode.NO_NETWORK_AVAILABLE, "No internet connection."));
                return false;
            }

            // 修饰 Url
            option.URL = UrlUtility.CorrectUri(option.URL);

            // The order of this list does not fix the order in which results are read, because
            // PLINQ without AsOrdered may yield them in any order.
            List<LoginCallBack> loginCallbacks = new List<LoginCallBack>()
            {
                LoginSvn,
                LoginGerrit,
                LoginBitBucket,
                LoginGit,
            };

            // The four probes are scheduled in parallel but share the option object, so each
            // runs under probeLock; only a probe that recognizes the server writes option.URL,
            // option.Username, option.Password and option.TryToLogin, and no two probes read or
            // write them at once. The loop below chooses serverType only from the returned repos.
            object probeLock = new object();
            // The query is lazy: the probes start only when the foreach starts reading, and a
            // probe that returns false is dropped by the Where.
            var loginResults = loginCallbacks
                              .AsParallel()
                              .Select(c =>
                                      {
                                          IRepo repo = null;
                                          lock (probeLock)
                                          {
                                              if (c(option, username, password, out repo) == false)
                                              { return null; }
                                          }

                                          return repo;
                                      })
                              .Where(r => r != null);
            // Gerrit or BitBucket wins at once and ends the loop, SVN is kept only if nothing has
            // been chosen yet, and GIT replaces anything except SVN. Example: results read as GIT
            // then SVN end as GIT, while SVN then GIT end as SVN.
            foreach (IRepo repo in loginResults)
            {
                switch (repo.ServerType)
                {
                    case eServerType.SVN:
                        if (serverType == eServerType.UnKnow) // 这里解决有些服务器开启多种功能, 导致识别冲突
                        {
                            serverType = repo.ServerType;
                            this.environment.RemoteRepo = repo;
                        }
                        break;

                    case eServerType.GIT:
                        if (serverType != eServerType.SVN)
                        {
                            serverType = repo.ServerType;
                            this.environment.RemoteRepo = repo;
                        }
                        break;

                    case eServerType.Gerrit:
                    case eServerType.BitBucket:
                        serverType = repo.ServerType;
                        this.environment.RemoteRepo = repo;
                        return true;
                }
            }

            // True when an SVN or GIT result was kept; RemoteRepo then holds that repository.
            return serverType != eServerType.UnKnow;
        }

        /// <summary>
        /// 登入被识别的服务器
        /// </summary>
        /// <param name="option">服务器询问选项</param>
        /// <param name="serverType">服务器种类</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户名称</param>
        /// <returns><c>true</c> 登入成功, 否则登入失败</returns>
        private bool LoginRecognizedServer(ISCMGetServerTypeOption option,
                                           eServerType serverType,
                                           string username,
                                           string password)
        {
            // Runs the single probe for the known type; GitLab and GitHub use the Git probe.
            IRepo repo = null;
            bool result = false;
            switch (serverType)
            {
                case eServerType.SVN:
                    result = LoginSvn(option, username, password, out repo);
                    break;

                case eServerType.GIT:
                case eServerType.GitLab:
                case eServerType.GitHub:
                    result = LoginGit(option, username, password, out repo);
                    break;

                case eServerType.BitBucket:
                    result = LoginBitBucket(option, username, password, out repo);
                    break;

                case eServerType.Gerrit:
                    result = LoginGerrit(option, username, password, out repo);
                    break;

                default:
                    // An unhandled type clears TryToLogin, which Login reads as a definite
                    // failure.
                    option.TryToLogin = false;
                    break;
            }

            // Success needs a recognizing probe and TryToLogin false, which CreateRepo leaves
            // after a real login. A probe that reached the server without valid credentials calls
            // UnrealizedLogin, which sets TryToLogin back to true, so it counts as a failure here
            // and leaves RemoteRepo unchanged.
            if (result && option.TryToLogin == false)
            {
                this.environment.RemoteRepo = repo;
                return true;
            }
            else
            { return false; }
        }

        /// <summary>
        /// 登入至 Svn 服务器
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户密码</param>
        /// <param name="repo">[out]仓库</param>
        /// <returns>T/F, 登入成功或登入失败</returns>
        private bool LoginSvn(ISCMGetServerTypeOption option,
                              string username,
                              string password,
                              out IRepo repo)
        {
            // Each probe uses a fresh Svn client, which is disposed when the probe ends.
            using (ExtendSvnClient client = new ExtendSvnClient())
            {
                // Allows basic and digest HTTP authentication and compression, and clears cached
                // credentials so that only the given pair is used.
                client.Configuration.SetOption("servers", "global", "http-auth-types", "basic;digest");
                client.Configuration.SetOption("servers", "global", "http-compression", "yes");
                client.Authentication.ClearAuthenticationCache();
                // Credentials are set only when both username and password are non-empty;
                // otherwise the probe runs anonymously.
                if (String.IsNullOrEmpty(username) == false && String.IsNullOrEmpty(password) == false)
                { client.Authentication.DefaultCredentials = new NetworkCredential(username, password); }

                // The first check is the HideChildEntry permission on the URL itself. If it is
                // granted, the login is real and the repository keeps the given credentials.
                if (client.TryToGetEntryPermissions(new Uri(option.URL), eEntryPermission.HideChildEntry) && client.HasEntryPermissions(eEntryPermission.HideChildEntry))
                {
                    CreateRepo(option, eRepositoryType.Svn, eServerType.SVN, option.URL, username, password, out repo);
                    return true;
                }

                // On refusal, the likely error decides the outcome; a null error maps to Unkown
                // and goes to the default branch.
                switch (client.GetPossiblePermissionError(eEntryPermission.HideChildEntry) ?? ePossiblePermissionError.Unkown)
                {
                    // These errors are taken as an Svn server that answered without granting
                    // access. The repository carries no credentials, and TryToLogin goes back to
                    // true so that Login treats it as not yet logged in.
                    case ePossiblePermissionError.NoPermisson:
                    case ePossiblePermissionError.UnknowHost | ePossiblePermissionError.NoPermisson:
                    case ePossiblePermissionError.Timeout:
                    case ePossiblePermissionError.AuthenticationFailed:
                        {
                            CreateRepo(option, eRepositoryType.Svn, eServerType.SVN, option.URL, null, null, out repo);
                            UnrealizedLogin(option);
                            return true;
                        }

                    // An unreachable URL is not recognized as Svn.
                    case ePossiblePermissionError.Unreachable:
                        {
                            FailToCreateRepo(option, out repo);
                            return false;
                        }

                    default:
                        {
                            // Anonymous attempts stop here; only a probe with credentials tries
                            // the narrower permissions below.
                            if (client.Authentication.DefaultCredentials == null)
                            {
                                FailToCreateRepo(option, out repo);
                                return false;
                            }

                            // The permissions are tried in this order, stopping at the first one
                            // granted; the HasValue check never fails for these five non-null
                            // items.
                            List<eEntryPermission?> queryPermissions = new List<eEntryPermission?>()
                            {
                                eEntryPermission.ReadOnly,
                                eEntryPermission.ReadWrite,
                                eEntryPermission.ViewEntry,
                                eEntryPermission.Diff,
                                eEntryPermission.Lock,
                            };

                            eEntryPermission? entryPermission = queryPermissions.FirstOrDefault(p =>
                            {
                                if (p.HasValue == false)
                                { return false; }

                                return client.TryToGetEntryPermissions(new Uri(option.URL), p.Value) && client.HasEntryPermissions(p.Value);
                            });
                            if (entryPermission.HasValue)
                            {
                                // The URL is replaced by the Svn identity URI found for the
                                // granted permission, and a clone option is told to list available
                                // checkout targets.
                                option.URL = client.GetSvnIdentity(entryPermission.Value).Uri.AbsoluteUri;
                                ISCMCloneOption cloneOption = option as ISCMCloneOption;
                                if (cloneOption != null)
                                { cloneOption.ListAvailableCheckoutTargets = true; }

                                CreateRepo(option, eRepositoryType.Svn, eServerType.SVN, option.URL, username, password, out repo);
                                return true;
                            }
                        }
                        // A probe with credentials that gets none of these permissions falls
                        // through to failure.
                        break;
                }
            }

            FailToCreateRepo(option, out repo);
            return false;
        }

        /// <summary>
        /// 登入至 Git 服务器
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户密码</param>
        /// <param name="repo">[out]仓库</param>
        /// <returns>T/F, 登入成功或登入失败</returns>
        private bool LoginGit(ISCMGetServerTypeOption option,
                              string username,
                              string password,
                              out IRepo repo)
        {
            try
            {
                // A bare clone is used only to test access, and the handlers below cancel it
                // early.
                CloneHandler handler = new CloneHandler()
                {
                    IsBare = true,
                    Url = option.URL,
                    UserName = username,
                    Password = password,
                };

                // Once the clone has started, a non-empty PathSpec cancels it, and any transfer or
                // progress callback also cancels it.
                handler.OnClone += (s, e) =>
                                   {
                                       if (e.Started == false)
                                       { return; }
                                       else if (String.IsNullOrEmpty(e.PathSpec) == false)
                                       { e.Cancel = true; }
                                   };

                handler.OnTransferProgress += (s, e) => { e.Cancel = true; };
                handler.OnProgress += (s, e) => { e.Cancel = true; };

                string directory = String.Empty;
                // Picks a directory under the local app-data temp path with an 8-character random
                // name, trying up to 20 names for one that does not exist; if all 20 exist, the
                // last name is used anyway.
                for (int index = 0; index < 20; ++index)
                {
                    directory = FileBrowserUtility.PathCombine(FileBrowserUtility.GetAppDataLocalTempPath(), RandomUtility.GetRandomString(8));
                    if (Directory.Exists(directory) == false)
                    { break; }
                }
                // A clone that finishes without being cancelled also counts as success, with the
                // credentials kept.
                LibGit2.Clone(directory, handler);

                CreateRepo(option, eRepositoryType.Git, eServerType.GIT, option.URL, username, password, out repo);
                return true;
            }
            catch (Exception ex)
            {
                // A GitCancelCloneException comes from the handlers' cancel and is taken as the
                // server answering as Git; any other exception is a failure.
                if (ex is GitCancelCloneException)
                {
                    CreateRepo(option, eRepositoryType.Git, eServerType.GIT, option.URL, username, password, out repo);
                    return true;
                }
            }

            FailToCreateRepo(option, out repo);
            return false;
        }

        /// <summary>
        /// 登入至 BitBucket 服务器
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户密码</param>
        /// <param name="repo">[out]仓库</param>
        /// <returns>T/F, 登入成功或登入失败</returns>
        private bool LoginBitBucket(ISCMGetServerTypeOption option,
                                    string username,
                                    string password,
                                    out IRepo repo)
        {
            using (BitBucketApi api = new BitBucketApi())
            {
                // The probe is anonymous unless both username and password are non-empty.
                api.Credential = null;
                if (String.IsNullOrEmpty(username) == false && String.IsNullOrEmpty(password) == false)
                { api.Credential = new NetworkCredential(username, password); }

                try
                {
                    // A URL that is not a BitBucket URI fails without a repository request.
                    if (api.IsBitBucketUri(option.URL) == false)
                    {
                        FailToCreateRepo(option, out repo);
                        return false;
                    }

                    // Reads the repository with a Timeout of 2000. On success the credentials are
                    // kept and bitBucketOption.Uri is recorded instead of option.URL.
                    BitBucketOption bitBucketOption = new BitBucketOption(option.URL) { Timeout = 2000 };
                    PaginatedRepository repository;
                    if (api.Repositories.Get.GetRepository(bitBucketOption, out repository))
                    {
                        CreateRepo(option, eRepositoryType.Git, eServerType.BitBucket, bitBucketOption.Uri.AbsoluteUri, username, password, out repo);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // A forbidden or unauthorized answer means a BitBucket server that refused the
                    // credentials, so the server is recognized without a login. Other exceptions,
                    // or a false result, fall through to failure.
                    if (ex is BitBucketForbiddenException || ex is BitBucketUnauthorizedAccessException)
                    {
                        CreateRepo(option, eRepositoryType.Git, eServerType.BitBucket, option.URL, null, null, out repo);
                        UnrealizedLogin(option);
                        return true;
                    }
                }
            }

            FailToCreateRepo(option, out repo);
            return false;
        }

        /// <summary>
        /// 登入至 Gerrit 服务器
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="username">账户名称</param>
        /// <param name="password">账户密码</param>
        /// <param name="repo">[out]仓库</param>
        /// <returns>T/F, 登入成功或登入失败</returns>
        private bool LoginGerrit(ISCMGetServerTypeOption option,
                                 string username,
                                 string password,
                                 out IRepo repo)
        {
            using (GerritApis api = new GerritApis())
            {
                // Non-Gerrit URLs fail here; once past this check, the probe always returns true.
                if (api.IsGerritRepository(option.URL) == false)
                {
                    FailToCreateRepo(option, out repo);
                    return false;
                }

                // Credentials are set only when both username and password are non-empty.
                api.Credential = null;
                if (String.IsNullOrEmpty(username) == false && String.IsNullOrEmpty(password) == false)
                { api.Credential = new NetworkCredential(username, password); }

                try
                {
                    const int timeout = 2000;
                    // The first try reads the caller's own account through the authenticated HTTP
                    // URI with a Timeout of 2000; on success that URI is recorded with the
                    // credentials.
                    AccountsOption accountsOption = new AccountsOption(api.GetHttpUri(option.URL)) { Timeout = timeout };
                    AccountInfo accountInfo;
                    if (api.Accounts.Get.GetSelfAccount(accountsOption, out accountInfo))
                    {
                        CreateRepo(option, eRepositoryType.Git, eServerType.Gerrit, accountsOption.Uri.AbsoluteUri, username, password, out repo);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Not-found, forbidden and unauthorized answers stop here as a recognized
                    // Gerrit server without a login; other exceptions, and a false result, go on
                    // to the anonymous try.
                    if (ex is UriNotFoundException || ex is UriForbiddenException || ex is UriUnauthorizedAccessException)
                    {
                        CreateRepo(option, eRepositoryType.Git, eServerType.Gerrit, api.GetHttpUri(option.URL).AbsoluteUri, null, null, out repo);
                        UnrealizedLogin(option);
                        // 因为服务器没存储过认证信息, 所以无法获得账户信息, 采用 accept-all 认证
                        return true;
                    }
                }

                try
                {
                    const int timeout = 2000;
                    // The second try goes through the anonymous HTTP URI; on success the
                    // credentials are still kept with that URI.
                    AccountsOption accountsOption = new AccountsOption(api.GetAnonymousHttpUri(option.URL)) { Timeout = timeout };
                    AccountInfo accountInfo;
                    if (api.Accounts.Get.GetSelfAccount(accountsOption, out accountInfo))
                    {
                        CreateRepo(option, eRepositoryType.Git, eServerType.Gerrit, accountsOption.Uri.AbsoluteUri, username, password, out repo);
                        return true;
                    }
                }
                catch
                {
                    // 因为服务器没存储过认证信息, 所以无法获得账户信息
                    // 此处只能采用 accept-all 认证
                }

                // When both tries fail, the server is still recognized as Gerrit at the
                // authenticated HTTP URI, with no credentials and TryToLogin back to true.
                CreateRepo(option, eRepositoryType.Git, eServerType.Gerrit, api.GetHttpUri(option.URL).AbsoluteUri, null, null, out repo);
                UnrealizedLogin(option);
            }

            return true;
        }

        /// <summary>
        /// 创建仓库
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="repoType">仓库种类</param>
        /// <param name="serverType">仓库隶属服务器种类</param>
        /// <param name="url">统一资源定位符</param>
        /// <param name="repo">[out]仓库</param>
        private void CreateRepo(ISCMGetServerTypeOption option,
                                 eRepositoryType repoType,
                                 eServerType serverType,       
                                 string url,
                                 string username,
                                 string password,
                                 out IRepo repo)
        {
            // Marks a real login: TryToLogin is turned off and the option holds the pair that was
            // used. In the cases without access that pair is null, and UnrealizedLogin follows and
            // overwrites these values.
            option.TryToLogin = false;

            option.Username = username;
            option.Password = password;
            repo = new Repo(url, repoType, username, password) { ServerType = serverType };
        }

        /// <summary>
        /// 创建仓库失败
        /// </summary>
        /// <param name="option">登入选项</param>
        /// <param name="repo">[out]仓库</param>
        private void FailToCreateRepo(ISCMGetServerTypeOption option,
                                      out IRepo repo)
        {
            // Leaves the option untouched, so a failing probe changes neither TryToLogin nor the
            // credentials.
            repo = null;
        }

        /// <summary>
        /// 非真实登入
        /// </summary>
        /// <param name="option">登入选项</param>
        private void UnrealizedLogin(ISCMGetServerTypeOption option)
        {
            // Reverses what CreateRepo set: TryToLogin true tells LoginRecognizedServer and Login
            // that no real login happened, and the option's credentials are cleared.
            option.TryToLogin = true;
            option.Username = null;
            option.Password = null;
        }

        private bool IsUsedCredentials(IEnumerable<Tuple<string, string>> credentials,
                                       string username,
                                       string password)
        {
            // Matches the exact pair with a case-sensitive invariant-culture comparison; a null
            // username or password matches only null.
            return credentials.Any(t => String.Equals(t.Item1, username, StringComparison.InvariantCulture) && String.Equals(t.Item2, password, StringComparison.InvariantCulture));
        }
        #endregion
    }
}
