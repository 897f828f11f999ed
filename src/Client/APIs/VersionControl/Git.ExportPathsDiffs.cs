/*
 * Exports chosen repository paths at a given revision, optionally packing them into a zip, and
 * builds diff text for four comparisons: HEAD against the working copy, a revision against its
 * previous revision, two revisions against each other, and a revision against the working copy.
 * ExportPathsToWorkspace sends each path through git2Accessor.File.Export and raises checking-out
 * and checked-out events per path, then hands the exported files to ZipExportedFilesToOutputDir
 * when zipping is requested. Each diff method gets a change list from git2Accessor.Diff and gives
 * every changed entry its own temporary folder with "a" (older side) and "b" (newer side)
 * subfolders. It then calls GenerateDiffContent, which appends that entry's diff to one
 * MemoryStream shared across the loop. A cancel from any listener stops the loop, and the caller
 * still gets a reader over whatever diff text was gathered so far.
 */
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Random;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Unit.Struct;
using IXVOTIA.SCM.Client.APIs.EventArgs;
using IXVOTIA.SCM.Client.CanceledException;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using eCompressionMethod = Ionic.Zip.CompressionMethod;

namespace IXVOTIA.SCM.Client.APIs.VersionControl
{
    internal partial class Git : SCMApi, IVersionControl
    {
        #region RepoExport
        /// <summary>
        /// 匯出路徑至工作區段
        ///     透過 RepoExport 來作輸出
        /// </summary>
        private bool ExportPathsToWorkspace(IGit2Accessor git2Accessor, IRepo repo, ISCMExportOption option)
        {
            // Captured once so the zipping and zipped events can report the repository workspace,
            // even though the files are read from the temp folder.
            string srcGitWorkspace = git2Accessor.GitWorkspace;
            // Only Zip == true sends files to a fresh folder under the local app-data temp path,
            // named by a 16-character random string, so that only the archive ends up in
            // OutputDir. A null or false Zip exports straight into OutputDir.
            string distTempFolder = ((option.Zip.Zip.HasValue && option.Zip.Zip.Value) ? FileBrowserUtility.PathCombine(FileBrowserUtility.GetAppDataLocalTempPath(), RandomUtility.GetRandomString(16)) : option.OutputDir);

            // Both folders are ensured to exist. Without zipping they are the same folder, so the
            // second check finds it already there.
            if (!Directory.Exists(distTempFolder))
                FileBrowserUtility.CreateDirectory(distTempFolder, FileAttributes.Directory);

            if (!Directory.Exists(option.OutputDir))
                FileBrowserUtility.CreateDirectory(option.OutputDir, FileAttributes.Directory);

            // Collects every file path Export reports, across all requested paths. Its count
            // decides whether a zip is built and what the method returns.
            List<string> exportedPaths = new List<string>();

            foreach (var path in option.Paths)
            {
                // Rooted paths are made relative to the workspace, and relative paths are used as
                // given, because Export takes a workspace-relative pathspec. For example, a path
                // inside the workspace's src folder becomes src\name.
                var relativePath = (Path.IsPathRooted(path) ?
                                        FileBrowserUtility.GetRelativePath(git2Accessor.GitWorkspace, path) : path);

                // The workspace-side full path feeds the checking-out event. Whether it counts as
                // a folder is judged by IsFolderPathDescription on the path text, not by the disk.
                var fullPath = FileBrowserUtility.GetFullPath(git2Accessor.GitWorkspace, relativePath);
                // This is the path the entry will have inside the export folder. The checked-out
                // event reports it, and it decides whether the exported entry is a directory.
                var exportedFullPath = FileBrowserUtility.GetFullPath(distTempFolder, relativePath);

                // The overload with UserCanceledDelegate returns false when the listener cancels,
                // and the whole export stops before this path or any later one is exported or
                // zipped.
                if (!NotifyEventHander(eSCMAction.ExportRepo, option.CheckingOutEntryDelegate, option.UserCanceledDelegate, new SCMRepoCheckoutEntryEventArgs()
                {
                    Repo = repo,
                    Revision = option.Identity,
                    Workspace = git2Accessor.GitWorkspace,
                    Entry = FileSystemEntry.CreateNormalEntry(git2Accessor.GitWorkspace, fullPath, FileBrowserUtility.IsFolderPathDescription(fullPath), eTreeEntryTargetMode.NonExecutableFile)
                }))
                    // Canceled !?
                    return false;

                try
                {
                    List<string> exportedFiles;

                    // Exports relativePath at option.Identity into the destination folder, passing
                    // IsForce through. The checked-out event fires only when Export returns true
                    // and yields at least one file. A false result or an empty list adds nothing
                    // and raises no failure.
                    if (git2Accessor.File.Export(new FileExportHandler()
                    {
                        DestDir = distTempFolder,
                        PathSpec = relativePath,
                        Isforce = option.IsForce,
                        GitIdentity = option.Identity.Identity,
                    }, out exportedFiles) && exportedFiles.Count > 0)
                    {
                        exportedPaths.AddRange(exportedFiles);

                        // The checked-out event carries the destination folder as workspace, and
                        // Directory.Exists on the exported path tells whether the entry became a
                        // folder. Its return value is not checked, so it cannot cancel the export.
                        EventDelegate.NotifyEventHander(option.CheckedOutEntryDelegate, Client, new SCMRepoCheckoutEntryEventArgs()
                        {
                            Repo = repo,
                            Revision = option.Identity,
                            Workspace = distTempFolder,
                            Entry = FileSystemEntry.CreateNormalEntry(distTempFolder, exportedFullPath, Directory.Exists(exportedFullPath),
                                                                            eTreeEntryTargetMode.NonExecutableFile)
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A path missing at the revision, or lying outside the workspace, is reported
                    // through FailDelegate with code 301, and any other failure with -299. The
                    // loop then moves on to the next path, so one bad path does not abort the rest.
                    if (ex is TreeEntryNotFoundException ||
                        ex is PathOutofWorkspaceException)
                    {
                        EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(301,$"Path '{path}' not exist in the working tree (on revision '{option.Identity.Identity}')"));
                        continue;
                    }
                    EventDelegate.NotifyEventHander(option.FailDelegate, Client, new SCMFailEventArgs(ErrorCode.GIT_OPERATION_FAIL, ex.Message));
                }
            }

            // Zipping runs only when Zip has a value and that value is true. Otherwise the files
            // stay where Export wrote them.
            if (option.Zip.Zip.HasValue)
            {
                // 檢查產出 壓縮檔。
                if (option.Zip.Zip.Value)
                {
                    // With nothing exported, no archive is built. The temp folder is still
                    // deleted, and the method returns false through the final count check.
                    if (exportedPaths.Count > 0)
                        if (!ZipExportedFilesToOutputDir(option, srcGitWorkspace, distTempFolder, exportedPaths))
                        {
                            FileBrowserUtility.DeleteDirectory(distTempFolder, true);
                            return false;
                        }

                    // The temp folder is deleted after the zip, and also when a cancelled zip
                    // returns early.
                    FileBrowserUtility.DeleteDirectory(distTempFolder, true);
                }
            }

            // Returns true when at least one file was exported, even if other paths failed and
            // were reported through FailDelegate.
            return (exportedPaths.Count > 0);
        }

        /// <summary>
        /// 匯出至 Zip 檔案，然後刪除匯出的過程檔案段落
        /// </summary>
        private bool ZipExportedFilesToOutputDir(ISCMExportOption option, string workspace, string tempFolder, List<string> exportedFiles)
        {
            // The archive goes to OutputDir under Zip.Filename. Any existing file of that name is
            // deleted first, so Save writes a fresh archive instead of updating an old one.
            string zipFullFilename = FileBrowserUtility.PathCombine(option.OutputDir, option.Zip.Filename);

            if (File.Exists(zipFullFilename))
                FileBrowserUtility.DeleteFile(zipFullFilename, false);

            // The zipping event fires before compression, so the user can still cancel. A cancel
            // returns false, and the caller then deletes the temp folder and returns false.
            if (!NotifyEventHander(eSCMAction.Zip, option.Zip.ZippingDelegate, option.UserCanceledDelegate, 
                                            new SCMZippingEventArgs()
                                            {
                                                Workspace = workspace,
                                                OutputDir = option.OutputDir,
                                                Filename = option.Zip.Filename,
                                                ZippingPaths = exportedFiles
                                            }))
                // Canceled !?
                return false;

            // DotNetZip is set to the best Deflate compression, and Zip64 extensions are used only
            // when the archive's sizes or entry count require them. Exceptions from AddFile or
            // Save are not caught here or in the caller.
            using (var zip = new ZipFile())
            {
                zip.CompressionLevel        = Ionic.Zlib.CompressionLevel.BestCompression;
                zip.CompressionMethod       = eCompressionMethod.Deflate;
                zip.UseZip64WhenSaving      = Zip64Option.AsNecessary;

                foreach (var entry in exportedFiles)
                {
                    // Each entry's folder inside the archive mirrors its folder under tempFolder.
                    // Files lying directly in tempFolder get an empty directory path and land at
                    // the archive root, while a file in the temp folder's src subfolder lands
                    // under src in the archive.
                    var entryDirname    = FileBrowserUtility.GetDirectoryPath(entry);
                    var directoryPath   = (FileBrowserUtility.IsSameDirectory(tempFolder, entryDirname) ? string.Empty : FileBrowserUtility.GetRelativePath(tempFolder, entryDirname));

                    // The entry's file-system attributes are copied onto the zip entry, so flags
                    // such as read-only carry into the archive.
                    var zipEntry = zip.AddFile(entry, directoryPath);

                    if (!ReferenceEquals(null, zipEntry))
                        zipEntry.Attributes = File.GetAttributes(entry);
                }
                // The whole archive is written in one Save after all entries are added, and the
                // zipped event then reads the saved file back.
                zip.Save(zipFullFilename);
            }

            // zipped event
            EventDelegate.NotifyEventHander(option.Zip.ZippedDelegate, Client, new SCMZippedEventArgs()
            {
                Workspace = workspace,
                ZipFilename = zipFullFilename,
                Size = FileBrowserUtility.SizeSuffix((new FileInfo(zipFullFilename)).Length, 2u),
                CRC32 = HashAlgorithmUtility.GetFileCRC32Hash(zipFullFilename),
                CRC64 = HashAlgorithmUtility.GetFileCRC64Hash(zipFullFilename),
            });

            // The zipped event reports the archive's byte length as text from SizeSuffix and its
            // CRC32 and CRC64 hashes, each computed by reading the saved file.
            return true;
        }
        #endregion
        #region RepoDiff

        /// <summary>
        /// 產生 Diff 內容
        /// </summary>
        private bool GenerateDiffContent(ISCMDiffOption option,
                                         IGit2Accessor git2Accessor,
                                         IFileSystemEntry entry,
                                         MemoryStream ms,
                                         string diffWorkspace,
                                         string folderA,
                                         string folderB,
                                         string srcPath,
                                         string destPath)
        {
            // Renamed or copied entries compare the two exact paths, because the old and new sides
            // have different relative names. Every other entry compares the whole "a" and "b"
            // folders, which hold only this entry's files, with the entry's temp folder as the
            // working root.
            using (var diff = new Diff())
            {
                StreamReader sreader;
                if (entry.IsRenamed || entry.IsCopied)
                    diff.Compare(diffWorkspace, srcPath, destPath, new DiffArgs(), out sreader);
                else
                    diff.Compare(diffWorkspace, folderA, folderB, new DiffArgs(), out sreader);

                // 將此組差異的內容轉至 MemoryStream 中的。
                sreader.BaseStream.CopyTo(ms);
                // 重新定位置起始位置
                sreader.BaseStream.Position = 0;

                // CopyTo appends this entry's diff to the shared stream, so after the loop it
                // holds every entry's diff in change-list order. Rewinding the base stream lets
                // the listener read just this entry's text from its start. A cancel returns false,
                // and the calling loop stops and returns what it has.
                if (!NotifyEventHander(eSCMAction.ListDiff, option.Content.ListDiffContentsDelegate, option.UserCanceledDelegate,
                                                                new SCMFileSystenEntryDiffEventArgs()
                                                                {
                                                                    Entry = entry,
                                                                    DiffContent = sreader,
                                                                    Workspace = git2Accessor.GitWorkspace,
                                                                }))
                    // Canceled !?
                    return false;
            }

            // True means the entry's diff was appended and the listener did not cancel.
            return true;
        }

        /// <summary>
        /// 取得工作目錄的差異
        /// </summary>
        private bool GetWorkingCopyDiff(ISCMDiffOption option, IGit2Accessor git2Accessor, out StreamReader sr)
        {
            // The change list compares HEAD's tree with the working directory, taking the index
            // into account. A failed lookup throws GitGetDiffFailException instead of returning
            // false.
            IGit2StatusCollection igit2Changes = null;

            // 取得目錄下的差異
            if (!git2Accessor.Diff.GetDiffChanges(new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = IXVOTIA.Git2Sharp.Enum.eTargetMode.TREE_TO_WORKDIR_WITH_INDEX
            }, out igit2Changes))
                throw new GitGetDiffFailException();

            // One buffer receives every entry's diff and becomes the stream behind sr. It is not
            // disposed here, so the caller owns it through the returned reader.
            MemoryStream ms = new MemoryStream();

           // Relative paths already exported into "a" folders are gathered here and passed with
           // each entry to IsNeedToGetDiffContent, so later decisions can see what earlier exports
           // wrote.
           List<string> diffPaths = new List<string>();
            // 有無異動的項目
            foreach (var info in igit2Changes.Infos)
            {

                // Entries CreateFileSystemEntry cannot build come back null and are skipped.
                IFileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(info, git2Accessor.GitWorkspace);

                // 不存在的情形下。
                if (ReferenceEquals(null, entry))
                    continue;

                // 是否需要取得差異內容
                if (!IsNeedToGetDiffContent(option.Content, git2Accessor, entry, diffPaths))
                    continue;

                // 只針對特定的項目。
                switch (entry.EntryMode)
                {
                    // 符號連結檔案
                    case eTreeEntryTargetMode.SymbolicLink:
                    // 子模組
                    case eTreeEntryTargetMode.GitLink:
                        // Symbolic links and submodule links get no diff content and no temp
                        // folder.
                        continue;
                }

                // 建立一個隨機的暫存資料夾
                using (var folder = new RandomTempFolder(""))
                {
                    FileBrowserUtility.CreateDirectory(folder.Folder, FileAttributes.Directory);

                    // 差異比較所在資料夾
                    string srcFolder = FileBrowserUtility.PathCombine(folder.Folder, "a"),
                             destFolder = FileBrowserUtility.PathCombine(folder.Folder, "b");

                    // "a" holds the HEAD side and "b" the working-copy side. The same relative
                    // layout in both lets the folder comparison line up files.
                    FileBrowserUtility.CreateDirectory(srcFolder, FileAttributes.Directory);
                    FileBrowserUtility.CreateDirectory(destFolder, FileAttributes.Directory);

                    //實際的差異比較檔案來源。
                    var srcPath = FileBrowserUtility.PathCombine(srcFolder, entry.RelPath);

                    try
                    {
                        List<string> exportedFilesTemp;

                        // The old side is exported from HEAD's revision. A false result throws
                        // GitExportFileFailException, which is not caught and aborts the whole
                        // method. Only TreeEntryNotFoundException is absorbed, leaving "a" empty
                        // so the entry compares as newly added.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = srcFolder,
                            PathSpec = entry.RelPath,
                            GitIdentity = git2Accessor.Reference.Head.Revision,
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        // Paths are stored relative to the "a" folder, so a file exported as
                        // a\src\x.cs is recorded as src\x.cs.
                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(srcFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }

                    // The working-copy source for a renamed or copied entry is its CopyFromRelPath
                    // under the workspace. Otherwise it is the entry's own full path. Folders are
                    // copied whole and files copied with overwrite. When neither exists on disk,
                    // "b" stays empty and the comparison shows a removal.
                    var destTempFile = (entry.IsRenamed || entry.IsCopied ?
                                            FileBrowserUtility.PathCombine(git2Accessor.GitWorkspace, entry.CopyFromRelPath) : entry.FullPath);

                    //實際的差異比較檔案來源。
                    var destPath = (entry.IsRenamed || entry.IsCopied ?
                                            FileBrowserUtility.PathCombine(destFolder, entry.CopyFromRelPath) :
                                            FileBrowserUtility.PathCombine(destFolder, entry.RelPath));

                    // 將工作區的資料夾或檔案複製至比較目錄
                    if (entry.IsDirectory && Directory.Exists(destTempFile))
                        FileBrowserUtility.CopyDirectory(destTempFile, destPath, false);   
                    else if (File.Exists(destTempFile))
                        FileBrowserUtility.CopyFile(destTempFile, destPath, true);

                    // On cancel, the buffer is rewound and wrapped before returning false, so the
                    // caller still gets the diff text of earlier entries plus this one.
                    if (!GenerateDiffContent(option, git2Accessor, entry, ms, folder.Folder, srcFolder, destFolder, srcPath, destPath))
                    {
                        ms.Position = 0;
                        sr = new StreamReader(ms, new UTF8Encoding(false), true);

                        return false;
                    }
                }
            }
            // The reader starts at the buffer's beginning. It decodes as UTF-8 without expecting a
            // BOM, though BOM detection is on, so a leading byte-order mark in the content would
            // choose the encoding.
            ms.Position = 0;
            sr = new StreamReader(ms, new UTF8Encoding(false), true);

            return true;
        }

        /// <summary>
        /// 取得指定版次與前一版次的差異
        /// </summary>
        private bool GetRevisionDiff(ISCMDiffOption option, IGit2Accessor git2Accessor, out StreamReader sr)
        {
            // Only StartGitIdentity is given, and the change list describes what that revision
            // changed.
            IGit2StatusCollection igit2Changes = null;

            // 取得目錄下的差異
            if (!git2Accessor.Diff.GetDiffChanges(new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                StartGitIdentity = option.StartIdentity.Identity,
            }, out igit2Changes))
                throw new GitGetDiffFailException();

            // The previous revision is looked up before any temp work. If that fails, sr is null
            // and the method returns false, so callers must handle a null reader.
            string previousRevision = null;

            // 取得前一個版次
            if (!GetPreviousRevision(git2Accessor, option.StartIdentity.Identity, out previousRevision)){
                sr = null;
                return false;
            }


            // Shared diff buffer, owned by the caller through sr once returned.
            MemoryStream ms = new MemoryStream();

            // Relative paths exported into both "a" and "b" are gathered here for
            // IsNeedToGetDiffContent.
            List<string> diffPaths = new List<string>();
            // 有無異動的項目
            foreach (var info in igit2Changes.Infos)
            {

                IFileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(info, git2Accessor.GitWorkspace);

                // 不存在的情形下。
                if (ReferenceEquals(null, entry))
                    continue;

                // 是否需要取得差異內容
                if (!IsNeedToGetDiffContent(option.Content, git2Accessor, entry, diffPaths))
                    continue;

                // 只針對特定的項目。
                switch (entry.EntryMode)
                {
                    // 符號連結檔案
                    case eTreeEntryTargetMode.SymbolicLink:
                    // 子模組
                    case eTreeEntryTargetMode.GitLink:
                        // Symbolic links and submodule links are skipped without a temp folder.
                        continue;
                }

                // 建立一個隨機的暫存資料夾
                using (var folder = new RandomTempFolder(""))
                {
                    // "a" receives the previous revision's copy and "b" the start revision's copy,
                    // both exported from the repository rather than read from the working copy.
                    FileBrowserUtility.CreateDirectory(folder.Folder, FileAttributes.Directory);

                    // 差異比較所在資料夾
                    string srcFolder = FileBrowserUtility.PathCombine(folder.Folder, "a"),
                             destFolder = FileBrowserUtility.PathCombine(folder.Folder, "b");

                    FileBrowserUtility.CreateDirectory(srcFolder, FileAttributes.Directory);
                    FileBrowserUtility.CreateDirectory(destFolder, FileAttributes.Directory);

                    //實際的差異比較檔案來源。
                    var srcPath = FileBrowserUtility.PathCombine(srcFolder, entry.RelPath);

                    try
                    {
                        List<string> exportedFilesTemp;

                        // The old side comes from the previous revision. A missing tree entry
                        // leaves "a" empty, so the entry shows as added, while any other export
                        // failure throws out of the method.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = srcFolder,
                            PathSpec = entry.RelPath,
                            GitIdentity = previousRevision,
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(srcFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }

                    //實際的差異比較檔案來源。
                    var destPath = (entry.IsRenamed || entry.IsCopied ?
                                        FileBrowserUtility.PathCombine(destFolder, entry.CopyFromRelPath)
                                        : FileBrowserUtility.PathCombine(destFolder, entry.RelPath));
                    try
                    {
                        List<string> exportedFilesTemp;

                        // The new side comes from the start revision, at CopyFromRelPath for
                        // renamed or copied entries so it matches destPath. If the path is absent
                        // there, "b" stays empty and the entry shows as deleted.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = destFolder,
                            GitIdentity = option.StartIdentity.Identity,
                            PathSpec = (entry.IsRenamed || entry.IsCopied ?  entry.CopyFromRelPath : entry.RelPath),
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(destFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }


                    // A cancel still rewinds and wraps the buffer, so the caller gets the partial
                    // diff together with false.
                    if (!GenerateDiffContent(option, git2Accessor, entry, ms, folder.Folder, srcFolder, destFolder, srcPath, destPath))
                    {
                        ms.Position = 0;
                        sr = new StreamReader(ms, new UTF8Encoding(false), true);

                        return false;
                    }
                }
            }
            // A completed loop returns the whole buffer from its start. With no qualifying changes
            // the reader is over an empty stream.
            ms.Position = 0;
            sr = new StreamReader(ms, new UTF8Encoding(false), true);

            return true;
        }

        /// <summary>
        /// 兩個版次的差異。
        /// </summary>
        private bool GetRevisionsDiff(ISCMDiffOption option, IGit2Accessor git2Accessor, out StreamReader sr)
        {
            // Both identities are given, so the change list spans from the start revision to the
            // end revision.
            IGit2StatusCollection igit2Changes = null;

            // 取得目錄下的差異
            if (!git2Accessor.Diff.GetDiffChanges(new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                StartGitIdentity = option.StartIdentity.Identity,
                EndGitIdentity = option.EndIdentity.Identity
            }, out igit2Changes))
                throw new GitGetDiffFailException();

            // Shared diff buffer, returned to the caller through sr.
            MemoryStream ms = new MemoryStream();

            // Paths exported from both revisions are gathered here and consulted through
            // IsNeedToGetDiffContent.
            List<string> diffPaths = new List<string>();
            // 有無異動的項目
            foreach (var info in igit2Changes.Infos)
            {

                IFileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(info, git2Accessor.GitWorkspace);

                // 不存在的情形下。
                if (ReferenceEquals(null, entry))
                    continue;

                // 是否需要取得差異內容
                if (!IsNeedToGetDiffContent(option.Content, git2Accessor, entry, diffPaths))
                    continue;

                // 只針對特定的項目。
                switch (entry.EntryMode)
                {
                    // 符號連結檔案
                    case eTreeEntryTargetMode.SymbolicLink:
                    // 子模組
                    case eTreeEntryTargetMode.GitLink:
                        // Link entries are skipped and get no diff content.
                        continue;
                }

                // 建立一個隨機的暫存資料夾
                using (var folder = new RandomTempFolder(""))
                {
                    // "a" holds the start revision's copy and "b" the end revision's copy of this
                    // entry only.
                    FileBrowserUtility.CreateDirectory(folder.Folder, FileAttributes.Directory);

                    // 差異比較所在資料夾
                    string srcFolder = FileBrowserUtility.PathCombine(folder.Folder, "a"),
                             destFolder = FileBrowserUtility.PathCombine(folder.Folder, "b");

                    FileBrowserUtility.CreateDirectory(srcFolder, FileAttributes.Directory);
                    FileBrowserUtility.CreateDirectory(destFolder, FileAttributes.Directory);

                    //實際的差異比較檔案來源。
                    var srcPath = FileBrowserUtility.PathCombine(srcFolder, entry.RelPath);

                    try
                    {
                        List<string> exportedFilesTemp;

                        // The start side is exported at StartIdentity. An absent tree entry leaves
                        // "a" empty, so the entry compares as added.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = srcFolder,
                            PathSpec = entry.RelPath,
                            GitIdentity = option.StartIdentity.Identity,
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(srcFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }

                    //實際的差異比較檔案來源。
                    var destPath = (entry.IsRenamed || entry.IsCopied ?
                                        FileBrowserUtility.PathCombine(destFolder, entry.CopyFromRelPath)
                                        : FileBrowserUtility.PathCombine(destFolder, entry.RelPath));
                    try
                    {
                        List<string> exportedFilesTemp;

                        // The end side is exported at EndIdentity, at CopyFromRelPath for renamed
                        // or copied entries so the file lands where destPath expects it. An absent
                        // entry leaves "b" empty, so it compares as deleted.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = destFolder,
                            GitIdentity = option.EndIdentity.Identity,
                            PathSpec = (entry.IsRenamed || entry.IsCopied ? entry.CopyFromRelPath : entry.RelPath),
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(destFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }


                    // On cancel, the partial buffer is still handed back, rewound, alongside
                    // false.
                    if (!GenerateDiffContent(option, git2Accessor, entry, ms, folder.Folder, srcFolder, destFolder, srcPath, destPath))
                    {
                        ms.Position = 0;
                        sr = new StreamReader(ms, new UTF8Encoding(false), true);
                        return false;
                    }
                }
            }
            // The full buffer is returned from its start once every entry has been processed.
            ms.Position = 0;
            sr = new StreamReader(ms, new UTF8Encoding(false), true);

            return true;
        }

        /// <summary>
        /// 取得指定版次與工作區的差異
        /// </summary>
        private bool GetDiffBetweenRevisionAndWorkingCopy(ISCMDiffOption option, IGit2Accessor git2Accessor, out StreamReader sr)
        {
            IGit2StatusCollection igit2Changes = null;

            // A different accessor call builds this change list, comparing StartIdentity's tree
            // with the working directory and index.
            if (!git2Accessor.Diff.GetDiffChangesBetweenRevisionAndWorkingCopy(new DiffHandler()
            {
                RenamedDetect = option.RenamedDetect,
                TargetMode = IXVOTIA.Git2Sharp.Enum.eTargetMode.TREE_TO_WORKDIR_WITH_INDEX,
                StartGitIdentity = option.StartIdentity.Identity
            }, out igit2Changes))
                throw new GitGetDiffFailException();

            // Shared diff buffer, owned by the caller through the returned reader.
            MemoryStream ms = new MemoryStream();

            // Paths exported into "a" are gathered here and passed to IsNeedToGetDiffContent.
            List<string> diffPaths = new List<string>();
            // 有無異動的項目
            foreach (var info in igit2Changes.Infos)
            {

                IFileSystemEntry entry = FileSystemEntry.CreateFileSystemEntry(info, git2Accessor.GitWorkspace);

                // 不存在的情形下。
                if (ReferenceEquals(null, entry))
                    continue;

                // 是否需要取得差異內容
                if (!IsNeedToGetDiffContent(option.Content, git2Accessor, entry, diffPaths))
                    continue;

                // 只針對特定的項目。
                switch (entry.EntryMode)
                {
                    // 符號連結檔案
                    case eTreeEntryTargetMode.SymbolicLink:
                    // 子模組
                    case eTreeEntryTargetMode.GitLink:
                        // Symbolic links and submodule links are skipped.
                        continue;
                }

                // 建立一個隨機的暫存資料夾
                using (var folder = new RandomTempFolder(""))
                {
                    // "a" holds the start revision's copy and "b" the current working-copy file or
                    // folder.
                    FileBrowserUtility.CreateDirectory(folder.Folder, FileAttributes.Directory);

                    // 差異比較所在資料夾
                    string srcFolder = FileBrowserUtility.PathCombine(folder.Folder, "a"),
                             destFolder = FileBrowserUtility.PathCombine(folder.Folder, "b");

                    FileBrowserUtility.CreateDirectory(srcFolder, FileAttributes.Directory);
                    FileBrowserUtility.CreateDirectory(destFolder, FileAttributes.Directory);

                    //實際的差異比較檔案來源。
                    var srcPath = FileBrowserUtility.PathCombine(srcFolder, entry.RelPath);

                    try
                    {
                        List<string> exportedFilesTemp;

                        // The old side is exported at StartIdentity, not HEAD, which is the only
                        // difference from the plain working-copy diff. An absent tree entry leaves
                        // "a" empty.
                        if (!git2Accessor.File.Export(new FileExportHandler()
                        {
                            DestDir = srcFolder,
                            PathSpec = entry.RelPath,
                            GitIdentity = option.StartIdentity.Identity,
                        }, out exportedFilesTemp))
                            throw new GitExportFileFailException();

                        diffPaths.AddRange(exportedFilesTemp.Select(o => FileBrowserUtility.GetRelativePath(srcFolder, o)));
                    }
                    catch (TreeEntryNotFoundException)
                    {
                        // 處於 尚未推送 初次 Commit 檔次上不存在。
                    }
                    // The working-copy source for a renamed or copied entry is its CopyFromRelPath
                    // under the workspace, matching destPath. If nothing exists on disk, "b" stays
                    // empty and the comparison shows a removal.
                    var destTempFile = (entry.IsRenamed || entry.IsCopied ?
                                            FileBrowserUtility.PathCombine(git2Accessor.GitWorkspace, entry.CopyFromRelPath) : entry.FullPath);

                    //實際的差異比較檔案來源。
                    var destPath = (entry.IsRenamed || entry.IsCopied ? 
                                            FileBrowserUtility.PathCombine(destFolder, entry.CopyFromRelPath) :
                                            FileBrowserUtility.PathCombine(destFolder, entry.RelPath));

                    // 將工作區的資料夾或檔案複製至比較目錄
                    if (entry.IsDirectory && Directory.Exists(destTempFile))
                        FileBrowserUtility.CopyDirectory(destTempFile, destPath, false);
                    else if (File.Exists(destTempFile))
                        FileBrowserUtility.CopyFile(destTempFile, destPath, true);

                    // A cancel returns false along with a reader over the diff text gathered up to
                    // and including this entry.
                    if (!GenerateDiffContent(option, git2Accessor, entry, ms, folder.Folder, srcFolder, destFolder, srcPath, destPath))
                    {
                        ms.Position = 0;
                        sr = new StreamReader(ms, new UTF8Encoding(false), true);

                        return false;
                    }
                }
            }
            // The finished buffer is rewound and wrapped as UTF-8 with BOM detection before
            // returning true.
            ms.Position = 0;
            sr = new StreamReader(ms, new UTF8Encoding(false), true);

            return true;
        }
        #endregion
    }
}
