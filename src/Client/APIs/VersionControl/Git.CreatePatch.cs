/*
 * Builds a patch for a Git workspace by filling two snapshot trees, "a" for the before side and
 * "b" for the after side, inside a random temp folder and then diffing them. Each of the four
 * Create*Patch entry points derives the output path, collects changed entries through a
 * Get*Changes helper, fills the trees with CopyGitChangesToComparisonFolder and finishes with
 * CreatePatchFile. CreatePatchFile writes the patch and raises the patched notification, and that
 * notification can report a cancel. CreateEmptyPatchFile derives the path the same way, writes an
 * empty file and notifies without any cancel check.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Random;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.Struct;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    partial class Git
    {
        /// <summary>
        /// For each change that passes IsNeedToPatch, puts the before version under folderA and the
        /// after version under folderB at matching relative paths, so diffing the folders
        /// reproduces the change. An identity's Type picks the source: None leaves that side empty,
        /// Working copies the file from disk, and any other type exports the file at that revision.
        /// It returns true on every path, so any failure can only surface as an exception.
        /// </summary>
        bool CopyGitChangesToComparisonFolder(
            ISCMCreatePatchOption option, 
            IGit2Accessor git2Accessor, 
            ISCMIdentity startIdentity, 
            ISCMIdentity endIdentity,
            IEnumerable<IFileSystemEntry> changes,
            string folderA,
            string folderB)
        {
            // Export returning false throws GitExportFileFailException. A
            // TreeEntryNotFoundException is swallowed, so a path missing from that revision leaves
            // the side empty instead of aborting the whole patch. The lambda's true result is
            // ignored by every call below.
            Func<string, string, string, bool> gitExportFile = (relpath, revision, dest) =>
            {
                try
                {
                    if (!git2Accessor.File.Export(new IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.FileExportHandler()
                    {
                        DestDir = dest,
                        PathSpec = relpath,
                        GitIdentity = revision
                    }, out var exportedFiles))
                    {
                        throw new GitExportFileFailException();
                    }
                }
                catch (IXVOTIA.Git2Sharp.Exceptions.TreeEntryNotFoundException)
                {

                }
                return true;
            };

            foreach (var item in changes.Where(e => IsNeedToPatch(option, e.FullPath)))
            {
                switch (item.Status)
                {
                    // Only the after side is filled for an added file, so folderB holds it and
                    // folderA does not. For example, a new x.cs with a Working end is copied to
                    // b/x.cs and has no a/x.cs.
                    case eFileEntryStatus.Added:
                        var destAdd = FileBrowserUtility.PathCombine(folderB, item.RelPath);
                        switch (endIdentity.Type)
                        {
                            case eSCMIdentityType.None:
                                break;
                            case eSCMIdentityType.Working:
                                FileBrowserUtility.CopyFile(item.FullPath, destAdd);
                                break;
                            default:
                                gitExportFile(item.RelPath, endIdentity.Identity, folderB);
                                break;
                        }
                        break;
                    // Mirror of Added: only the before side is filled into folderA, so the file
                    // appears only under "a".
                    case eFileEntryStatus.Deleted:
                        var destDelete = FileBrowserUtility.PathCombine(folderA, item.RelPath);
                        switch (startIdentity.Type)
                        {
                            case eSCMIdentityType.None:
                                break;
                            case eSCMIdentityType.Working:
                                FileBrowserUtility.CopyFile(item.FullPath, destDelete);
                                break;
                            default:
                                gitExportFile(item.RelPath, startIdentity.Identity, folderA);
                                break;
                        }
                        break;
                    // Both sides use the same relative path: the start identity fills folderA and
                    // the end identity fills folderB.
                    case eFileEntryStatus.Staged:
                    case eFileEntryStatus.Conflicted:
                        {
                            var copyFrom = FileBrowserUtility.PathCombine(folderA, item.RelPath);
                            var copyTo = FileBrowserUtility.PathCombine(folderB, item.RelPath);
                            switch (startIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    break;
                                case eSCMIdentityType.Working:
                                    FileBrowserUtility.CopyFile(item.FullPath, copyFrom);
                                    break;
                                default:
                                    gitExportFile(item.RelPath, startIdentity.Identity, folderA);
                                    break;
                            }
                            switch (endIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    break;
                                case eSCMIdentityType.Working:
                                    FileBrowserUtility.CopyFile(item.FullPath, copyTo);
                                    break;
                                default:
                                    gitExportFile(item.RelPath, endIdentity.Identity, folderB);
                                    break;
                            }
                        }
                        break;
                    // The before side is keyed by CopyFromRelPath and the after side by RelPath.
                    // For example, old.txt renamed to new.txt yields a/old.txt and b/new.txt.
                    case eFileEntryStatus.RenamedInIndex:
                    case eFileEntryStatus.CopiedInIndex:
                        {
                            var copyFrom = FileBrowserUtility.PathCombine(folderA, item.CopyFromRelPath);
                            var copyTo = FileBrowserUtility.PathCombine(folderB, item.RelPath);
                            // The before side is read from GitWorkspace joined with the source
                            // path, because item.FullPath is the file copied for the after side
                            // below.
                            var workspaceFile = FileBrowserUtility.PathCombine(git2Accessor.GitWorkspace, item.CopyFromRelPath);
                            switch (startIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    break;
                                case eSCMIdentityType.Working:
                                    FileBrowserUtility.CopyFile(workspaceFile, copyFrom);
                                    break;
                                default:
                                    gitExportFile(item.CopyFromRelPath, startIdentity.Identity, folderA);
                                    break;
                            }
                            switch (endIdentity.Type)
                            {
                                case eSCMIdentityType.None:
                                    break;
                                case eSCMIdentityType.Working:
                                    FileBrowserUtility.CopyFile(item.FullPath, copyTo);
                                    break;
                                default:
                                    gitExportFile(item.RelPath, endIdentity.Identity, folderB);
                                    break;
                            }
                        }
                        break;
                    // Untracked entries are used only when IncludeUntracked is true, and only the
                    // after side is filled.
                    case eFileEntryStatus.Untracked:
                        if (option.IncludeUntracked == true)
                        {
                            // A null or empty ExcludeRules keeps every untracked file. Otherwise
                            // any relative path matching those glob rules is skipped. The rules
                            // are rebuilt for each item.
                            if (option.ExcludeRules == null || option.ExcludeRules.Length == 0 ||
                                !new Common.Utility.Glob.GlobRules(option.ExcludeRules).IsMatch(item.RelPath))
                            {
                                var copyTo = FileBrowserUtility.PathCombine(folderB, item.RelPath);
                                switch (endIdentity.Type)
                                {
                                    case eSCMIdentityType.None:
                                        break;
                                    case eSCMIdentityType.Working:
                                        FileBrowserUtility.CopyFile(item.FullPath, copyTo);
                                        break;
                                    default:
                                        gitExportFile(item.RelPath, endIdentity.Identity, folderB);
                                        break;
                                }
                            }
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Diffs folderA against folderB, with the temp folder passed as the base, and writes the
        /// result to patchPath with OutputLineNum set to 0. It then raises the CreatePatch
        /// notification through PatchedDelegate and UserCanceledDelegate. It returns false when
        /// NotifyEventHander returns false, and true otherwise.
        /// </summary>
        bool CreatePatchFile(ISCMCreatePatchOption option, string tempFolder, string folderA, string folderB, string patchPath)
        {
            // The Diff instance is disposed as soon as Patch returns, before any listener is
            // notified.
            using (var d = new Diff())
            {
                d.Patch(tempFolder, folderA, folderB, new DiffPatchArgs()
                {
                    OutputLineNum = 0,
                    PatchPath = patchPath,
                });
            }
            // The notified entry is built against Center.Environment.Workspace, even though
            // patchPath may lie outside it.
            if (!NotifyEventHander(eSCMAction.CreatePatch, option.Patch.PatchedDelegate, option.UserCanceledDelegate, new SCMFileSystenEntryEventArgs()
            {
                Workspace = Center.Environment.Workspace,
                Entry = FileSystemEntry.CreateNormalEntry(Center.Environment.Workspace, patchPath)
            }))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 创建空补丁，避免出现异常
        /// </summary>
        bool CreateEmptyPatchFile(ISCMCreatePatchOption option, out string patchPath)
        {
            // Creates OutputDir when it is missing, so the empty file can be written to it.
            if (!System.IO.Directory.Exists(option.Patch.OutputDir))
            {
                FileBrowserUtility.CreateDirectory(option.Patch.OutputDir);
            }
            // Appends ".patch" only when the name has no extension. Filename "fix" becomes
            // "fix.patch", while "fix.diff" is left as it is.
            patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
            if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(patchPath)))
            {
                patchPath += ".patch";
            }
            FileBrowserUtility.CreateEmptyFile(patchPath);
            // Notifies directly through EventDelegate with Client as sender and no cancel
            // delegate, so this path cannot be cancelled and always returns true.
            EventDelegate.NotifyEventHander(option.Patch.PatchedDelegate, Client, new SCMFileSystenEntryEventArgs()
            {
                Workspace = Center.Environment.Workspace,
                Entry = FileSystemEntry.CreateNormalEntry(Center.Environment.Workspace, patchPath)
            });
            return true;
        }

        /// <summary>
        /// The before side is HEAD's revision wrapped as a GIT identity, and the after side is
        /// option.StartIdentity.
        /// </summary>
        bool CreateWorkingCopyPatch(ISCMCreatePatchOption option, IGit2Accessor git2Accessor, out string patchPath)
        {
            // Each call gets its own random temp folder containing "a" and "b" subfolders. The
            // temp folder is disposed when the using block exits, including on an exception.
            using (var tempFolder = new RandomTempFolder())
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder);
                var folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                var folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA);
                FileBrowserUtility.CreateDirectory(folderB);

                if (!System.IO.Directory.Exists(option.Patch.OutputDir))
                {
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir);
                }
                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(patchPath)))
                {
                    patchPath += ".patch";
                }

                // The change list starts empty and is filled in place by GetWorkingCopyChanges. If
                // it stays empty, the two folders stay empty as well.
                ICollection<IFileSystemEntry> changes = new List<IFileSystemEntry>();
                GetWorkingCopyChanges(option, git2Accessor, changes);

                CopyGitChangesToComparisonFolder(
                    option, 
                    git2Accessor, 
                    SCMIdentity.Create(git2Accessor.Reference.Head.Revision, eSCMIdentityType.GIT), 
                    option.StartIdentity, 
                    changes, folderA, folderB);                

                // The result is CreatePatchFile's alone, because CopyGitChangesToComparisonFolder
                // always returns true.
                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// Passes StartIdentity as the before side and EndIdentity as the after side, in the order
        /// given.
        /// </summary>
        bool CreatePatchBetweenRevisionAndWorkingCopy(ISCMCreatePatchOption option, IGit2Accessor git2Accessor, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder())
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder);
                var folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                var folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA);
                FileBrowserUtility.CreateDirectory(folderB);

                if (!System.IO.Directory.Exists(option.Patch.OutputDir))
                {
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir);
                }
                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(patchPath)))
                {
                    patchPath += ".patch";
                }

                ICollection<IFileSystemEntry> changes = new List<IFileSystemEntry>();
                GetChangesBetweenRevisionAndWorkingCopy(option, git2Accessor, changes);

                CopyGitChangesToComparisonFolder(option, git2Accessor, option.StartIdentity, option.EndIdentity, changes, folderA, folderB);

                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// The identities are swapped: EndIdentity fills folderA as the before side and
        /// StartIdentity fills folderB as the after side.
        /// </summary>
        bool CreatePatchBetweenWorkingCopyAndRevision(ISCMCreatePatchOption option, IGit2Accessor git2Accessor, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder())
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder);
                var folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                var folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA);
                FileBrowserUtility.CreateDirectory(folderB);

                if (!System.IO.Directory.Exists(option.Patch.OutputDir))
                {
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir);
                }
                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(patchPath)))
                {
                    patchPath += ".patch";
                }

                ICollection<IFileSystemEntry> changes = new List<IFileSystemEntry>();
                GetChangesBetweenWorkingDirAndRevision(option, git2Accessor, changes);

                // The order of arguments here sets the direction of the patch, so swapping them
                // would invert every hunk.
                CopyGitChangesToComparisonFolder(
                    option, 
                    git2Accessor, 
                    option.EndIdentity,
                    option.StartIdentity,
                    changes, folderA, folderB);

                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }

        /// <summary>
        /// Covers two revisions, with StartIdentity as the before side and EndIdentity as the after
        /// side, after GetRevisionsChanges has collected the entries.
        /// </summary>
        bool CreateRevisionsPatch(ISCMCreatePatchOption option, IGit2Accessor git2Accessor, out string patchPath)
        {
            using (var tempFolder = new RandomTempFolder())
            {
                FileBrowserUtility.CreateDirectory(tempFolder.Folder);
                var folderA = FileBrowserUtility.PathCombine(tempFolder.Folder, "a");
                var folderB = FileBrowserUtility.PathCombine(tempFolder.Folder, "b");
                FileBrowserUtility.CreateDirectory(folderA);
                FileBrowserUtility.CreateDirectory(folderB);

                if (!System.IO.Directory.Exists(option.Patch.OutputDir))
                {
                    FileBrowserUtility.CreateDirectory(option.Patch.OutputDir);
                }
                patchPath = FileBrowserUtility.GetFullPath(option.Patch.OutputDir, option.Patch.Filename);
                if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(patchPath)))
                {
                    patchPath += ".patch";
                }

                ICollection<IFileSystemEntry> changes = new List<IFileSystemEntry>();
                GetRevisionsChanges(option, git2Accessor, changes);

                CopyGitChangesToComparisonFolder(option, git2Accessor, option.StartIdentity, option.EndIdentity, changes, folderA, folderB);

                return CreatePatchFile(option, tempFolder.Folder, folderA, folderB, patchPath);
            }
        }
    }
}
