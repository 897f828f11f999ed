/*
 * Builds diff patches, change lists and status lists for a Git working copy through an
 * IGit2Accessor and option objects. GetDiffBetweenWorkingDirAndRevision walks the status between
 * the working copy and a revision, with IsNeedToGetDiffContent filtering entries. For each kept
 * entry it stages working and revision contents in temporary a and b folders and appends
 * GenerateDiffContent's output to one in-memory patch. The change and status methods give a
 * handler a callback that adds each entry to the caller's collection and reports it to a listener;
 * a refusal cancels the walk and becomes a false return. IsNeedToPatch applies a path filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Random;
using IXVOTIA.Git2Sharp;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    /// <summary>
    /// Git
    /// </summary>
    internal partial class Git : SCMApi, IVersionControl
    {
        #region Diff, changes and status helpers

        #region Difference API
        /// <summary>
        /// 获得工作目录与HEAD上同一文件的差异
        /// </summary>
        /// <param name="option">配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="sr">流读取器（返回指针指向流的起始位）</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        private bool GetDiffBetweenWorkingDirAndRevision(ISCMDiffOption option, IGit2Accessor git2Accessor, out StreamReader sr)
        {
            // 获得工作空间中所有文件状态
            IGit2StatusCollection gitStatus;
            // Status is taken with the working directory plus index as target and EndIdentity as
            // the start identity. A false return from the accessor is raised as
            // GitGetDiffFailException rather than returned as false.
            if (!git2Accessor.Diff.GetDiffChangesBetweenWorkingCopyAndRevision(new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = eTargetMode.WorkdirPlusIndex,
                StartGitIdentity = option.EndIdentity.Identity,
            }, out gitStatus))
            {
                throw new CanceledException.GitGetDiffFailException();
            }

            // 存储生成的Patch
            MemoryStream patch = new MemoryStream();
            // 获得HEAD上已经产生的检出文件
            List<string> checkedoutPaths = new List<string>();

            // Order matters here because checkedoutPaths grows as entries are exported, and a
            // later entry already covered by an earlier export is skipped by
            // IsNeedToGetDiffContent.
            foreach (IGit2StatusInfo status in gitStatus.Infos)
            {
                // 获得文件系统实体
                IFileSystemEntry pEntry = FileSystemEntry.CreateFileSystemEntry(status, git2Accessor.GitWorkspace);

                // A null entry from CreateFileSystemEntry is skipped, as is any entry the content
                // filter rejects.
                if (pEntry != null &&
                    IsNeedToGetDiffContent(option.Content, git2Accessor, pEntry, checkedoutPaths))
                {
                    #region Need
                    // 过滤掉SymbolicLink和GitLink
                    switch (pEntry.EntryMode)
                    {
                        case eTreeEntryTargetMode.SymbolicLink:
                        case eTreeEntryTargetMode.GitLink:
                            // continue here leaves the switch and moves on to the next status
                            // entry, so symbolic links and submodule links get no temp folder and
                            // add nothing to the patch.
                            continue;
                    }

                    // 获得文件/文件夹差异
                    using (RandomTempFolder temp = new RandomTempFolder(""))
                    {
                        // 临时文件夹（存储commtish中版本内容）
                        FileBrowserUtility.CreateDirectory(temp.Folder, FileAttributes.Directory);
                        // 工作区临时文件夹
                        string folderA = FileBrowserUtility.PathCombine(temp.Folder, "a");
                        // commtish内容临时文件夹
                        string folderB = FileBrowserUtility.PathCombine(temp.Folder, "b");
                        FileBrowserUtility.CreateDirectory(folderA, FileAttributes.Directory);
                        FileBrowserUtility.CreateDirectory(folderB, FileAttributes.Directory);

                        // Both sides are laid out under the entry's relative path inside their own
                        // folder, so the a and b trees line up path for path when the diff is
                        // generated.
                        string pathA = pEntry.FullPath;
                        string tpathA = FileBrowserUtility.PathCombine(folderA, pEntry.RelPath);
                        // A directory copies its whole tree; a file is copied only if it still
                        // exists, so a file deleted from the working copy leaves side a without
                        // that path.
                        if (pEntry.IsDirectory && Directory.Exists(pathA))
                        {
                            FileBrowserUtility.CopyDirectory(pathA, tpathA, false);
                        }
                        else if (File.Exists(pathA))
                        {
                            FileBrowserUtility.CopyFile(pathA, tpathA, true);
                        }


                        // For a rename or copy, side b is keyed by the source path
                        // CopyFromRelPath, where the content lived in the revision; a rename from
                        // old/x.cs to new/x.cs therefore compares a/new/x.cs with b/old/x.cs.
                        string pathB = pEntry.IsRenamed || pEntry.IsCopied ? FileBrowserUtility.PathCombine(folderB, pEntry.CopyFromRelPath) : FileBrowserUtility.PathCombine(folderB, pEntry.RelPath);
                        // A TreeEntryNotFoundException from Export is swallowed, leaving folderB
                        // without the path (as for a file new since the revision), and the diff is
                        // still generated for the entry.
                        try
                        {
                            List<string> trees;
                            // Export writes the revision's content for the path spec into folderB
                            // and returns the written paths in trees; a false result is raised as
                            // an export failure. The returned paths, made relative to folderB, are
                            // remembered so those files are not diffed again as separate entries.
                            if (!git2Accessor.File.Export(new FileExportHandler()
                            {
                                DestDir = folderB,
                                PathSpec = (pEntry.IsRenamed || pEntry.IsCopied) ? pEntry.CopyFromRelPath : pEntry.RelPath,
                                GitIdentity = option.EndIdentity.Identity,
                            },
                            out trees))
                            {
                                throw new CanceledException.GitExportFileFailException();
                            }

                            // 添加检出的文件 
                            checkedoutPaths.AddRange(trees.Select(o => FileBrowserUtility.GetRelativePath(folderB, o)));
                        }
                        catch (Git2Sharp.Exceptions.TreeEntryNotFoundException)
                        {
                        }

                        // GenerateDiffContent appends this entry's diff to patch. A false result
                        // stops the walk early, and the patch built so far is still handed back,
                        // rewound, through sr.
                        if (!GenerateDiffContent(option, git2Accessor, pEntry, patch, temp.Folder, folderA, folderB, tpathA, pathB))
                        {
                            patch.Position = 0;
                            // UTF-8 is assumed unless a byte order mark in the patch says
                            // otherwise. Disposing sr also disposes the patch stream, so the
                            // caller owns both.
                            sr = new StreamReader(patch, new UTF8Encoding(false), true);
                            return false;
                        }
                    }
                    #endregion
                }
            }

            // Rewinding is required because writing left Position at the end; without it the
            // caller would read an empty stream.
            patch.Position = 0;
            sr = new StreamReader(patch, new UTF8Encoding(false), true);
            return true;
        }
        /// <summary>
        /// 是否需要获得补丁内容
        /// </summary>
        /// <param name="option">配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="entry">文件系统实体</param>
        /// <param name="checkedoutPaths">已检出的文件</param>
        /// <returns>需要获得补丁内容返回真；否则返回假</returns>
        private bool IsNeedToGetDiffContent(ISCMDiffContentOption option, IGit2Accessor git2Accessor, IFileSystemEntry entry, IEnumerable<string> checkedoutPaths)
        {
            // An entry already written out by an earlier entry's export is skipped so its diff is
            // not emitted twice; both sides of the comparison are relative paths.
            if (checkedoutPaths.Any(p => FileBrowserUtility.IsSamePath(p, entry.RelPath)))
            {
                return false;
            }

            // With no filter paths every entry is wanted.
            if (option.Paths == null || option.Paths.Count == 0)
            {
                return true;
            }
            // An entry is wanted if any filter path matches it; blank filters and filters that
            // resolve outside the workspace never match. Example: filter src and entry
            // workspace/src/a.cs are not the same file, but the entry lies inside src, so it
            // matches.
            return option.Paths.Any(
                p =>
                {
                    if (string.IsNullOrWhiteSpace(p))
                    {
                        return false;
                    }

                    // Relative filters are resolved against the Git workspace, so src and an
                    // absolute path to the same folder behave alike.
                    string path = FileBrowserUtility.GetFullPath(git2Accessor.GitWorkspace, p);
                    if (!FileBrowserUtility.IsUnderDirectory(git2Accessor.GitWorkspace, path))
                    {
                        return false;
                    }

                    // Exact-file checks apply only to file entries, and for renames and copies
                    // they are also tried against the source path.
                    if (!entry.IsDirectory)
                    {
                        if (FileBrowserUtility.IsSameFile(path, entry.FullPath))
                        {
                            return true;
                        }
                        if (entry.IsRenamed || entry.IsCopied)
                        {
                            if (FileBrowserUtility.IsSameFile(path, FileBrowserUtility.GetFullPath(git2Accessor.GitWorkspace, entry.CopyFromRelPath)))
                            {
                                return true;
                            }
                        }
                    }
                    // Directories and unmatched files fall through to containment: the entry
                    // matches if it lies inside the filter path. For renames and copies the source
                    // path is tried too, so filter old still picks up a file renamed out of old.
                    if (FileBrowserUtility.IsInside(path, entry.FullPath))
                    {
                        return true;
                    }
                    if (entry.IsRenamed || entry.IsCopied)
                    {
                        if (FileBrowserUtility.IsInside(path, FileBrowserUtility.GetFullPath(git2Accessor.GitWorkspace, entry.CopyFromRelPath)))
                        {
                            return true;
                        }
                    }
                    return false;
                });
        }
        /// <summary>
        /// 工作目录中的变更
        /// </summary>
        /// <param name="option">工作副本配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="changes">变更列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetDiffFailException">获取变更记录错误异常</exception>
        private bool GetWorkingCopyChanges(ISCMDiffOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> changes)
        {
            // 获得工作目录中发生的所有变更
            DiffHandler diff = new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = eTargetMode.WorkdirPlusIndex,
            };

            // Each change is added to changes before the listener is asked, so the collection
            // keeps every entry up to and including the one at which the listener refuses. A
            // refusal sets e.Cancel, which ends the walk with the cancellation exception that the
            // catch below turns into false.
            diff.OnGetChanges += (s, e) =>
            {
                var entry = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                if (entry != null)
                {
                    changes.Add(entry);
                    e.Cancel =
                        !NotifyEventHander(eSCMAction.ListDiffChanges,
                                           option.ListChangesDelegate,
                                           option.UserCanceledDelegate,
                                           new SCMFileSystenEntryEventArgs
                                           {
                                               Entry = entry,
                                               Workspace = git2Accessor.GitWorkspace
                                           });
                }
            };

            // GitGetDiffFailException thrown inside this try is caught by the general catch and
            // rethrown unchanged by throw;. Only GitOperationCanceledException becomes false;
            // every other exception reaches the caller.
            try
            {
                IGit2StatusCollection res;
                // No identity is set on this handler, unlike the other change methods. res is not
                // read because entries arrive through the callback.
                if (!git2Accessor.Diff.GetDiffChanges(diff, out res))
                {
                    throw new CanceledException.GitGetDiffFailException();
                }
            }
            catch (Exception ex)
            {
                if (ex is Git2Sharp.Exceptions.GitOperationCanceledException)
                {
                    return false;
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// 版本库中的运行结果之间的变更
        /// </summary>
        /// <param name="option">修订版本配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="changes">变更列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetDiffFailException">获取变更记录错误异常</exception>
        private bool GetRevisionChanges(ISCMDiffOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> changes)
        {
            // 获得版本库中发生的所有变更
            DiffHandler diff = new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                StartGitIdentity = option.StartIdentity.Identity,
            };

            // Only StartGitIdentity is set and no TargetMode, so the working directory is not
            // named as a target. Entries flow to changes and the listener exactly as in
            // GetWorkingCopyChanges.
            diff.OnGetChanges += (s, e) =>
            {
                var entry = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                if (entry != null)
                {
                    changes.Add(entry);
                    e.Cancel =
                        !NotifyEventHander(eSCMAction.ListDiffChanges,
                                           option.ListChangesDelegate,
                                           option.UserCanceledDelegate,
                                           new SCMFileSystenEntryEventArgs
                                           {
                                               Entry = entry,
                                               Workspace = git2Accessor.GitWorkspace
                                           });
                }
            };

            try
            {
                IGit2StatusCollection res;
                if (!git2Accessor.Diff.GetDiffChanges(diff, out res))
                {
                    throw new CanceledException.GitGetDiffFailException();
                }
            }
            catch (Exception ex)
            {
                // Same rule as the working-copy variant: cancellation yields false, and any other
                // exception, including the fail exception above, is rethrown.
                if (ex is Git2Sharp.Exceptions.GitOperationCanceledException)
                {
                    return false;
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// 版本库中的两个运行结果的变更
        /// </summary>
        /// <param name="option">修订版本配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="changes">变更列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetDiffFailException">获取变更记录错误异常</exception>
        private bool GetRevisionsChanges(ISCMDiffOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> changes)
        {
            // 获得版本库中两个版本之间的所有变更
            DiffHandler diff = new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                StartGitIdentity = option.StartIdentity.Identity,
                EndGitIdentity = option.EndIdentity.Identity,
            };

            // Both StartGitIdentity and EndGitIdentity bound this comparison; the callback and
            // cancel flow match the methods above.
            diff.OnGetChanges += (s, e) =>
            {
                var entry = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                if (entry != null)
                {
                    changes.Add(entry);
                    e.Cancel =
                        !NotifyEventHander(eSCMAction.ListDiffChanges,
                                           option.ListChangesDelegate,
                                           option.UserCanceledDelegate,
                                           new SCMFileSystenEntryEventArgs
                                           {
                                               Entry = entry,
                                               Workspace = git2Accessor.GitWorkspace
                                           });
                }
            };

            try
            {
                IGit2StatusCollection res;
                if (!git2Accessor.Diff.GetDiffChanges(diff, out res))
                {
                    throw new CanceledException.GitGetDiffFailException();
                }
            }
            catch (Exception ex)
            {
                // On false, changes holds only the partial list gathered before the listener
                // refused, so callers must not treat it as complete.
                if (ex is Git2Sharp.Exceptions.GitOperationCanceledException)
                {
                    return false;
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// 获得版本库中某个运行结果与工作目录中的变更
        /// </summary>
        /// <param name="option">修订版本配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="changes">变更列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetDiffFailException">获取变更记录错误异常</exception>
        private bool GetChangesBetweenRevisionAndWorkingCopy(ISCMDiffOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> changes)
        {
            // 获得工作目录中发生的所有变更
            DiffHandler diff = new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = eTargetMode.WorkdirPlusIndex,
                StartGitIdentity = option.StartIdentity.Identity,
            };

            // Same handler shape as GetChangesBetweenWorkingDirAndRevision, but the start is
            // StartIdentity and the accessor call is GetDiffChangesBetweenRevisionAndWorkingCopy.
            diff.OnGetChanges += (s, e) =>
            {
                var entry = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                if (entry != null)
                {
                    changes.Add(entry);
                    e.Cancel =
                        !NotifyEventHander(eSCMAction.ListDiffChanges,
                                           option.ListChangesDelegate,
                                           option.UserCanceledDelegate,
                                           new SCMFileSystenEntryEventArgs
                                           {
                                               Entry = entry,
                                               Workspace = git2Accessor.GitWorkspace
                                           });
                }
            };

            try
            {
                IGit2StatusCollection res;
                if (!git2Accessor.Diff.GetDiffChangesBetweenRevisionAndWorkingCopy(diff, out res))
                {
                    throw new CanceledException.GitGetDiffFailException();
                }
            }
            catch (Exception ex)
            {
                if (ex is Git2Sharp.Exceptions.GitOperationCanceledException)
                {
                    return false;
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// 获得版本库中某个运行结果与工作目录中的变更
        /// </summary>
        /// <param name="option">修订版本配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="changes">变更列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetDiffFailException">获取变更记录错误异常</exception>
        private bool GetChangesBetweenWorkingDirAndRevision(ISCMDiffOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> changes)
        {
            // 获得工作目录中发生的所有变更
            DiffHandler diff = new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = eTargetMode.WorkdirPlusIndex,
                StartGitIdentity = option.EndIdentity.Identity,
            };

            // Same handler settings and accessor call as GetDiffBetweenWorkingDirAndRevision, with
            // EndIdentity as the start. Here entries are streamed through the callback instead of
            // read from the returned collection.
            diff.OnGetChanges += (s, e) =>
            {
                var entry = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                if (entry != null)
                {
                    changes.Add(entry);
                    e.Cancel =
                        !NotifyEventHander(eSCMAction.ListDiffChanges,
                                           option.ListChangesDelegate,
                                           option.UserCanceledDelegate,
                                           new SCMFileSystenEntryEventArgs
                                           {
                                               Entry = entry,
                                               Workspace = git2Accessor.GitWorkspace
                                           });
                }
            };

            try
            {
                IGit2StatusCollection res;
                if (!git2Accessor.Diff.GetDiffChangesBetweenWorkingCopyAndRevision(diff, out res))
                {
                    throw new CanceledException.GitGetDiffFailException();
                }
            }
            catch (Exception ex)
            {
                if (ex is Git2Sharp.Exceptions.GitOperationCanceledException)
                {
                    return false;
                }
                // Rethrown exceptions keep their original stack; only cancellation is mapped to
                // false.
                throw;
            }
            return true;
        }
        #endregion

        #region Status

        /// <summary>
        /// 获得工作空间的状态
        /// </summary>
        /// <param name="option">工作空间的状态配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="entries">文件系统实体列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetStatusFailException">获取状态错误异常</exception>
        private bool GetWorkspaceStatus(ISCMStatusOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> entries)
        {
            // 获得工作空间中的整体状态
            var status = new StatusHandler()
            {
                IncludeUnaltered = false,
                IncludeIgnored = false,
                UnTrackedFilesMode = eUnTrackedFilesMode.No,
            };

            // Untracked and ignored files are excluded, so the summary reflects changes to tracked
            // content only.
            IGit2StatusCollection res;
            if (!git2Accessor.Status.ShortStatus(status, out res))
            {
                throw new CanceledException.GitGetStatusFailException();
            }
            // The root entry is created as a normal file entry and becomes a directory only after
            // the children's flags are merged. It is added to entries first, so the caller's
            // collection holds the same object that later receives ChildStatus.
            FileSystemEntry info = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, git2Accessor.GitWorkspace, true, eTreeEntryTargetMode.NonExecutableFile);
            entries.Add(info);

            eFileEntryStatus childStatus = eFileEntryStatus.Normal;
            foreach (var childInfo in res.Infos)
            {
                // Each child's status bits are ORed onto Normal by reinterpreting their integer
                // value as eFileEntryStatus. For example, one child modified in the workdir and
                // another added to the index give a ChildStatus carrying both flags; with no
                // changes it stays Normal.
                childStatus = (eFileEntryStatus)((int)childStatus | (int)childInfo.Status);
            }
            info.ChildStatus = childStatus;
            info.EntryMode = eTreeEntryTargetMode.Directory;
            // The listener's answer is not consulted, so this method returns true unless
            // ShortStatus fails.
            EventDelegate.NotifyEventHander(option.ListStatusDelegate, this.Client,
                                            new SCMFileSystenEntryEventArgs()
                                            {
                                                Entry = info,
                                                Workspace = git2Accessor.GitWorkspace,
                                            });
            return true;
        }

        /// <summary>
        /// 获得工作空间中文件系统实体的状态
        /// </summary>
        /// <param name="option">状态配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="entries">文件系统实体列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetStatusFailException">获取状态错误异常</exception>
        private bool GetEntriesStatus(ISCMStatusOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> entries)
        {
            // An unset Depth means Infinity. None reduces the request to the single workspace
            // summary entry, and Paths is then not applied.
            var depth = option.Depth.GetValueOrDefault(eFileEntryDepth.Infinity);
            if (depth == eFileEntryDepth.None)
            {
                return this.GetWorkspaceStatus(option, git2Accessor, entries);
            }

            // Untracked files are recursed into only at Infinity depth; shallower depths list
            // untracked directories without their contents. Given paths limit the status to them.
            var status = new StatusHandler()
            {
                PathSpec = option.Paths?.ToArray(),
                IncludeUnaltered = false,
                IncludeIgnored = option.RetrieveIgnoredEntries.GetValueOrDefault(false),
                UnTrackedFilesMode = option.RetrieveUnTrackedEntries.GetValueOrDefault(true)
                                     ? depth == eFileEntryDepth.Infinity
                                           ? eUnTrackedFilesMode.Recurse
                                           : eUnTrackedFilesMode.Normal
                                     : eUnTrackedFilesMode.No,
            };
            // Status entries arrive through this callback rather than from res. Files and
            // Immediates are treated alike and keep only entries whose SourcePath has one segment:
            // a.txt is kept, while src/a.txt, with two segments, is dropped without notifying the
            // listener.
            status.OnGetStatus += (s, e) =>
            {
                switch (depth)
                {
                    case eFileEntryDepth.None:
                        break;
                    case eFileEntryDepth.Files:
                    case eFileEntryDepth.Immediates:
                        if (FileBrowserUtility.SplitPath(e.Info.SourcePath, StringSplitOptions.RemoveEmptyEntries).Length == 1)
                        {
                            // goto default reuses the Infinity branch, which builds, stores and
                            // reports the entry.
                            goto default;
                        }
                        break;
                    case eFileEntryDepth.Infinity:
                    default:
                        {
                            // The entry is stored before the listener is asked, so a cancelling
                            // listener still leaves it in entries.
                            var info = FileSystemEntry.CreateFileSystemEntry(e.Info, git2Accessor.GitWorkspace);
                            entries.Add(info);
                            // A false result from the listener cancels the status walk;
                            // ShortStatus stops with GitOperationCanceledException, which
                            // becomes a false return below.
                            e.Cancel = !NotifyEventHander(eSCMAction.ListLoclStatus,
                                                          option.ListStatusDelegate,
                                                          option.UserCanceledDelegate,
                                                          new SCMFileSystenEntryEventArgs()
                                                          {
                                                              Entry = info,
                                                              Workspace = git2Accessor.GitWorkspace,
                                                          });
                            break;
                        }
                }
            };

            // Only cancellation is caught here; GitGetStatusFailException and any other exception
            // propagate to the caller.
            try
            {
                IGit2StatusCollection res;
                if (!git2Accessor.Status.ShortStatus(status, out res))
                {
                    throw new CanceledException.GitGetStatusFailException();
                }
            }
            catch (Git2Sharp.Exceptions.GitOperationCanceledException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获得工作空间中文件系统实体的状态 - 所有（忽略设置）
        /// </summary>
        /// <param name="option">状态配置</param>
        /// <param name="git2Accessor">Git2访问器</param>
        /// <param name="entries">文件系统实体列表</param>
        /// <returns>获取成功返回真；因外部原因终止获取返回假</returns>
        /// <exception cref="CanceledException.GitGetStatusFailException">获取状态错误异常</exception>
        private bool GetAllEntriesStatus(ISCMStatusOption option, IGit2Accessor git2Accessor, ICollection<IFileSystemEntry> entries)
        {
            // Same depth defaulting and None shortcut as GetEntriesStatus. Beyond that, Paths and
            // RetrieveUnTrackedEntries are not consulted.
            var depth = option.Depth.GetValueOrDefault(eFileEntryDepth.Infinity);
            if (depth == eFileEntryDepth.None)
            {
                return this.GetWorkspaceStatus(option, git2Accessor, entries);
            }

            // Untracked files are reported in Normal mode whatever the options say. This first
            // pass feeds the root summary's ChildStatus and supplies deleted entries for the Files
            // pass.
            var status = new StatusHandler()
            {
                IncludeUnaltered = false,
                IncludeIgnored = option.RetrieveIgnoredEntries.GetValueOrDefault(false),
                UnTrackedFilesMode = eUnTrackedFilesMode.Normal,
            };
            IGit2StatusCollection res;
            if (!git2Accessor.Status.ShortStatus(status, out res))
            {
                throw new CanceledException.GitGetStatusFailException();
            }

            // 获得工作空间整体状态
            FileSystemEntry info = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, git2Accessor.GitWorkspace, true, eTreeEntryTargetMode.NonExecutableFile);
            entries.Add(info);

            eFileEntryStatus childStatus = eFileEntryStatus.Normal;
            foreach (var childInfo in res.Infos)
            {
                childStatus = (eFileEntryStatus)((int)childStatus | (int)childInfo.Status);
            }
            info.ChildStatus = childStatus;
            info.EntryMode = eTreeEntryTargetMode.Directory;
            // Unlike GetWorkspaceStatus, a refusal from the listener stops here with false,
            // although the summary entry is already in entries.
            if (!NotifyEventHander(eSCMAction.ListLoclStatus,
                                   option.ListStatusDelegate,
                                   option.UserCanceledDelegate,
                                   new SCMFileSystenEntryEventArgs()
                                   {
                                       Entry = info,
                                       Workspace = git2Accessor.GitWorkspace,
                                   }))
            {
                return false;
            }

            // 遍历子文件及子文件夹
            if (depth == eFileEntryDepth.Files)
            {
                // For Files depth, a second pass queries only files directly in the workspace
                // root, because EnumerateFiles does not recurse. Unchanged and ignored files are
                // included, so every root file gets an entry even with no change.
                status = new StatusHandler()
                {
                    IncludeIgnored = true,
                    IncludeUnaltered = true,
                    UnTrackedFilesMode = eUnTrackedFilesMode.Normal,
                    PathSpec = Directory.EnumerateFiles(git2Accessor.GitWorkspace).ToArray(),
                };
                IGit2StatusCollection fileRes;
                if (!git2Accessor.Status.ShortStatus(status, out fileRes))
                {
                    throw new CanceledException.GitGetStatusFailException();
                }

                // Files deleted from disk cannot be enumerated, so deleted entries from the first
                // pass are appended when their path has one segment. A removed old.txt is added; a
                // removed src/old.txt is not.
                foreach (var g in res.Infos.Where(s => s.Status.HasFlag(eFileStatus.Deleted_In_Index) || s.Status.HasFlag(eFileStatus.Deleted_In_Workdir)))
                {
                    if (FileBrowserUtility.SplitPath(g.SourcePath, StringSplitOptions.RemoveEmptyEntries).Length == 1)
                    {
                        fileRes.Add(g);
                    }
                }

                foreach (var g in fileRes.Infos)
                {
                    // Entries are added and reported one at a time; the first refusal returns
                    // false, leaving the entries added so far in place.
                    var fileEntry = FileSystemEntry.CreateFileSystemEntry(g, git2Accessor.GitWorkspace);
                    entries.Add(fileEntry);
                    if (!NotifyEventHander(eSCMAction.ListLoclStatus, option.ListStatusDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryEventArgs()
                    {
                        Entry = fileEntry,
                        Workspace = git2Accessor.GitWorkspace,
                    }))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                // Immediates and Infinity end with just the summary entry.
                return true;
            }
        }
        #endregion

        #region APIs Supports
        /// <summary>
        /// 指定的文件路径是否需要执行补丁
        /// </summary>
        /// <param name="option">执行补丁配置</param>
        /// <param name="fullpath">完整路径</param>
        /// <returns>需要执行返回真；否则返回假</returns>
        private bool IsNeedToPatch(ISCMCreatePatchOption option, string fullpath)
        {
            // With no filter paths every path is patched.
            if (option.Content.Paths == null || option.Content.Paths.Count == 0)
            {
                return true;
            }

            foreach (var path in option.Content.Paths)
            {
                if (!String.IsNullOrWhiteSpace(path))
                {
                    try
                    {
                        // Filters resolve against Center.Environment.Workspace, and a path matches
                        // when it equals the filter or lies inside it; filter docs matches
                        // workspace/docs/a.md. Any exception from resolving or comparing is
                        // swallowed, so a malformed filter simply fails to match.
                        string path_ = FileBrowserUtility.GetFullPath(Center.Environment.Workspace, path);
                        if (FileBrowserUtility.IsSamePath(path_, fullpath) || FileBrowserUtility.IsInside(path_, fullpath))
                        {
                            return true;
                        }
                    }
                    catch
                    { }
                }
            }
            // Reached when no filter matched, including when every filter was blank.
            return false;
        }
        #endregion

        #endregion
    }
}
