using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVOTIA.Common.Utility;
using IXVOTIA.Common.Utility.Glob;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.MergeEventArgs;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using SharpSvn;

namespace IXVOTIA.SCM.Client.APIs
{
    /// <summary>
    /// Presents a file system entry.
    /// </summary>
    public class FileSystemEntry : IFileSystemEntry
    {
        /// <summary>
        /// Backing field of <see cref="RelPath"/>
        /// </summary>
        private string path;

        /// <summary>
        /// Backing field of <see cref="FullPath"/>
        /// </summary>
        private string fullpath;

        /// <summary>
        /// Backing field of <see cref="CopyFromRelPath"/>
        /// </summary>
        private string copyFromPath;

        /// <summary>
        /// Backing field of <see cref="IsDirectory"/>
        /// </summary>
        private bool isDirectory;

        /// <summary>
        /// Creates a  file system entry.
        /// </summary>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <param name="fullpath">
        ///     The full path.
        /// </param>
        /// <param name="isDir">
        ///     Specifies whether it is a directory.
        /// </param>
        /// <param name="status">
        ///     The status.
        /// </param>
        /// <param name="mode">
        ///     The mode.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateEntry(string root, string fullpath, bool isDir, eFileEntryStatus status, eTreeEntryTargetMode? mode = null)
        {
            return new FileSystemEntry(root, fullpath, isDir, status, mode);
        }

        /// <summary>
        /// Creates a normal file entry.
        /// </summary>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <param name="fullpath">
        ///     The full path.
        /// </param>
        /// <param name="isDir">
        ///     Specifies whether it is a directory.
        /// </param>
        /// <param name="mode">
        ///     The mode.  The default value is <see cref="eTreeEntryTargetMode.NonExecutableFile"/>.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateNormalEntry(string root, string fullpath, bool isDir, eTreeEntryTargetMode? mode = eTreeEntryTargetMode.NonExecutableFile)
        {
            return CreateEntry(root, fullpath, isDir, eFileEntryStatus.Normal, mode);
        }

        /// <summary>
        /// Creates a normal file entry, a directory one when <paramref name="fullpath"/> is an
        /// existing directory.
        /// </summary>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <param name="fullpath">
        ///     The full path. A path that does not exist gives a file entry.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateNormalEntry(string root, string fullpath)
        {
            return CreateNormalEntry(root, fullpath, Directory.Exists(fullpath));
        }

        /// <summary>
        /// Creates a added file entry.
        /// </summary>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <param name="fullpath">
        ///     The full path.
        /// </param>
        /// <param name="isDir">
        ///     Specifies whether it is a directory.
        /// </param>
        /// <param name="mode">
        ///     The mode.  The default value is <see cref="eTreeEntryTargetMode.NonExecutableFile"/>.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateAddedEntry(string root, string fullpath, bool isDir, eTreeEntryTargetMode? mode = eTreeEntryTargetMode.NonExecutableFile)
        {
            return CreateEntry(root, fullpath, isDir, eFileEntryStatus.Added, mode);
        }

        /// <summary>
        /// Creates a conflicted file entry.
        /// </summary>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <param name="fullpath">
        ///     The full path.
        /// </param>
        /// <param name="isDir">
        ///     Specifies whether it is a directory.
        /// </param>
        /// <param name="mode">
        ///     The mode.  The default value is <see cref="eTreeEntryTargetMode.NonExecutableFile"/>.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateConflictedEntry(string root, string fullpath, bool isDir, eTreeEntryTargetMode? mode = eTreeEntryTargetMode.NonExecutableFile)
        {
            return CreateEntry(root, fullpath, isDir, eFileEntryStatus.Conflicted, mode);
        }

