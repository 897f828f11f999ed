/*
 * Fetches Git remotes, builds or reuses the on-disk cache that records a repository's remotes, and
 * exports a chosen revision's files to an output folder. FetchRemotes picks and orders the
 * remotes, logs in and notifies per remote, then hands each one to FetchSingleRemote, which turns
 * Gerrit URLs into HTTP ones before fetching. The two ProduceValidCache overloads produce a
 * FeatureCache plus the bare repository path; the multi-repo one merges feature, project and tag
 * data from the previous cache through SyncRemoteFromOldCache and SyncCacheFromOldCache.
 * SyncRemotesByCacheFile then replaces a repository's remotes with the cached list. Before
 * ExportRepoToWorkspace runs, CheckExportIdentityType rewrites the caller's identity into a
 * canonical name and flag combination.
 */
namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    using IXVOTIA.Common.Utility;
    using IXVOTIA.Environment;
    using IXVOTIA.Environment.Extension;
    using IXVOTIA.Environment.Extension.Struct;
    using IXVOTIA.Gerrit.API;
    using IXVOTIA.Git2Sharp.Interface;
    using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
    using IXVOTIA.SCM.Client.APIs.EventArgs;
    using IXVOTIA.SCM.Client.CanceledException;
    using IXVOTIA.SCM.Enum;
    using IXVOTIA.SCM.Interface;
    using IXVOTIA.SCM.Interface.Option;
    using IXVOTIA.SCM.Interface.Repo;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    internal partial class Git : SCMApi, IVersionControl
    {
        #region Fetch, cache and export helpers
        private bool FetchRemotes(IGit2Accessor git2Accessor, ISCMFetchOption option)
        {
            // Hard failures are thrown as specific exceptions, while a failed login or a cancelled
            // notification makes the method return false.
            if (!git2Accessor.Remote.List(out var gitRemotes))
                throw new GitGetRemotesFailException();

            // With no remote name given, the full list is used as it is, so the sort below
            // reorders that list. A name that matches nothing leaves an empty list and the method
            // returns true without fetching.
            var targetRemotes = string.IsNullOrWhiteSpace(option.GitFetchOption.RemoteName) ? gitRemotes : gitRemotes.Where(r => r.Name == option.GitFetchOption.RemoteName).ToList();
            // OriginFirst defaults to true when unset. For example, remotes "upstream", "origin"
            // and "backup" come out as origin, backup, upstream.
            if (option.GitFetchOption.OriginFirst.GetValueOrDefault(true))
            {
                targetRemotes.Sort((x, y) =>
                {
                    if (x.Name == "origin")
                        return -1;
                    if (y.Name == "origin")
                        return 1;

                    return x.Name.CompareTo(y.Name);
                });
            }
            foreach (var gitRemote in targetRemotes)
            {
                // A remote with no fetch URL is reported with code 201 and skipped, and the loop
                // goes on to the next one.
                if (gitRemote.FetchUrl.IsNullOrEmpty())
                {
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client,
                        new SCMFailEventArgs(201, $"GIT remote ('{gitRemote.Name}') doesn't have fetch URL."), null);
                    continue;
                }

                // The shared option is changed for each remote, so login sees that remote's URL,
                // and after the loop the option holds the URL of the last remote handled.
                option.URL = gitRemote.FetchUrl;
                // A failed login stops the whole run, so remotes after this one are not fetched.
                if (!Center.Login(option))
                    return false;

                // A false result from the begin-fetch notification, such as a user cancel, ends
                // the method before this remote is fetched.
                if (!this.NotifyEventHander(eSCMAction.FetchRemote, option.BeginFetchDelegate, option.UserCanceledDelegate, new SCMRepoEventArgs { Repo = Center.Environment.RemoteRepo }))
                    return false;

                var gitFetchOption = new FetchHandler
                {
                    Alias = gitRemote.Name,
                    UserName = option.Username,
                    Password = option.Password,
                };
                // Both progress callbacks set e.Cancel to the inverse of the notification result,
                // so a cancelled progress notification asks the running fetch to stop.
                gitFetchOption.OnProgress += (s, e) =>
                {
                    e.Cancel = !this.NotifyEventHander(eSCMAction.FetchRemote, option.GitFetchOption.ProgressDelegate, option.UserCanceledDelegate,
                        new SCMGitCheckoutProgressEventArgs
                        {
                            Progress = e.ProgressOutput,
                        });
                };
                gitFetchOption.OnTransferProgress += (s, e) =>
                {
                    e.Cancel = !this.NotifyEventHander(eSCMAction.FetchRemote, option.GitFetchOption.TransferProgressDelegate, option.UserCanceledDelegate,
                        new SCMGitCheckoutTransferProgressEventArgs
                        {
                            TotalObjects = e.Progress.TotalObjects,
                            IndexedObjects = e.Progress.IndexedObjects,
                            ReceivedObjects = e.Progress.ReceivedObjects,
                            ReceivedBytes = e.Progress.ReceivedBytes,
                        });
                };
                // The return value is not checked because FetchSingleRemote throws when the fetch
                // fails.
                FetchSingleRemote(git2Accessor, gitFetchOption);

                // A null FetchTags means tags are left alone, and false also skips the tag sync.
                if (option.GitFetchOption.FetchTags.HasValue)
                {
                    // Tags are synced only from the first remote in the ordered list, which is
                    // origin when it exists and OriginFirst applies. KeepLocalTagsOnSync is false
                    // for that sync.
                    if (option.GitFetchOption.FetchTags.Value && gitRemote.Name == targetRemotes.First().Name)
                    {
                        var handler = new TagFetchHandler
                        {
                            Alias = gitRemote.Name,
                            UserName = option.Username,
                            Password = option.Password,
                            KeepLocalTagsOnSync = false,
                        };
                        if (!git2Accessor.Tag.SyncFromRepository(handler))
                            throw new GitFetchTagsFailException();
                    }
                }

                // The end notification fires once per remote that was fetched, not once for the
                // whole run.
                EventDelegate.NotifyEventHander(option.EndFetchDelegate, Client, System.EventArgs.Empty, null);
            }
            return true;
        }

        /// <summary>
        /// Rewrites any Gerrit remote URL to its HTTP form for the given user, then fetches. It
        /// returns true or throws, never false.
        /// </summary>
        private bool FetchSingleRemote(IGit2Accessor git2Accessor, FetchHandler handler)
        {
            // With no alias, every configured remote whose fetch URL Gerrit recognises is
            // rewritten, and no file-URL check is made.
            if (handler.Alias.IsNullOrEmpty())
            {
                git2Accessor.Remote.List(out var list);
                foreach (var remote in list)
                {
                    using (var gerrit = new GerritApis())
                    {
                        if (gerrit.IsGerritRepository(remote.FetchUrl))
                            git2Accessor.Remote.SetUrl(remote.Name, gerrit.GetHttpUri(remote.FetchUrl, handler.UserName).AbsoluteUri);
                    }
                }
            }
            else
            {
                var url = git2Accessor.Remote.GetUrl(handler.Alias);
                // With an alias, only an absolute, non-file URL is offered to the Gerrit check, so
                // local paths and relative URLs are left as they are.
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile)
                {
                    using (var gerrit = new GerritApis())
                    {
                        if (gerrit.IsGerritRepository(url))
                            git2Accessor.Remote.SetUrl(handler.Alias, gerrit.GetHttpUri(url, handler.UserName).AbsoluteUri);
                    }
                }
            }

            if (!git2Accessor.Remote.Fetch(handler))
                throw new GitFetchFailException();

            return true;
        }

        /// <summary>
        /// Builds a cache for a set of feature repositories and saves it under the name of the
        /// first entry. First() throws if the dictionary is empty.
        /// </summary>
        private bool ProduceValidCache(IReadOnlyDictionary<IRepoBase, FeatureListCache.FeatureRepository> featureRepos,
            out string destBareRoot, out FeatureCache cache)
        {
            var name = featureRepos.First().Value.Name;

            // Only the old cache is used from this lookup, and its bool result is ignored. The
            // destBareRoot it returns is replaced further down.
            IXVOTIAEnvironment.SCM.GetFeatureCache(featureRepos.Values.Select(v => v.URL), out destBareRoot, out var dirName, out var oldCache);

            var remotes = new List<FeatureCache.Remote>();
            // The first writable repository gets the default remote name, or the first repository
            // when none is writable. Every other repository gets a name generated from the names
            // already in the list.
            var writableRepo = featureRepos.FirstOrDefault(p => p.Value.Writable).Key ?? featureRepos.First().Key;
            foreach (var kv in featureRepos)
            {
                var repo = kv.Key;
                var remoteName = repo == writableRepo ? IXVOTIAEnvironment.Git.DefaultRemoteName
                    : IXVOTIAEnvironment.Git.GetAutoRemoteName(remotes.Select(r => r.Name), string.Empty);

                var remote = CreateFeatureCacheRemote(remoteName, repo.URL, (int)repo.ServerType,
                    (int)eRepositoryType.Git, kv.Value.Name, kv.Value.IsProject.GetValueOrDefault(false));
                // Merges feature, project and tag lists from the old cache entry that has the same
                // URL before the remote is stored.
                this.SyncRemoteFromOldCache(remote, kv.Value, oldCache);
                remotes.Add(remote);
            }

            cache = new FeatureCache
            {
                Remotes = remotes.ToArray(),
            };
            this.SyncCacheFromOldCache(cache, oldCache);
            IXVOTIAEnvironment.PFCM.SaveFeatureCache(name, cache);

            // The bare repository always sits under the features cache folder named after the
            // first feature, whatever the lookup above returned.
            destBareRoot = IXVOTIAEnvironment.PFCM.GetFeaturesCacheFolderPath(name)
                .PathCombine(IXVOTIAEnvironment.Git.LocalBareRepoDirName);
            return true;
        }

        /// <summary>
        /// Single-repository overload. It reuses a feature cache only when its bare repository is
        /// ready, otherwise a stored repository cache, and otherwise it builds a new one. It always
        /// returns true.
        /// </summary>
        private bool ProduceValidCache(ISCMCloneOption option, IRepoBase repo, out string destBareRoot, out FeatureCache cache)
        {
            string folderName;
            // If a feature cache exists but its repository is not ready, the repository cache is
            // not consulted and the code falls through to a rebuild.
            if (IXVOTIAEnvironment.SCM.GetFeatureCache(new[] { repo.URL }, out destBareRoot, out folderName, out cache))
            {
                if (this.IsRepositoryReady(destBareRoot))
                    return true;
            }
            else if (IXVOTIAEnvironment.SCM.GetRepositoryCache(repo.URL, ref destBareRoot, ref folderName, ref cache))
                return true;

            // The rebuild deletes the repository's temp folder, so any partial bare repository
            // left there is removed before the new cache points into it.
            folderName = IXVOTIAEnvironment.SCM.GetRepositoryTempFolderPath(repo.URL);
            destBareRoot = folderName.PathCombine(IXVOTIAEnvironment.Git.LocalBareRepoDirName);
            FileBrowserUtility.DeleteDirectory(folderName, true);

            // A fresh cache holds one remote, under the default remote name, for the given URL,
            // with no feature name.
            cache = new FeatureCache
            {
                Remotes = new[]
                {
                    CreateFeatureCacheRemote(IXVOTIAEnvironment.Git.DefaultRemoteName, repo.URL, (int)repo.ServerType, (int)eRepositoryType.Git, null, false),
                }
            };
            IXVOTIAEnvironment.SCM.SaveRepositoryCache(repo.URL, cache);
            return true;
        }

        /// <summary>
        /// Makes the repository's remotes exactly the cached list by removing every existing remote
        /// and then adding each cached one.
        /// </summary>
        private bool SyncRemotesByCacheFile(IGit2Accessor git2Accessor, FeatureCache cache)
        {
            if (cache is null)
                throw new ArgumentNullException(nameof(cache));

            // Returns false without touching the remotes when the repository is not ready.
            if (!this.IsRepositoryReady(git2Accessor.GitDirectory))
                return false;

            if (!git2Accessor.Remote.List(out var gitRemotes))
                throw new GitGetRemotesFailException();

            // All removals happen before any additions, so a failure part way through throws and
            // leaves the repository with only some of its remotes.
            gitRemotes.ForEach(r =>
            {
                if (!git2Accessor.Remote.Remove(r.Name))
                    throw new GitDeleteRemoteFailException();
            });

            cache.Remotes.ToList().ForEach(r =>
            {
                if (!git2Accessor.Remote.Add(r.Name, r.URL, true))
                    throw new GitAddRemoteFailException();
            });
            return true;
        }

        /// <summary>
        /// Copies the old remote's feature and project lists onto the new remote, matched by URL
        /// equality, and adds the current feature name when it is missing.
        /// </summary>
        private bool SyncRemoteFromOldCache(FeatureCache.Remote newRemote, FeatureListCache.FeatureRepository featureRepo, FeatureCache oldFeatureCache)
        {
            if (oldFeatureCache is null)
                return true;

            var oldRemote = oldFeatureCache.Remotes.FirstOrDefault(r => UrlUtility.IsSameUri(r.URL, newRemote.URL));
            if (oldRemote is null)
                return true;

            List<string> newFeatures = new List<string>();
            // Old names are kept only when the old remote reports them as satisfied. Otherwise the
            // list starts empty.
            if (oldRemote.IsFeaturesSatisfy)
                newFeatures.AddRange(oldRemote.FeatureNames);
            // The name check ignores case, and the list is sorted only when a name is added. For
            // example, old "alpha" and "gamma" plus "Beta" gives alpha, Beta, gamma. "ALPHA" would
            // not be added, and the old order is kept.
            if (!newFeatures.Any(f => string.Compare(f, featureRepo.Name, true) == 0))
            {
                newFeatures.Add(featureRepo.Name);
                newFeatures.Sort();
            }
            if (newFeatures.Count > 0)
                newRemote.FeatureNames = newFeatures.ToArray();

            List<string> newProjects = new List<string>();
            if (oldRemote.IsProjectsSatisfy)
                newProjects.AddRange(oldRemote.ProjectFeatures);
            // The feature is added to the project list only when the repository is marked as a
            // project.
            if (featureRepo.IsProject.GetValueOrDefault(false) && !newProjects.Any(f => string.Compare(f, featureRepo.Name, true) == 0))
            {
                newProjects.Add(featureRepo.Name);
                newProjects.Sort();
            }
            if (newProjects.Count > 0)
                newRemote.ProjectFeatures = newProjects.ToArray();

            return true;
        }

        /// <summary>
        /// Carries forward only the old tags whose CatalogVersion is empty, and only when the old
        /// cache reports its tags as satisfied.
        /// </summary>
        private bool SyncCacheFromOldCache(FeatureCache newFeatureCache, FeatureCache oldFeatureCache)
        {
            if (oldFeatureCache is null || !oldFeatureCache.IsGitTagsSatisfy)
                return true;

            List<IXVOTIA.Environment.Extension.Struct.FeatureCache.GitTag> gitTags = new List<FeatureCache.GitTag>(oldFeatureCache.GitTags.Where(t => string.IsNullOrEmpty(t.CatalogVersion)));
            // With no such tags, the new cache's tag list is left as it was constructed.
            if (gitTags.Count > 0)
                newFeatureCache.GitTags = gitTags.ToArray();

            return true;
        }

        /// <summary>
        /// Sets upstream tracking for an attached HEAD that has none. Only branches of the default
        /// remote are considered.
        /// </summary>
        private void ReTrackingHeadToRemoteMasterOrFirst(IGit2Accessor git2Accessor)
        {
            if (!git2Accessor.Reference.Head.IsTracking
                && !git2Accessor.Reference.Head.IsDetached)
            {
                if (!git2Accessor.Branch.List(out var list))
                    throw new GitGetBranchesFailException();

                var remoteBranches = list.Where(b => !b.IsLocal && b.RemoteName == IXVOTIAEnvironment.Git.DefaultRemoteName);
                if (remoteBranches.Count() == 0)
                    return;

                // For a HEAD on branch "dev", the code first looks for "<default remote>/dev" and
                // then for "<default remote>/<master branch>". If neither exists, no tracking is
                // set.
                var remoteHeadBranch = remoteBranches.FirstOrDefault(b => b.Name == IXVOTIAEnvironment.Git.DefaultRemoteName + "/" + git2Accessor.Reference.Head.BranchName);
                if (remoteHeadBranch is null)
                    remoteHeadBranch = remoteBranches.FirstOrDefault(b => b.Name == IXVOTIAEnvironment.Git.DefaultRemoteName + "/" + IXVOTIAEnvironment.Git.MasterBranchName);
                if (remoteHeadBranch != null && !git2Accessor.Branch.SetTrackingBranch(git2Accessor.Reference.Head.BranchName, remoteHeadBranch.CanonicalName))
                    throw new GitSetTrackingBranchFailException();
            }
        }

        /// <summary>
        /// Changes the identity in place to a canonical name and flag combination that the export
        /// reads. It returns false when the branch, revision or tag cannot be resolved.
        /// </summary>
        private bool CheckExportIdentityType(IGit2Accessor git2Accessor, ISCMIdentity identity)
        {
            switch (identity.Type)
            {
                // An unknown type is handed to CheckIdentityType, and no normalisation is done
                // here.
                case eSCMIdentityType.UnKnow:
                    if (!CheckIdentityType(git2Accessor, identity))
                        return false;
                    break;
                case eSCMIdentityType.Branch:
                // Branch identities become their canonical reference name.
                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head:
                    if (TryToGetGitBranch(git2Accessor, identity, out var gitBranch))
                    {
                        identity.Identity = gitBranch.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.Head;
                        break;
                    }
                    return false;
                case eSCMIdentityType.Revision:
                case eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None:
                    // Revision identities become the full commit hash.
                    if (TryToGetGitLog(git2Accessor, identity, out var gitLog))
                    {
                        identity.Identity = gitLog.HashCode;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                        break;
                    }
                    return false;
                case eSCMIdentityType.Tag:
                case eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None:
                    // Tag identities become their canonical tag reference name.
                    if (TryToGetGitTag(git2Accessor, identity, out var gitTag))
                    {
                        identity.Identity = gitTag.CanonicalName;
                        identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Head | eSCMIdentityType.Zero | eSCMIdentityType.None;
                        break;
                    }
                    return false;
                default:
                    // Any other type is replaced by the current HEAD revision, so the caller's
                    // original identity value is lost.
                    identity.Identity = git2Accessor.Reference.Head.Revision;
                    identity.Type = eSCMIdentityType.GIT | eSCMIdentityType.Zero | eSCMIdentityType.None;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Exports the files of option.Identity, which should already be normalised by
        /// CheckExportIdentityType. It returns true only when at least one file was exported and,
        /// in zip mode, the zip step succeeded.
        /// </summary>
        private bool ExportRepoToWorkspace(IGit2Accessor git2Accessor, IRepo repo, ISCMExportOption option)
        {
            var workspace = git2Accessor.GitWorkspace;
            string outDir;
            // In zip mode the files go to a random 16-character folder under the local temp path,
            // and only the archive is written to the output folder.
            if (option.Zip.Zip.HasValue
                && option.Zip.Zip.Value)
            {
                outDir = FileBrowserUtility.GetAppDataLocalTempPath()
                    .PathCombine(RandomUtility.GetRandomString(16));
            }
            else
                outDir = option.OutputDir;

            if (!Directory.Exists(outDir))
                FileBrowserUtility.CreateDirectory(outDir, FileAttributes.Directory);
            // The output folder is created in zip mode as well, because the archive is written
            // there.
            if (!Directory.Exists(option.OutputDir))
                FileBrowserUtility.CreateDirectory(option.OutputDir, FileAttributes.Directory);

            List<string> exportedPaths = new List<string>();
            // A cancelled begin notification returns false after the folders have already been
            // created.
            if (!this.NotifyEventHander(eSCMAction.ExportRepo, option.CheckingOutEntryDelegate, option.UserCanceledDelegate,
                new SCMRepoCheckoutEntryEventArgs
                {
                    Repo = repo,
                    Revision = option.Identity,
                    Workspace = git2Accessor.GitWorkspace,
                    Entry = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, git2Accessor.GitWorkspace,
                        true, eTreeEntryTargetMode.NonExecutableFile),
                }))
            {
                return false;
            }

            var gitExportOption = new FileExportHandler
            {
                DestDir = outDir,
                Isforce = option.IsForce,
                GitIdentity = option.Identity.Identity,
            };
            // A failed export does not throw. It just leaves exportedPaths empty, so the method
            // returns false.
            if (git2Accessor.File.Export(gitExportOption, out var exportedFiles))
            {
                // The checked-out notification reports the whole output folder as one entry and
                // fires only when files were written.
                if (exportedFiles.Count > 0)
                {
                    exportedPaths.AddRange(exportedFiles);
                    EventDelegate.NotifyEventHander(option.CheckedOutEntryDelegate, Client,
                        new SCMRepoCheckoutEntryEventArgs
                        {
                            Repo = repo,
                            Revision = option.Identity,
                            Workspace = outDir,
                            Entry = FileSystemEntry.CreateNormalEntry(outDir, outDir,
                                true, eTreeEntryTargetMode.NonExecutableFile),
                        }, null);
                }
            }

            if (option.Zip.Zip.HasValue)
            {
                if (option.Zip.Zip.Value)
                {
                    if (exportedPaths.Count > 0)
                    {
                        // When zipping fails, the temp folder is removed before returning false.
                        if (!this.ZipExportedFilesToOutputDir(option, workspace, outDir, exportedPaths))
                        {
                            FileBrowserUtility.DeleteDirectory(outDir, true);
                            return false;
                        }
                    }
                    // The temp folder is always deleted in zip mode, even when nothing was
                    // exported or the zip was cancelled.
                    FileBrowserUtility.DeleteDirectory(outDir, true);
                }
            }

            return exportedPaths.Count > 0;
        }
        #endregion
    }
}
