// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): the handler (argument)
// objects, their event arguments and the repository state record. Their events are raised from
// LibGit2Sharp 0.32.0 callbacks by the accessor (Accessor.cs); a Cancel set by a listener stops
// the LibGit2Sharp operation.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXVOTIA.Git2Sharp.Enum;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.MergeEventArgs;

namespace IXVOTIA.Git2Sharp.Unit.GitStruct.Handler
{
    #region Event arguments

    /// <summary>A file about to be written by a clone checkout (Started) or just written.</summary>
    public class CloneEventArgs : CancelEventArgs
    {
        /// <summary>True before the file is written (cancellable), false after.</summary>
        public bool Started { get; internal set; }
        /// <summary>Repository-relative path.</summary>
        public string PathSpec { get; internal set; }
    }

    /// <summary>Object transfer counters (LibGit2Sharp.TransferProgress).</summary>
    public class TransferProgressInfo
    {
        /// <summary>Objects to receive.</summary>
        public int TotalObjects { get; internal set; }
        /// <summary>Objects indexed.</summary>
        public int IndexedObjects { get; internal set; }
        /// <summary>Objects received.</summary>
        public int ReceivedObjects { get; internal set; }
        /// <summary>Bytes received.</summary>
        public long ReceivedBytes { get; internal set; }
    }

    /// <summary>Remote progress text (ProgressOutput) or transfer counters (Progress).</summary>
    public class FetchEventArgs : CancelEventArgs
    {
        /// <summary>Side-band text sent by the server, or null.</summary>
        public string ProgressOutput { get; internal set; }
        /// <summary>Transfer counters, or null.</summary>
        public TransferProgressInfo Progress { get; internal set; }
    }

    /// <summary>The identity a listener fills in when git needs one.</summary>
    public class GitUserIdentity
    {
        /// <summary>User name.</summary>
        public string UserName { get; set; }
        /// <summary>E-mail (UserName@Domain is used when empty).</summary>
        public string Email { get; set; }
        /// <summary>Domain.</summary>
        public string Domain { get; set; }
    }

    /// <summary>Asks for the identity used to sign commits.</summary>
    public class UserIdentityEventArgs : System.EventArgs
    {
        /// <summary>The identity to fill in.</summary>
        public GitUserIdentity GitUserIdentity { get; } = new GitUserIdentity();
    }

    /// <summary>One status or diff record being reported.</summary>
    public class StatusInfoEventArgs : CancelEventArgs
    {
        /// <summary>The record.</summary>
        public IGit2StatusInfo Info { get; internal set; }
    }

    /// <summary>One commit being reported by a log walk.</summary>
    public class LogInfoEventArgs : CancelEventArgs
    {
        /// <summary>The commit.</summary>
        public IGit2LogInfo Log { get; internal set; }
    }

    /// <summary>One path touched by a checkout.</summary>
    public class CheckoutPathEventArgs : System.EventArgs
    {
        /// <summary>The path and what happens to it.</summary>
        public MergeCheckoutNotify CheckoutPath { get; internal set; }
    }

    /// <summary>The commits a push is about to send.</summary>
    public class PushCommitCollection
    {
        /// <summary>Commits, newest first.</summary>
        public IEnumerable<IGit2LogInfo> Logs { get; internal set; }
    }

    /// <summary>Raised once the push negotiation is done, before anything is sent.</summary>
    public class PushNegotiationEventArgs : System.EventArgs
    {
        /// <summary>The commits to send, or null when nothing new is pushed.</summary>
        public PushCommitCollection Commits { get; internal set; }
    }

    /// <summary>Push or pack-building progress (no counters).</summary>
    public class PushProgressEventArgs : System.EventArgs
    {
    }

    /// <summary>A reference the remote refused to update.</summary>
    public class PushStatusErrorInfo
    {
        /// <summary>The server's message.</summary>
        public string Message { get; internal set; }
    }

    /// <summary>Raised for every reference the remote refused.</summary>
    public class PushStatusErrorEventArgs : System.EventArgs
    {
        /// <summary>The refusal.</summary>
        public PushStatusErrorInfo Error { get; internal set; }
    }