        /// <summary>
        /// Crerates a <see cref="FileSystemEntry"/> from <see cref="IGit2StatusInfo"/>.
        /// </summary>
        /// <param name="info">
        ///     The status information.
        /// </param>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateFileSystemEntry(IGit2StatusInfo info, string root)
        {
            if (info == null)
            {
                throw new ArgumentNullException(CallerUtility<IGit2StatusInfo>.GetMemberName(() => info));
            }

            if (string.IsNullOrEmpty(root))
            {
                throw new ArgumentNullException(CallerUtility<string>.GetMemberName(() => root));
            }

            // Git status codes are cast straight onto eFileEntryStatus, so the two enums must keep
            // the same flag values. An empty TargetPath is mapped to null, and the CopyFromRelPath
            // setter then stores it as an empty string, never null.
            return new FileSystemEntry(root, FileBrowserUtility.PathCombine(root, info.SourcePath), false, (eFileEntryStatus)info.Status)
            {
                EntryMode = (eTreeEntryTargetMode?)info.EntryMode,
                CopyFromRelPath = !string.IsNullOrEmpty(info.TargetPath) ? info.TargetPath : null
            };
        }

        /// <summary>
        /// Crerates a <see cref="FileSystemEntry"/> from <see cref="MergeCheckoutNotify"/>.
        /// </summary>
        /// <param name="info">
        ///     The merge checkout notify.
        /// </param>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateFileSystemEntry(MergeCheckoutNotify info, string root)
        {
            if (info == null)
            {
                throw new ArgumentNullException(CallerUtility<MergeCheckoutNotify>.GetMemberName(() => info));
            }

            if (string.IsNullOrEmpty(root))
            {
                throw new ArgumentNullException(CallerUtility<string>.GetMemberName(() => root));
            }

            // Every checkout notification starts as a Normal, non-executable, non-directory entry.
            // Notify flags outside the cases below leave it Normal.
            FileSystemEntry entry = new FileSystemEntry(root, FileBrowserUtility.PathCombine(root, info.PathSpec), false, eFileEntryStatus.Normal, eTreeEntryTargetMode.NonExecutableFile);

            // The switch compares the whole flag value, so a notification carrying two flags at
            // once matches no case and stays Normal.
            switch (info.NotifyFlags)
            {
                case eCheckoutNotifyFlags.Conflict:
                    entry.Status = eFileEntryStatus.Conflicted;
                    break;
                case eCheckoutNotifyFlags.Dirty:
                    // A dirty file is reported as both staged and modified, so IsModified and
                    // IsUnstaged are both true for it.
                    entry.Status = eFileEntryStatus.Staged | eFileEntryStatus.Modified;
                    break;
                case eCheckoutNotifyFlags.Ignored:
                    entry.Status = eFileEntryStatus.Ignored;
                    break;
                case eCheckoutNotifyFlags.Untracked:
                    entry.Status = eFileEntryStatus.Untracked;
                    break;
                case eCheckoutNotifyFlags.Updated:
                    entry.Status = eFileEntryStatus.Staged;
                    break;
            }

            return entry;
        }

