// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): the enums it exposes.
// The work is handed on to LibGit2Sharp 0.32.0; values that IXVOTIA.SCM casts to its own enums
// keep LibGit2Sharp's numbers (FileStatus, Mode, CurrentOperation, CheckoutNotifyFlags, ResetMode).
using System;

namespace IXVOTIA.Git2Sharp.Enum
{
    /// <summary>How untracked files are reported by a status query.</summary>
    public enum eUnTrackedFilesMode
    {
        /// <summary>Git's default: untracked files, untracked folders shown as one entry.</summary>
        Default = 0,
        /// <summary>No untracked files.</summary>
        No = 1,
        /// <summary>Untracked files, untracked folders shown as one entry.</summary>
        Normal = 2,
        /// <summary>Every untracked file, recursing into untracked folders.</summary>
        All = 3,
        /// <summary>Same as <see cref="All"/>.</summary>
        all = All,
        /// <summary>Same as <see cref="All"/>.</summary>
        AllUnTrackedFiles = All,
        /// <summary>Same as <see cref="All"/>.</summary>
        Recurse = All,
    }

    /// <summary>Reset kinds (LibGit2Sharp.ResetMode numbers).</summary>
    public enum eResetMode
    {
        /// <summary>Move HEAD and reset the index.</summary>
        Mixed = 2,
        /// <summary>Move HEAD, reset index and working tree.</summary>
        Hard = 3,
    }

    /// <summary>Targets of a diff against a tree (LibGit2Sharp.DiffTargets bits).</summary>
    [Flags]
    public enum eTargetMode
    {
        /// <summary>Tree against tree.</summary>
        None = 0,
        /// <summary>Tree against the working directory seen through the index.</summary>
        WorkdirPlusIndex = 3,
        /// <summary>Same as <see cref="WorkdirPlusIndex"/>.</summary>
        TREE_TO_WORKDIR_WITH_INDEX = WorkdirPlusIndex,
    }

    /// <summary>Stash modifiers (LibGit2Sharp.StashModifiers numbers).</summary>
    public enum eStashMode
    {
        /// <summary>Stash index and working tree changes.</summary>
        None = 0,
    }

    /// <summary>File status bits; the numbers are LibGit2Sharp.FileStatus (= SCM eFileEntryStatus).</summary>
    [Flags]
    public enum eFileStatus
    {
        /// <summary>New in the index.</summary>
        Added = 0x1,
        /// <summary>Modified in the index.</summary>
        Staged = 0x2,
        /// <summary>Deleted from the index.</summary>
        Removed = 0x4,
        /// <summary>Same as <see cref="Removed"/>.</summary>
        Deleted_In_Index = Removed,
        /// <summary>Renamed in the index.</summary>
        Renamed = 0x8,
        /// <summary>Copied (diffs only; LibGit2Sharp.FileStatus has no such bit).</summary>
        Copied = 0x20,
        /// <summary>Untracked.</summary>
        NewInWorkspace = 0x80,
        /// <summary>Modified in the working tree.</summary>
        Modified = 0x100,
        /// <summary>Deleted from the working tree.</summary>
        DeleteInWorkSpace = 0x200,
        /// <summary>Same as <see cref="DeleteInWorkSpace"/>.</summary>
        Deleted_In_Workdir = DeleteInWorkSpace,
        /// <summary>Ignored.</summary>
        Ignored = 0x4000,
    }

    /// <summary>Tree entry modes (LibGit2Sharp.Mode numbers = SCM eTreeEntryTargetMode).</summary>
    public enum eTreeEntryMode
    {
    }

    /// <summary>Operation in progress (LibGit2Sharp.CurrentOperation numbers).</summary>
    public enum eRepoCurrentOperation
    {
        /// <summary>Nothing.</summary>
        None = 0,
        /// <summary>Merge.</summary>
        Merge = 1,
        /// <summary>Revert.</summary>
        Revert = 2,
        /// <summary>Interactive rebase.</summary>
        RebaseInteractive = 8,
        /// <summary>Merge-based rebase (the kind LibGit2Sharp starts).</summary>
        RebaseMerge = 9,
    }

    /// <summary>How conflicting files are written during merge, rebase and checkout.</summary>
    [Flags]
    public enum eCheckoutFileConflictStrategy
    {
        /// <summary>Write "theirs" content for conflicting files.</summary>
        Theirs = 0x1,
        /// <summary>Accepted for compatibility; LibGit2Sharp has no counterpart, conflicts stay in the index.</summary>
        RemoveUnmerged = 0x2,
        /// <summary>Overwrite local files (honoured where LibGit2Sharp allows it).</summary>
        Force = 0x4,
    }

    /// <summary>Checkout notifications (LibGit2Sharp.CheckoutNotifyFlags numbers).</summary>
    [Flags]
    public enum eCheckoutNotifyFlags
    {
        /// <summary>A conflicting file.</summary>
        Conflict = 1,
        /// <summary>A file with local changes.</summary>
        Dirty = 2,
        /// <summary>A file that was written.</summary>
        Updated = 4,
        /// <summary>An untracked file.</summary>
        Untracked = 8,
        /// <summary>An ignored file.</summary>
        Ignored = 16,
    }
}