    /// <summary>Date, author and message filters of a log walk.</summary>
    public class CommitLogGrep
    {
        /// <summary>Only commits committed at or after (UTC).</summary>
        public DateTime? Since { get; set; }
        /// <summary>Only commits committed at or before (UTC).</summary>
        public DateTime? Until { get; set; }
        /// <summary>Regular expression (or text) matched against "Name &lt;email&gt;" of the author.</summary>
        public string GrepAuthor { get; set; }
        /// <summary>Regular expression (or text) matched against the message.</summary>
        public string GrepMessage { get; set; }
    }

    #endregion

    #region Handlers

    /// <summary>Clone arguments and notifications.</summary>
    public class CloneHandler
    {
        /// <summary>Remote URL or path.</summary>
        public string Url { get; set; }
        /// <summary>User name for HTTP(S) authentication.</summary>
        public string UserName { get; set; }
        /// <summary>Password.</summary>
        public string Password { get; set; }
        /// <summary>Clone without working tree.</summary>
        public bool IsBare { get; set; }
        /// <summary>Per file of the initial checkout; Cancel stops the clone (GitCancelCloneException).</summary>
        public event EventHandler<CloneEventArgs> OnClone;
        /// <summary>Server progress text; Cancel stops the clone.</summary>
        public event EventHandler<FetchEventArgs> OnProgress;
        /// <summary>Transfer counters; Cancel stops the clone.</summary>
        public event EventHandler<FetchEventArgs> OnTransferProgress;

        internal bool RaiseClone(string path, bool started) => Git2Events.Raise(OnClone, this, new CloneEventArgs { PathSpec = path, Started = started });
        internal bool RaiseProgress(string text) => Git2Events.Raise(OnProgress, this, new FetchEventArgs { ProgressOutput = text });
        internal bool RaiseTransfer(LibGit2Sharp.TransferProgress p) => Git2Events.Raise(OnTransferProgress, this, Git2Events.Transfer(p));
    }

    /// <summary>Fetch arguments and notifications.</summary>
    public class FetchHandler
    {
        /// <summary>Remote name; empty fetches every remote.</summary>
        public string Alias { get; set; }
        /// <summary>User name.</summary>
        public string UserName { get; set; }
        /// <summary>Password.</summary>
        public string Password { get; set; }
        /// <summary>true: all tags, false: none, null: tags pointing into fetched history.</summary>
        public bool? FetchTags { get; set; }
        /// <summary>Server progress text; Cancel stops the fetch.</summary>
        public event EventHandler<FetchEventArgs> OnProgress;
        /// <summary>Transfer counters; Cancel stops the fetch.</summary>
        public event EventHandler<FetchEventArgs> OnTransferProgress;

        internal bool RaiseProgress(string text) => Git2Events.Raise(OnProgress, this, new FetchEventArgs { ProgressOutput = text });
        internal bool RaiseTransfer(LibGit2Sharp.TransferProgress p) => Git2Events.Raise(OnTransferProgress, this, Git2Events.Transfer(p));
    }

    /// <summary>Tag synchronisation arguments.</summary>
    public class TagFetchHandler
    {
        /// <summary>Remote name.</summary>
        public string Alias { get; set; }
        /// <summary>User name.</summary>
        public string UserName { get; set; }
        /// <summary>Password.</summary>
        public string Password { get; set; }
        /// <summary>When false, local tags the remote does not have are deleted.</summary>
        public bool KeepLocalTagsOnSync { get; set; }
    }

    /// <summary>Tag listing filter.</summary>
    public class TagListHandler
    {
        /// <summary>Glob (* ?) matched case-insensitively against the short or canonical name; empty lists all.</summary>
        public string SearchPattern { get; set; }
    }

    /// <summary>Status query arguments.</summary>
    public class StatusHandler
    {
        /// <summary>Paths (relative, or absolute inside the working directory) to restrict to.</summary>
        public string[] PathSpec { get; set; }
        /// <summary>Report unchanged files too.</summary>
        public bool IncludeUnaltered { get; set; }
        /// <summary>Report ignored files too.</summary>
        public bool IncludeIgnored { get; set; }
        /// <summary>How untracked files are reported.</summary>
        public eUnTrackedFilesMode UnTrackedFilesMode { get; set; }
        /// <summary>Per record; Cancel stops the query (GitOperationCanceledException).</summary>
        public event EventHandler<StatusInfoEventArgs> OnGetStatus;

        internal bool Raise(IGit2StatusInfo info) => Git2Events.Raise(OnGetStatus, this, new StatusInfoEventArgs { Info = info });
    }