        /// <summary>
        /// Creates a <see cref="FileSystemEntry"/> from <see cref="SvnStatusEventArgs"/>.
        /// </summary>
        /// <param name="args">
        ///     The svn status notify.
        /// </param>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateFileSystemEntry(SvnStatusEventArgs args, string root)
        {
            if (args == null)
            {
                throw new ArgumentNullException(CallerUtility<SvnStatusEventArgs>.GetMemberName(() => args));
            }

            if (string.IsNullOrEmpty(root))
            {
                throw new ArgumentNullException(CallerUtility<string>.GetMemberName(() => root));
            }

            // The file system is checked too, so an unversioned directory with no node kind is
            // still marked as a directory.
            FileSystemEntry entry = new FileSystemEntry(root, args.FullPath, args.NodeKind == SvnNodeKind.Directory || Directory.Exists(args.FullPath));

            //node mode...
            switch (args.NodeKind)
            {
                case SvnNodeKind.Directory:
                    entry.EntryMode = eTreeEntryTargetMode.Directory;
                    break;
                case SvnNodeKind.File:
                    entry.EntryMode = eTreeEntryTargetMode.NonExecutableFile;
                    break;
                case SvnNodeKind.SymbolicLink:
                    entry.EntryMode = eTreeEntryTargetMode.SymbolicLink;
                    break;
                default:
                    // An unversioned or absent node keeps a null EntryMode, so IsDirectory falls
                    // back to the flag passed to the constructor.
                    if (args.LocalNodeStatus != SvnStatus.NotVersioned && args.LocalNodeStatus != SvnStatus.None)
                    {
                        entry.EntryMode = (Directory.Exists(args.FullPath) ? eTreeEntryTargetMode.Directory : eTreeEntryTargetMode.NonExecutableFile);
                    }

                    break;
            }

            // Property changes are gathered before the node status so that both can be set
            // together. The None case below replaces everything with Nonexistent, dropping any
            // PropertyChanged flag.
            var status = eFileEntryStatus.Normal;

            if ((args.LocalPropertyStatus != SvnStatus.None) && (args.LocalPropertyStatus != SvnStatus.Normal))
            {
                status |= eFileEntryStatus.PropertyChanged;
            }

            //node status...
            switch (args.LocalNodeStatus)
            {
                case SvnStatus.Added:
                    status |= eFileEntryStatus.Added;
                    break;
                case SvnStatus.Modified:
                    // A modified directory, or a node whose change is only in its properties,
                    // gains no Staged flag. Only a modified file's text sets it.
                    if (!entry.IsDirectory && args.LocalTextStatus == SvnStatus.Modified)
                    {
                        status |= eFileEntryStatus.Staged;
                    }

                    break;
                case SvnStatus.Replaced:
                    // An SVN replace is mapped to a rename so that IsRenamed and CopyFromRelPath
                    // work the same way as they do for Git.
                    status |= eFileEntryStatus.RenamedInIndex;
                    break;
                case SvnStatus.Deleted:
                // A missing working file is treated as deleted, not as Missing, so IsUnstaged
                // stays false for it.
                case SvnStatus.Missing:
                    status |= eFileEntryStatus.Deleted;
                    break;
                case SvnStatus.NotVersioned:
                    status |= eFileEntryStatus.Untracked;
                    break;
                case SvnStatus.Conflicted:
                    status |= eFileEntryStatus.Conflicted;
                    break;
                case SvnStatus.Ignored:
                    status |= eFileEntryStatus.Ignored;
                    break;
                case SvnStatus.None:
                    status = eFileEntryStatus.Nonexistent;
                    break;
            }

            entry.Status = status;

            if (args.LocalNodeStatus == SvnStatus.Replaced)
            {
                // MovedFrom may be absolute or already relative. Only an absolute path is made
                // relative to root.
                entry.CopyFromRelPath = Path.IsPathRooted(args.MovedFrom) ? FileBrowserUtility.GetRelativePath(root, args.MovedFrom) : args.MovedFrom;
            }

            return entry;
        }

