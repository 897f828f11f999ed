/*
 * Defines the Git cancellation exceptions, plus the abstract Git and SVN bases from which every
 * operation-specific exception derives. Each concrete class has only an internal constructor, so
 * only this assembly can raise it. Each one gets its localized message from Lang.GetString, keyed
 * by the name of a Lang member through nameof. Neither base changes the message; the Git base
 * reports GIT_OPERATION_FAIL and the SVN base reports SVN_OPERATION_FAIL. All Git failures
 * therefore share one ErrorCode, and only the exception type tells them apart. Because the chain
 * reaches OperationCanceledException, a catch for that type also catches every one of these.
 */
using IXVOTIA.SCM.Client.Exceptions;
using IXVOTIA.SCM.MultiLang;

namespace IXVOTIA.SCM.Client.CanceledException
{
    #region Derivatives

    /// <summary>
    /// Like every class here, it adds nothing beyond its message key, and it inherits ErrorCode
    /// from GitOperationCanceledException.
    /// </summary>
    public class GitAddRemoteFailException : GitOperationCanceledException
	{
		internal GitAddRemoteFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitAddRemote))) { }
	}

	public class GitDeleteRemoteFailException : GitOperationCanceledException
	{
		internal GitDeleteRemoteFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitDeleteRemote))) { }
	}

	public class GitMergeFailException : GitOperationCanceledException
	{
		internal GitMergeFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitMerge))) { }
	}

	public class GitPushTagFailException : GitOperationCanceledException
	{
		internal GitPushTagFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitPushTag))) { }
	}

	public class GitSetTrackingBranchFailException : GitOperationCanceledException
	{
		/// <summary>
		/// The resource key is the same one used by GitSetTrunkingBranchFailException, so both show
		/// identical text; catch by type to tell them apart.
		/// </summary>
		internal GitSetTrackingBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitSetTrunkingBranchInfo))) { }
	}

	#endregion

	/// <summary>
	/// Exception base for Svn operation
	/// </summary>
	public abstract class SvnOperationCanceledException : Exceptions.SCMOperationCanceledException
	{
		/// <summary>
		/// Protected, so the message can only come from a derived class; every SVN subclass passes
		/// a localized string.
		/// </summary>
		protected SvnOperationCanceledException(string message) : base(message) { }

		public override int ErrorCode
		{
			get
			{
				// Sealed in effect by convention: no subclass overrides this, so every SVN failure
				// reports this same code.
				return IXVOTIA.SCM.Client.APIs.ErrorCode.SVN_OPERATION_FAIL;
			}
		}
	}

	/// <summary>
	/// Exception base for Git operation
	/// </summary>
	public abstract class GitOperationCanceledException : Exceptions.SCMOperationCanceledException
    {
        /// <summary>
        /// The message comes from the derived constructor; this base adds no text of its own.
        /// </summary>
        protected GitOperationCanceledException(string message) : base(message) { }

        public override int ErrorCode
        {
            get
            {
                // None of the Git subclasses override ErrorCode, so every one of them returns this
                // value.
                return IXVOTIA.SCM.Client.APIs.ErrorCode.GIT_OPERATION_FAIL;
            }
        }
    }

    public class GitAddIndexFailException : GitOperationCanceledException
    {
        internal GitAddIndexFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitAddIndex))) { }
    }

    public class GitApplyPatchFailException : GitOperationCanceledException
    {
        internal GitApplyPatchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitApplyPatch))) { }
    }

    public class GitCheckoutToBranchFailException : GitOperationCanceledException
    {
        internal GitCheckoutToBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitCheckoutToBranch))) { }
    }

    public class GitCheckoutToRevisionFailException : GitOperationCanceledException
    {
        internal GitCheckoutToRevisionFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitCheckoutToRevision))) { }
    }

    public class GitCreateBranchFailException : GitOperationCanceledException
    {
        internal GitCreateBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitCreateBranch))) { }
    }

    public class GitCreateCommitFailException : GitOperationCanceledException
    {
        internal GitCreateCommitFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitCreateCommit))) { }
    }

    public class GitCreateTagFailException : GitOperationCanceledException
    {
        internal GitCreateTagFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitCreateTag))) { }
    }

    public class GitDeleteBranchFailException : GitOperationCanceledException
    {
        internal GitDeleteBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitDeleteBranch))) { }
    }

    public class GitDeleteTagFailException : GitOperationCanceledException
    {
        internal GitDeleteTagFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitDeleteTag))) { }
    }

    public class GitEditRemoteInfoFailException : GitOperationCanceledException
    {
        internal GitEditRemoteInfoFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitEditRemoteInfo))) { }
    }

    public class GitExportFileFailException : GitOperationCanceledException
    {
        internal GitExportFileFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitExportFile))) { }
    }

    public class GitFetchFailException : GitOperationCanceledException
    {
        internal GitFetchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitFetch))) { }
    }

    public class GitFetchTagsFailException : GitOperationCanceledException
    {
        internal GitFetchTagsFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitFetchTags))) { }
    }

    public class GitGetBranchesFailException : GitOperationCanceledException
    {
        internal GitGetBranchesFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetBranches))) { }
    }
    
    public class GitGetBranchInfoFailException : GitOperationCanceledException
    {
        internal GitGetBranchInfoFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetBranchInfo))) { }
    }

    public class GitGetBranchTagsFailException : GitOperationCanceledException
    {
        internal GitGetBranchTagsFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetBranchTags))) { }
    }

    public class GitGetCommitsFailException : GitOperationCanceledException
    {
        internal GitGetCommitsFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetCommits))) { }
    }

    public class GitGetDiffFailException : GitOperationCanceledException
    {
        internal GitGetDiffFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetDiff))) { }
    }

    public class GitGetProcessStateFailException : GitOperationCanceledException
    {
        internal GitGetProcessStateFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetProcessState))) { }
    }

    public class GitGetRemotesFailException : GitOperationCanceledException
    {
        internal GitGetRemotesFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetRemotes))) { }
    }

    public class GitGetStatusFailException : GitOperationCanceledException
    {
        internal GitGetStatusFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetStatus))) { }
    }

    public class GitGetTagsFailException : GitOperationCanceledException
    {
        internal GitGetTagsFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetTags))) { }
    }

    public class GitGetTrackingBranchRevisionFailException : GitOperationCanceledException
    {
        /// <summary>
        /// The resource key spells "Trunking" where the class name says "Tracking"; the key must
        /// match the Lang member exactly.
        /// </summary>
        internal GitGetTrackingBranchRevisionFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetTrunkingBranchRevision))) { }
    }

    public class GitGetTrunkingInfoFailException : GitOperationCanceledException
    {
        /// <summary>
        /// The key is the same one used by GitGetTrunkingBranchInfo; the class name differs from
        /// the key in wording only.
        /// </summary>
        internal GitGetTrunkingInfoFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitGetTrunkingBranchInfo))) { }
    }

    public class GitLocalCacheNotFoundException : GitOperationCanceledException
    {
        /// <summary>
        /// The key is spelled "GitLocalCachNotFound"; nameof ties it to the Lang member, so
        /// renaming that member breaks this line at compile time.
        /// </summary>
        internal GitLocalCacheNotFoundException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitLocalCachNotFound))) { }
    }

    public class GitMergeAbortFailException : GitOperationCanceledException
    {
        internal GitMergeAbortFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitMergeAbort))) { }
    }

    public class GitPushBranchToRemoteFailException : GitOperationCanceledException
    {
        internal GitPushBranchToRemoteFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitPushBranchToRemote))) { }
    }

    public class GitRebaseAbortFailException : GitOperationCanceledException
    {
        /// <summary>
        /// The key names a rebase-merge abort, not a plain rebase abort, and it differs from the
        /// GitRebaseMerge key used below.
        /// </summary>
        internal GitRebaseAbortFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRebaseMergeAbort))) { }
    }

    public class GitRebaseMergeFailException : GitOperationCanceledException
    {
        internal GitRebaseMergeFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRebaseMerge))) { }
    }

    public class GitRemoveIndexFailException : GitOperationCanceledException
    {
        internal GitRemoveIndexFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRemoveIndex))) { }
    }

    /// <summary>
    /// The only internal class in this set, and the only one whose message takes an argument. The
    /// url is passed to Lang.GetString together with the key, presumably to format the message.
    /// </summary>
    internal class GitRepoUnReadableException : GitOperationCanceledException
    {
        /// <summary>
        /// If the localized text has no placeholder, the url does not appear in the resulting
        /// message.
        /// </summary>
        internal GitRepoUnReadableException(string url) : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRepoUnReadable), url)) { }
    }

    public class GitResetFailException : GitOperationCanceledException
    {
        internal GitResetFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitReset))) { }
    }

    public class GitRevertAbortFailException : GitOperationCanceledException
    {
        internal GitRevertAbortFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRevertAbort))) { }
    }

    public class GitRevertFileChangesFailException : GitOperationCanceledException
    {
        internal GitRevertFileChangesFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitRevertFileChanges))) { }
    }

    public class GitSetTrunkingBranchFailException : GitOperationCanceledException
    {
        /// <summary>
        /// The key is the same one used by GitSetTrackingBranchFailException.
        /// </summary>
        internal GitSetTrunkingBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitSetTrunkingBranchInfo))) { }
    }

    public class GitStashFailException : GitOperationCanceledException
    {
        internal GitStashFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitStash))) { }
    }

    public class GitStashPopFailException : GitOperationCanceledException
    {
        internal GitStashPopFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_GitStashPop))) { }
    }
}