    /// <summary>A path for index operations.</summary>
    public class FileHandler
    {
        /// <summary>Relative or absolute path.</summary>
        public string PathSpec { get; set; }
        /// <summary>Add: include ignored files. Remove: skip the safety checks.</summary>
        public bool IsForce { get; set; }
    }

    /// <summary>Export of a path of a revision into a folder.</summary>
    public class FileExportHandler
    {
        /// <summary>Destination folder; the path keeps its relative layout below it.</summary>
        public string DestDir { get; set; }
        /// <summary>Path to export; empty exports the whole tree.</summary>
        public string PathSpec { get; set; }
        /// <summary>Overwrite existing files (otherwise they are left alone and not listed).</summary>
        public bool Isforce { get; set; }
        /// <summary>Revision (id, reference or name); empty means HEAD.</summary>
        public string GitIdentity { get; set; }
    }

    /// <summary>A path to revert.</summary>
    public class FileRevisionHandler
    {
        /// <summary>Relative or absolute path.</summary>
        public string PathSpec { get; set; }
    }

    /// <summary>Reset arguments.</summary>
    public class CommitResetHandler
    {
        /// <summary>Target revision.</summary>
        public string GitIdentity { get; set; }
        /// <summary>Reset kind.</summary>
        public eResetMode ResetMode { get; set; }
    }

    /// <summary>Commit creation arguments.</summary>
    public class CommitCreateHandler
    {
        /// <summary>Allow a commit without changes.</summary>
        public bool AllowEmptyCommit { get; set; }
        /// <summary>Amend HEAD.</summary>
        public bool AmendPreviousCommit { get; set; }
        /// <summary>Message (HEAD's message is kept when amending with none).</summary>
        public string CommitMessage { get; set; }
        /// <summary>Accepted for compatibility; LibGit2Sharp's commit has no force mode.</summary>
        public bool IsForce { get; set; }
        /// <summary>Asks for the commit identity; git config's user.name/user.email is used when it is left empty.</summary>
        public event EventHandler<UserIdentityEventArgs> OnQreryUserIdentity;

        internal EventHandler<UserIdentityEventArgs> IdentityQuery => OnQreryUserIdentity;
    }

    /// <summary>Log walk arguments.</summary>
    public class CommitLogHandler
    {
        /// <summary>Maximum number of commits.</summary>
        public int? Number { get; set; }
        /// <summary>Compute each commit's changes against its first parent.</summary>
        public bool NameStatus { get; set; }
        /// <summary>Reference to walk when no start is given (HEAD when empty).</summary>
        public string ReferenceName { get; set; }
        /// <summary>Newest commit of the walk.</summary>
        public string StartGitIdentity { get; set; }
        /// <summary>Oldest commit of the walk (included).</summary>
        public string EndGitIdentity { get; set; }
        /// <summary>List the start commit itself (default true).</summary>
        public bool IncludeStartRevision { get; set; } = true;
        /// <summary>Walk every reference when no start is given; an unknown start gives an empty list instead of an error.</summary>
        public bool ListAll { get; set; }
        /// <summary>Date, author and message filters.</summary>
        public CommitLogGrep Grep { get; } = new CommitLogGrep();
        /// <summary>Repository-relative paths; only commits touching one of them are listed.</summary>
        public IEnumerable<string> QueryPathSpec { get; set; }
        /// <summary>Per commit; Cancel stops the walk (GitOperationCanceledException).</summary>
        public event EventHandler<LogInfoEventArgs> OnGetLog;

        internal bool Raise(IGit2LogInfo log) => Git2Events.Raise(OnGetLog, this, new LogInfoEventArgs { Log = log });
    }

    /// <summary>Checkout of a revision (branch names check the branch out, anything else detaches).</summary>
    public class CommitCheckoutHandler
    {
        /// <summary>Revision.</summary>
        public string GitIdentity { get; set; }
        /// <summary>Overwrite local changes.</summary>
        public bool IsForce { get; set; }
        /// <summary>Per path touched.</summary>
        public event EventHandler<CheckoutPathEventArgs> OnCheckoutPath;

        internal EventHandler<CheckoutPathEventArgs> PathEvent => OnCheckoutPath;
    }