        /// <summary>
        /// Creates a <see cref="FileSystemEntry"/> from <see cref="SvnChangeItem"/>.
        /// </summary>
        /// <param name="change">
        ///     The <see cref="SvnChangeItem"/>.
        /// </param>
        /// <param name="rootInfo">
        ///     The svn root info.
        /// </param>
        /// <param name="repoUri">
        ///     The repository url.
        /// </param>
        /// <param name="root">
        ///     The root directory.
        /// </param>
        /// <returns>
        ///     The new instance of <see cref="FileSystemEntry"/>.
        /// </returns>
        internal static FileSystemEntry CreateFileSystemEntry(SvnChangeItem change, SvnInfoEventArgs rootInfo, string repoUri, string root)
        {
            if (change == null)
            {
                throw new ArgumentNullException(CallerUtility<SvnChangeItem>.GetMemberName(() => change));
            }

            if (rootInfo == null)
            {
                throw new ArgumentNullException(CallerUtility<SvnInfoEventArgs>.GetMemberName(() => rootInfo));
            }

            if (string.IsNullOrEmpty(repoUri))
            {
                throw new ArgumentNullException(CallerUtility<string>.GetMemberName(() => repoUri));
            }

            if (string.IsNullOrEmpty(root))
            {
                throw new ArgumentNullException(CallerUtility<string>.GetMemberName(() => root));
            }

            // Both paths are resolved against repoUri, while the relative path is taken against
            // rootInfo.Uri. The root URI must therefore lie inside the same repository.
            Uri changeUri = UrlUtility.CombineUri(repoUri, change.Path);
            Uri copyFromUri = string.IsNullOrEmpty(change.CopyFromPath) ? null : UrlUtility.CombineUri(repoUri, change.CopyFromPath);

            //check whether the specified change is under the root...
            if (!UrlUtility.IsUnder(rootInfo.Uri, changeUri) && !UrlUtility.IsSameUri(rootInfo.Uri, changeUri))
            {
                // A change outside the working root yields null instead of an entry, so callers
                // must filter out nulls.
                return null;
            }

            string relativePath = UrlUtility.GetRelative(rootInfo.Uri, changeUri);
            FileSystemEntry entry = new FileSystemEntry(root, FileBrowserUtility.PathCombine(root, relativePath), change.NodeKind == SvnNodeKind.Directory);
            if (copyFromUri != null)
            {
                // The copy source is stored relative to the root, through the setter's slash
                // conversion, like the relative path the Git and replace cases store.
                entry.CopyFromRelPath = UrlUtility.GetRelative(rootInfo.Uri, copyFromUri);
            }

            //node mode...
            switch (change.NodeKind)
            {
                case SvnNodeKind.Directory:
                    entry.EntryMode = eTreeEntryTargetMode.Directory;
                    break;
                case SvnNodeKind.File:
                    entry.EntryMode = eTreeEntryTargetMode.NonExecutableFile;
                    break;
                case SvnNodeKind.SymbolicLink:
                    entry.EntryMode = eTreeEntryTargetMode.SymbolicLink;
                    break;
            }

            switch (change.Action)
            {
                case SvnChangeAction.Add:
                    entry.Status |= eFileEntryStatus.Added;
                    break;
                case SvnChangeAction.Modify:
                    // ContentModified is compared with true so that a null value counts as not
                    // modified.
                    if (change.ContentModified == true)
                    {
                        entry.Status |= eFileEntryStatus.Staged;
                    }

                    break;
                case SvnChangeAction.Replace:
                    entry.Status |= eFileEntryStatus.RenamedInIndex;
                    break;
                case SvnChangeAction.Delete:
                    entry.Status |= eFileEntryStatus.Deleted;
                    break;
            }

            //property modified...
            if (change.PropertiesModified == true)
            {
                entry.Status |= eFileEntryStatus.PropertyChanged;
            }

            return entry;
        }

        /// <summary>
        /// Gets the conflicted entries from <paramref name="entries"/>
        /// </summary>
        /// <param name="entries">
        ///     The input enumerable object.
        /// </param>
        /// <returns>
        ///     The conflicted entries.
        /// </returns>
        internal static IReadOnlyCollection<IFileSystemEntry> GetConflicts(IEnumerable<IFileSystemEntry> entries)
        {
            if (entries == null)
            {
                throw new ArgumentNullException(CallerUtility<IEnumerable<IFileSystemEntry>>.GetMemberName(() => entries));
            }

            return entries.Where(e => e.IsConflicted).ToArray();
        }

