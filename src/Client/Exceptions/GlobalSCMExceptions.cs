/*
 * Provides the root SCM exception. It derives from OperationCanceledException, implements
 * ISCMException, and makes every concrete type supply an integer ErrorCode. Local-repository and
 * unrecognized-URL failures carry fixed English default messages that can be overridden. A user
 * cancellation uses the default message of the base class.
 */
using System;

namespace IXVOTIA.SCM.Client.Exceptions
{
    #region Local Repository

    public sealed class LocalRepoNotFoundException : SCMOperationCanceledException
	{
        internal LocalRepoNotFoundException() : base("No version control information in current workspace.")
        {
            
        }

        /// <summary>
        /// Lets callers inside the assembly replace the fixed default text while keeping the same
        /// ErrorCode.
        /// </summary>
        internal LocalRepoNotFoundException(string message) : base(message)
        {
            
        }

        public override int ErrorCode
        {
			get
            {
                return IXVOTIA.SCM.Client.APIs.ErrorCode.LOCAL_REPO_NOT_FOUND;
            }
        }
    }

    #endregion

    #region Base Exception

    public abstract class SCMOperationCanceledException : OperationCanceledException, IXVOTIA.SCM.Interface.ISCMException
    {
        /// <summary>
        /// Abstract, so each concrete exception type must give a code; derived types may return the
        /// same value.
        /// </summary>
        public abstract int ErrorCode { get; }

        protected SCMOperationCanceledException() : base() { }

        protected SCMOperationCanceledException(string message) : base(message) { }
    }

    #endregion

    /// <summary>
    /// unrecognizable url.
    /// </summary>
    public sealed class UnrecognizableRepositoryTypeException : SCMOperationCanceledException
    {
        internal UnrecognizableRepositoryTypeException() : base("Unable to identify the server type of the URL, please make sure it is an SVN or GIT repository.")
        {
        }

        internal UnrecognizableRepositoryTypeException(string message) : base(message)
        {
        }

        public override int ErrorCode
        {
            get
            {
                // A literal value here, not a constant from the ErrorCode class used by the other
                // types.
                return -100;
            }
        }
    }

    /// <summary>
    /// user cancel something
    /// </summary>
     public class UserCanceledException : SCMOperationCanceledException
    {
        /// <summary>
        /// Calls base() with no message, so the text is the default message of
        /// OperationCanceledException.
        /// </summary>
        internal UserCanceledException(): base()
        {
        }

        public override int ErrorCode
        {
            get
            {
                return 1;
            }
        }
    }
}