    /// <summary>Checkout of a branch.</summary>
    public class BranchCheckoutHandler
    {
        /// <summary>Overwrite local changes.</summary>
        public bool IsForce { get; set; }
        /// <summary>Canonical or friendly branch name; a remote-tracking branch is checked out through a local branch of the same short name.</summary>
        public string BranchName { get; set; }
        /// <summary>Per path touched.</summary>
        public event EventHandler<CheckoutPathEventArgs> OnCheckoutPath;

        internal EventHandler<CheckoutPathEventArgs> PathEvent => OnCheckoutPath;
    }

    /// <summary>Checkout of a tag (detached HEAD).</summary>
    public class TagCheckoutHandler
    {
        /// <summary>Overwrite local changes.</summary>
        public bool IsForce { get; set; }
        /// <summary>Canonical or short tag name.</summary>
        public string TagName { get; set; }
        /// <summary>Per path touched.</summary>
        public event EventHandler<CheckoutPathEventArgs> OnCheckoutPath;

        internal EventHandler<CheckoutPathEventArgs> PathEvent => OnCheckoutPath;
    }

    /// <summary>Merge of a branch into HEAD (also used to conclude a merge).</summary>
    public class BranchMergeHandler
    {
        /// <summary>Branch (friendly or canonical) or revision to merge.</summary>
        public string BranchName { get; set; }
        /// <summary>Allow a fast-forward.</summary>
        public bool IsFastForward { get; set; }
        /// <summary>Create the merge commit.</summary>
        public bool CommitOnSuccess { get; set; }
        /// <summary>How conflicting files are written.</summary>
        public eCheckoutFileConflictStrategy FileConflictStrategy { get; set; }
        /// <summary>Asks for the identity of a merge commit; git config's is used when it is left empty.</summary>
        public event EventHandler<UserIdentityEventArgs> OnQreryUserIdentity;

        internal EventHandler<UserIdentityEventArgs> IdentityQuery => OnQreryUserIdentity;
    }

    /// <summary>Rebase of HEAD onto a branch or revision (also used to continue or abort one).</summary>
    public class RebaseHandler
    {
        /// <summary>Upstream branch (friendly or canonical) or revision.</summary>
        public string RevisionOrBranchName { get; set; }
        /// <summary>How conflicting files are written.</summary>
        public eCheckoutFileConflictStrategy FileConflictStrategy { get; set; }
        /// <summary>Asks for the identity; git config's is used when it is left empty.</summary>
        public event EventHandler<UserIdentityEventArgs> OnQreryUserIdentity;
        /// <summary>Per path touched.</summary>
        public event EventHandler<CheckoutPathEventArgs> OnCheckoutPath;

        internal EventHandler<UserIdentityEventArgs> IdentityQuery => OnQreryUserIdentity;
        internal EventHandler<CheckoutPathEventArgs> PathEvent => OnCheckoutPath;
    }

    /// <summary>Merge abort arguments (none).</summary>
    public class MergeHandler
    {
    }

    /// <summary>Stash arguments.</summary>
    public class StashHandler
    {
        /// <summary>Stash modifiers.</summary>
        public eStashMode StashMode { get; set; }
        /// <summary>Message.</summary>
        public string Message { get; set; }
        /// <summary>Asks for the identity; git config's is used when it is left empty.</summary>
        public event EventHandler<UserIdentityEventArgs> OnQreryUserIdentity;

        internal EventHandler<UserIdentityEventArgs> IdentityQuery => OnQreryUserIdentity;
    }

    /// <summary>Push arguments and notifications (refspec "[+]src:dst").</summary>
    public class PushHandler
    {
        /// <summary>Remote name.</summary>
        public string Alias { get; set; }
        /// <summary>Source reference.</summary>
        public string PathSpecSrc { get; set; }
        /// <summary>Destination reference (the source when empty).</summary>
        public string PathSpecDst { get; set; }
        /// <summary>Force the update.</summary>
        public bool IsForce { get; set; }
        /// <summary>User name.</summary>
        public string UserName { get; set; }
        /// <summary>Password.</summary>
        public string Password { get; set; }
        /// <summary>Raised with the commits about to be sent.</summary>
        public event EventHandler<PushNegotiationEventArgs> OnNegotiationCompletedBeforePush;
        /// <summary>Transfer progress.</summary>
        public event EventHandler<PushProgressEventArgs> OnPushTransferProgress;
        /// <summary>Pack building progress.</summary>
        public event EventHandler<PushProgressEventArgs> OnPackBuilderProgress;
        /// <summary>Per refused reference.</summary>
        public event EventHandler<PushStatusErrorEventArgs> OnPushStatusError;

