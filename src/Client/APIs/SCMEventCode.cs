namespace IXVOTIA.SCM.Client.APIs
{
    /// <summary>
    /// Fail codes named after the Git step that failed. Each one is an <see cref="ErrorCode"/>
    /// value, the same code the other Git operations send with the same message.
    /// </summary>
    internal static class SCMEventCode
    {
        /// <summary>
        /// "No commits in the GIT working tree."
        /// </summary>
        public const int GitNoCommits = ErrorCode.GIT_COMMITS_IS_EMPTY;

        /// <summary>
        /// The identity type does not fit the operation ("Specify an invalid identifiers ...").
        /// </summary>
        public const int GitCheckoutIdentityFail = ErrorCode.INVALID_IDENTITY_TYPE;

        /// <summary>
        /// The named branch or tag is not in the repository ("Ambiguous argument ...").
        /// </summary>
        public const int GitCheckoutTreeFail = ErrorCode.GIT_IDENTIFIER_NOT_FOUND;

        /// <summary>
        /// Any other failure while checking out.
        /// </summary>
        public const int GitCheckoutFail = ErrorCode.GIT_OPERATION_FAIL;

        /// <summary>
        /// The remote to push to is not configured ("Remote '...' not found.").
        /// </summary>
        public const int GitCheckinTreeFail = ErrorCode.GIT_REMOTE_NOT_FOUND;

        /// <summary>
        /// A push, or one reference in it, failed.
        /// </summary>
        public const int GitPushCommitsFail = ErrorCode.GIT_OPERATION_FAIL;
    }
}
