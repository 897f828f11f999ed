/*
 * Defines the concrete SVN cancellation exceptions. Each one pairs an internal parameterless
 * constructor with a Lang resource key picked by nameof, and inherits ErrorCode from
 * SvnOperationCanceledException, so every one of them reports the same SVN_OPERATION_FAIL code.
 * Callers that need to know which SVN step failed must branch on the exception type, not on the
 * code. The empty constructor bodies add no behaviour beyond choosing the message.
 */
using IXVOTIA.SCM.MultiLang;

namespace IXVOTIA.SCM.Client.CanceledException
{
	public class SvnAddIndexFailException : SvnOperationCanceledException
	{
		internal SvnAddIndexFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnAddIndex))) { }
	}

	/// <summary>
	/// Kept separate from SvnCheckoutToBranchFailException: the two use distinct resource keys, so
	/// a repository checkout and a branch switch produce different messages.
	/// </summary>
	public class SvnCheckoutRepoFailException : SvnOperationCanceledException
	{
		internal SvnCheckoutRepoFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnCheckoutRepo))) { }
	}

	public class SvnCheckoutToBranchFailException : SvnOperationCanceledException
	{
		internal SvnCheckoutToBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnCheckoutToBranch)))
		{
		
		}
	}

	public class SvnCommitFailException : SvnOperationCanceledException
	{
		internal SvnCommitFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnCommit))) { }
	}

	public class SvnCreateBranchFailException : SvnOperationCanceledException
	{
		internal SvnCreateBranchFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnCreateBranch)))
		{
		
		}
	}

	/// <summary>
	/// The key refers to deleting a remote URI, so its message differs from the Git remote-deletion
	/// message even though the purpose is similar.
	/// </summary>
	public class SvnDeleteRemoteUriFailException : SvnOperationCanceledException
	{
		internal SvnDeleteRemoteUriFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnDeleteRemoteUri)))
		{
		
		}
	}

	public class SvnExportFileFailException : SvnOperationCanceledException
	{
		internal SvnExportFileFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnExportFile)))
		{
		
		}
	}

	public class SvnGetDiffFailException : SvnOperationCanceledException
	{
		internal SvnGetDiffFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetDiff)))
		{
		
		}
	}

	public class SvnGetInfoFailException : SvnOperationCanceledException
	{
		internal SvnGetInfoFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetInfo)))
		{
		
		}
	}

	public class SvnGetListFailException : SvnOperationCanceledException
	{
		internal SvnGetListFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetList))) { }
	}

	public class SvnGetLogFailException : SvnOperationCanceledException
	{
		internal SvnGetLogFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetLog)))
		{
			
		}
	}

	public class SvnGetPropertyFailException : SvnOperationCanceledException
	{
		internal SvnGetPropertyFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetProperty)))
		{
		
		}
	}

	public class SvnGetStatusFailException : SvnOperationCanceledException
	{
		internal SvnGetStatusFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnGetStatus)))
		{
		
		}
	}

	public class SvnMergeFailException : SvnOperationCanceledException
	{
		internal SvnMergeFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnMerge)))
		{
		
		}
	}

	public class SvnRemoveIndexFailException : SvnOperationCanceledException
	{
		internal SvnRemoveIndexFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnRemoveIndex)))
		{
		
		}
	}

	public class SvnResolveFailException : SvnOperationCanceledException
	{
		internal SvnResolveFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnResolve)))
		{
		
		}
	}

	public class SvnRevertFailException : SvnOperationCanceledException
	{
		/// <summary>
		/// The class name says Revert, but the key is SvnRevertFileChanges; the key must keep that
		/// exact Lang member name.
		/// </summary>
		internal SvnRevertFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnRevertFileChanges)))
		{
		
		}
	}

	public class SvnSetPropertyFailException : SvnOperationCanceledException
	{
		internal SvnSetPropertyFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnSetProperty)))
		{
		
		}
	}

	/// <summary>
	/// Like the others, it can only be raised from inside this assembly because the constructor is
	/// internal.
	/// </summary>
	public class SvnUpdateFailException : SvnOperationCanceledException
	{
		internal SvnUpdateFailException() : base(Lang.GetString(nameof(Lang.Msg_of_OperationCanceled_SvnUpdate)))
		{
		
		}
	}
}
