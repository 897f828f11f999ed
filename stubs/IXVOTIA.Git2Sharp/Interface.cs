// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): the accessor interface and
// the read-only info records it hands out. The work behind them is handed on to LibGit2Sharp 0.32.0
// (see Accessor.cs).
using System;
using System.Collections.Generic;
using IXVOTIA.Git2Sharp.Accessor;
using IXVOTIA.Git2Sharp.Enum;

namespace IXVOTIA.Git2Sharp.Interface
{
    /// <summary>An open repository. Dispose it to release the LibGit2Sharp handle.</summary>
    public interface IGit2Accessor : IDisposable
    {
        /// <summary>The working directory given when the accessor was opened (the repository folder for bare ones).</summary>
        string GitWorkspace { get; }
        /// <summary>The .git folder (or bare repository folder).</summary>
        string GitDirectory { get; }
        /// <summary>HEAD.</summary>
        Git2References Reference { get; }
        /// <summary>Remotes, fetch and push.</summary>
        Git2Remotes Remote { get; }
        /// <summary>Branches, merge, checkout.</summary>
        Git2Branches Branch { get; }
        /// <summary>Tags.</summary>
        Git2Tags Tag { get; }
        /// <summary>Commits: log, create, reset.</summary>
        Git2Commits Commit { get; }
        /// <summary>Revision checkout and reset.</summary>
        Git2Revisions Revision { get; }
        /// <summary>Working tree status.</summary>
        Git2Status Status { get; }
        /// <summary>Index and file operations.</summary>
        Git2Files File { get; }
        /// <summary>Tree and working tree diffs.</summary>
        Git2Diffs Diff { get; }
        /// <summary>Repository state and conflicts.</summary>
        Git2Info Info { get; }
        /// <summary>Rebase.</summary>
        Git2Rebase Rebase { get; }
        /// <summary>Stash.</summary>
        Git2Stashes Stash { get; }
    }

    /// <summary>A set of status or diff records.</summary>
    public interface IGit2StatusCollection
    {
        /// <summary>The records, in the order LibGit2Sharp reported them.</summary>
        List<IGit2StatusInfo> Infos { get; }
        /// <summary>Number of records.</summary>
        int Count { get; }
        /// <summary>The record whose <see cref="IGit2StatusInfo.SourcePath"/> equals the path, or null.</summary>
        IGit2StatusInfo GetInfo(string sourcePath);
        /// <summary>Appends a record.</summary>
        void Add(IGit2StatusInfo info);
    }

    /// <summary>One status or diff record.</summary>
    public interface IGit2StatusInfo
    {
        /// <summary>Repository-relative path ('/' separated); for renames and copies in diffs, the old side.</summary>
        string SourcePath { get; }
        /// <summary>The other end of a rename or copy (the new side), otherwise null.</summary>
        string TargetPath { get; }
        /// <summary>Status bits.</summary>
        eFileStatus Status { get; }
        /// <summary>Tree entry mode.</summary>
        eTreeEntryMode EntryMode { get; }
    }

    /// <summary>A configured remote.</summary>
    public interface IGit2RemoteInfo
    {
        /// <summary>Remote name.</summary>
        string Name { get; }
        /// <summary>Fetch URL.</summary>
        string FetchUrl { get; }
        /// <summary>Push URL (the fetch URL when none is set).</summary>
        string PushUrl { get; }
    }

    /// <summary>A local or remote-tracking branch, or the detached HEAD.</summary>
    public interface IGit2BranchInfo
    {
        /// <summary>Friendly name ("dev", "origin/dev").</summary>
        string Name { get; }
        /// <summary>Canonical name ("refs/heads/dev"); "HEAD" for a detached HEAD.</summary>
        string CanonicalName { get; }
        /// <summary>Tip commit id, null when unborn.</summary>
        string CommitSha { get; }
        /// <summary>True for local branches.</summary>
        bool IsLocal { get; }
        /// <summary>True when an upstream is configured.</summary>
        bool IsTracking { get; }
        /// <summary>True when HEAD points at this branch.</summary>
        bool IsCurrentRepositoryHead { get; }
        /// <summary>True for the detached HEAD record.</summary>
        bool IsDetachedHEAD { get; }
        /// <summary>The remote of a remote-tracking branch, or of the upstream of a local one.</summary>
        string RemoteName { get; }
        /// <summary>The upstream branch, or null.</summary>
        IGit2BranchInfo TrackedBranchInfo { get; }
    }

    /// <summary>A tag.</summary>
    public interface IGit2TagInfo
    {
        /// <summary>Short name.</summary>
        string Name { get; }
        /// <summary>Canonical name ("refs/tags/x").</summary>
        string CanonicalName { get; }
        /// <summary>Id of the commit the tag points at (peeled).</summary>
        string CommitSha { get; }
        /// <summary>True for annotated tags.</summary>
        bool IsAnnotated { get; }
        /// <summary>Annotation message, or null.</summary>
        string Message { get; }
        /// <summary>Annotation tagger, or null.</summary>
        IGit2SignatureInfo TagAnnotationTagger { get; }
    }

    /// <summary>A commit.</summary>
    public interface IGit2LogInfo
    {
        /// <summary>Commit id.</summary>
        string HashCode { get; }
        /// <summary>Parent ids, first parent first.</summary>
        IEnumerable<string> ParentsHash { get; }
        /// <summary>Author name.</summary>
        string Author { get; }
        /// <summary>Full message.</summary>
        string CommitMessage { get; }
        /// <summary>Committer date in UTC.</summary>
        DateTime CommiterUTCDate { get; }
        /// <summary>Author signature.</summary>
        IGit2SignatureInfo SignatureAuthor { get; }
        /// <summary>Committer signature.</summary>
        IGit2SignatureInfo SignatureCommitter { get; }
        /// <summary>Changes against the first parent, when requested (NameStatus), otherwise null.</summary>
        IGit2StatusCollection StatusCollection { get; }
    }

    /// <summary>A signature.</summary>
    public interface IGit2SignatureInfo
    {
        /// <summary>Name.</summary>
        string Name { get; }
        /// <summary>E-mail.</summary>
        string Email { get; }
        /// <summary>Date.</summary>
        DateTimeOffset When { get; }
    }
}