        internal void RaiseNegotiation(PushCommitCollection commits) => OnNegotiationCompletedBeforePush?.Invoke(this, new PushNegotiationEventArgs { Commits = commits });
        internal void RaiseTransfer() => OnPushTransferProgress?.Invoke(this, new PushProgressEventArgs());
        internal void RaisePack() => OnPackBuilderProgress?.Invoke(this, new PushProgressEventArgs());
        internal void RaiseError(string message) => OnPushStatusError?.Invoke(this, new PushStatusErrorEventArgs { Error = new PushStatusErrorInfo { Message = message } });
    }

    /// <summary>Diff arguments: {TargetMode} HEAD vs working tree, {Start} commit vs parent, {Start, End} tree vs tree, {TargetMode, Start} revision vs working tree.</summary>
    public class DiffHandler
    {
        /// <summary>Detect renames.</summary>
        public bool? RenamedDetect { get; set; }
        /// <summary>Compare against the working tree (through the index).</summary>
        public eTargetMode TargetMode { get; set; }
        /// <summary>Old side revision.</summary>
        public string StartGitIdentity { get; set; }
        /// <summary>New side revision.</summary>
        public string EndGitIdentity { get; set; }
        /// <summary>Per record; Cancel stops the diff (GitOperationCanceledException).</summary>
        public event EventHandler<StatusInfoEventArgs> OnGetChanges;

        internal bool Raise(IGit2StatusInfo info) => Git2Events.Raise(OnGetChanges, this, new StatusInfoEventArgs { Info = info });
    }

    #endregion

    /// <summary>Event raising helpers.</summary>
    internal static class Git2Events
    {
        /// <summary>Raises a cancellable event; returns false when a listener cancelled.</summary>
        internal static bool Raise<T>(EventHandler<T> handler, object sender, T args) where T : CancelEventArgs
        {
            if (handler == null)
                return true;
            handler(sender, args);
            return !args.Cancel;
        }

        internal static FetchEventArgs Transfer(LibGit2Sharp.TransferProgress p) => new FetchEventArgs
        {
            Progress = new TransferProgressInfo
            {
                TotalObjects = p.TotalObjects,
                IndexedObjects = p.IndexedObjects,
                ReceivedObjects = p.ReceivedObjects,
                ReceivedBytes = p.ReceivedBytes
            }
        };
    }
}

namespace IXVOTIA.Git2Sharp.Unit.GitStruct.Handler.MergeEventArgs
{
    /// <summary>A path touched by a checkout, merge or rebase (LibGit2Sharp CheckoutNotifyHandler).</summary>
    public class MergeCheckoutNotify
    {
        /// <summary>Repository-relative path.</summary>
        public string PathSpec { get; internal set; }
        /// <summary>What happens to it.</summary>
        public eCheckoutNotifyFlags NotifyFlags { get; internal set; }
    }
}

namespace IXVOTIA.Git2Sharp.Unit.GitStruct
{
    /// <summary>Merge state read from .git/MERGE_HEAD.</summary>
    public class Git2MergeState
    {
        /// <summary>The commit being merged in.</summary>
        public string MergeHead { get; internal set; }
    }

    /// <summary>Rebase state read from .git/rebase-merge (or rebase-apply).</summary>
    public class Git2RebaseState
    {
        /// <summary>The name of the upstream the branch is rebased onto (its id when no name was recorded).</summary>
        public string OntoName { get; internal set; }
    }

    /// <summary>The operation in progress and what it involves.</summary>
    public class Git2State
    {
        /// <summary>Operation in progress.</summary>
        public eRepoCurrentOperation CurrentOperation { get; internal set; }
        /// <summary>Merge details (empty unless merging).</summary>
        public Git2MergeState Merge { get; } = new Git2MergeState();
        /// <summary>Merge-based rebase details.</summary>
        public Git2RebaseState RebaseMerge { get; } = new Git2RebaseState();
        /// <summary>Interactive rebase details.</summary>
        public Git2RebaseState RebaseInteractive { get; } = new Git2RebaseState();
    }
}