        /// <summary>
        /// Gets the uncommited entries from <paramref name="entries"/>.
        /// </summary>
        /// <param name="entries">
        ///     The input enumerable object.
        /// </param>
        /// <param name="skipCatalogFile">
        ///     true if skips the catalog file. Otherwise, false.
        /// </param>
        /// <returns>
        ///     The uncommited entries.
        /// </returns>
        internal static IReadOnlyCollection<IFileSystemEntry> GetUncommitedEntries(IEnumerable<IFileSystemEntry> entries, bool skipCatalogFile = true)
        {
            if (entries == null)
            {
                throw new ArgumentNullException(CallerUtility<IEnumerable<IFileSystemEntry>>.GetMemberName(() => entries));
            }

            // Catalog files are matched by *.ifc and *.pfc, checked against the relative path.
            GlobRules globs = new GlobRules(new[] { "*.ifc", "*.pfc" });
            // The non-short-circuit & means IsMatch runs even when skipCatalogFile is false. With
            // skipCatalogFile false, every entry is kept when it has any of the listed change
            // flags. Conflicted, untracked and ignored entries are left out.
            return entries.Where(e => !(globs.IsMatch(e.RelPath) & skipCatalogFile) ? e.Status.HasFlag(eFileEntryStatus.Added) ||
                                        e.Status.HasFlag(eFileEntryStatus.Staged) ||
                                        e.Status.HasFlag(eFileEntryStatus.Deleted) ||
                                        e.Status.HasFlag(eFileEntryStatus.RenamedInIndex) ||
                                        e.Status.HasFlag(eFileEntryStatus.TypeChangeInIndex) ||
                                        e.Status.HasFlag(eFileEntryStatus.Modified) ||
                                        e.Status.HasFlag(eFileEntryStatus.Missing) ||
                                        e.Status.HasFlag(eFileEntryStatus.TypeChangeInWorkdir) ||
                                        e.Status.HasFlag(eFileEntryStatus.PropertyChanged) : false).ToArray();
        }

        /// <summary>
        /// Gets the related path.
        /// </summary>
        public string RelPath
        {
            get { return path; }
            // Null and empty are both stored as an empty string, so RelPath is never null after a
            // set.
            internal set { path = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        /// <summary>
        /// Gets the full path.
        /// </summary>
        public string FullPath
        {
            get { return fullpath; }
            internal set { fullpath = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        /// <summary>
        /// Gets the relative path of copy from.
        /// </summary>
        public string CopyFromRelPath
        {
            get { return copyFromPath; }
            internal set { copyFromPath = string.IsNullOrEmpty(value) ? string.Empty : value.CovertSlashType(); }
        }

        /// <summary>
        /// Gets the <see cref="eFileEntryStatus"/>.
        /// </summary>
        public eFileEntryStatus Status { get; internal set; }

        /// <summary>
        /// Gets the status of the sibling.
        /// The default value is <see langword="null"/> if does not specify the status.
        /// </summary>
        public eFileEntryStatus? ChildStatus { get; internal set; }

        /// <summary>
        /// Gets the target mode.
        /// </summary>
        public eTreeEntryTargetMode? EntryMode { get; internal set; }

        /// <summary>
        /// For a symlink, the result may be null.  The symlink may be wrong or there is no file system permission to detect the type of symlink.
        /// In both cases, the program detect the target type via file system. If the object is a directory, the return value will be true.
        /// </summary>
        public bool IsDirectory
        {
            get
            {
                if (EntryMode != null)
                {
                    // A Git submodule counts as a directory. A symlink counts as one only when its
                    // target exists as a directory on disk at the moment it is read, so the result
                    // can change between calls.
                    if (EntryMode.Value.HasFlag(eTreeEntryTargetMode.Directory) || EntryMode.Value.HasFlag(eTreeEntryTargetMode.GitLink) || (EntryMode.Value.HasFlag(eTreeEntryTargetMode.SymbolicLink) && Directory.Exists(FullPath)))
                    {
                        return true;
                    }
                }

                // If no mode flag proves a directory, the value given at construction is used.
                return isDirectory;
            }
            internal set { isDirectory = value; }
        }

        /// <summary>
        /// Gets the value indicating whether this file is new.
        /// </summary>
        public bool IsAdded
        {
            get { return Status.HasFlag(eFileEntryStatus.Added); }
        }

        /// <summary>
        /// Gets the value indicating whether this file has deleted.
        /// </summary>
        public bool IsDeleted
        {
            // Deleted and Missing both count as deleted. IsRenamed, IsCopied and IsModified check
            // this first and return false for a deleted entry.
            get { return Status.HasFlag(eFileEntryStatus.Deleted) || Status.HasFlag(eFileEntryStatus.Missing); }
        }

        /// <summary>
        /// Gets the value indicating whether this file is renamed.
        /// </summary>
        public bool IsRenamed
        {
            get
            {
                if (IsDeleted)
                {
                    return false;
                }

                return Status.HasFlag(eFileEntryStatus.RenamedInIndex) || Status.HasFlag(eFileEntryStatus.RenamedInWorkdir);
            }
        }

        /// <summary>
        /// Gets the value indicating whether this file is copied.
        /// </summary>
        public bool IsCopied
        {
            get
            {
                if (IsDeleted)
                {
                    return false;
                }

                return Status.HasFlag(eFileEntryStatus.CopiedInIndex);
            }
        }

        /// <summary>
        /// Gets the value indicating whether this file is modified.
        /// </summary>
        public bool IsModified
        {
            get
            {
                // An added entry that is also staged is not reported as modified.
                if (this.IsAdded || this.IsDeleted)
                {
                    return false;
                }

                return Status.HasFlag(eFileEntryStatus.Staged) || Status.HasFlag(eFileEntryStatus.Modified);
            }
        }

        /// <summary>
        /// Gets the value indicating whether this file is conflicted.
        /// </summary>
        public bool IsConflicted
        {
            get { return Status.HasFlag(eFileEntryStatus.Conflicted); }
        }

        /// <summary>
        /// Gets the value indicating whether this file is untracked.
        /// </summary>
        public bool IsUntracked
        {
            // Exact equality is used here, so an untracked entry that also has any other flag is
            // not treated as untracked.
            get { return Status == eFileEntryStatus.Untracked; }
        }

        /// <summary>
        /// Gets the value indicating whether this file is unstaged.
        /// </summary>
        public bool IsUnstaged
        {
            get { return Status.HasFlag(eFileEntryStatus.Modified) || Status.HasFlag(eFileEntryStatus.Missing) || Status.HasFlag(eFileEntryStatus.TypeChangeInWorkdir); }
        }

        /// <summary>
        /// Gets the value indicating whether this file is ignored.
        /// </summary>
        public bool IsIgnored
        {
            // This also uses exact equality, unlike the HasFlag checks used elsewhere.
            get { return Status == eFileEntryStatus.Ignored; }
        }

        /// <summary>
        /// Gets the value indicating whether this file is property changed.
        /// </summary>
        public bool IsPropertyChanged
        {
            // Exact equality means an entry with both a property change and a content change reads
            // false here, even though it has the PropertyChanged flag.
            get { return Status == eFileEntryStatus.PropertyChanged; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEntry"/> class.
        /// </summary>
        /// <param name="root">
        ///     The root path.
        /// </param>
        /// <param name="path">
        ///     The file system path.
        /// </param>
        /// <param name="isDir">
        ///     true if the instance is directory. Otherwise, false.
        /// </param>
        private FileSystemEntry(string root, string path, bool isDir)
        {
            // RelPath is computed from the path as given, before the slash conversion done by the
            // FullPath setter.
            RelPath = FileBrowserUtility.GetRelativePath(root, path);
            FullPath = path;
            IsDirectory = isDir;
            Status = eFileEntryStatus.Normal;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemEntry"/> class.
        /// </summary>
        /// <param name="root">
        ///     The root path.
        /// </param>
        /// <param name="path">
        ///     The file system path.
        /// </param>
        /// <param name="isDir">
        ///     true if the instance is directory. Otherwise, false.
        /// </param>
        /// <param name="status">
        ///     The file status.
        /// </param>
        /// <param name="mode">
        ///     The entry mode.
        /// </param>
        private FileSystemEntry(string root, string path, bool isDir, eFileEntryStatus status, eTreeEntryTargetMode? mode = null)
            : this(root, path, isDir)
        {
            this.Status = status;
            this.EntryMode = mode;
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(RelPath))
            {
                // An entry at the root itself has an empty RelPath and falls back to the type
                // name.
                return base.ToString();
            }

            return RelPath;
        }
    }
}
