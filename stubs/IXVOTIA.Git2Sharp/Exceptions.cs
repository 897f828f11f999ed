// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): its exception types.
// The work is handed on to LibGit2Sharp 0.32.0; these types are what the stand-in throws when a
// LibGit2Sharp call is cancelled or cannot find what was asked for.
using System;

namespace IXVOTIA.Git2Sharp.Exceptions
{
    /// <summary>A clone (or its checkout) was cancelled by a handler event.</summary>
    public class GitCancelCloneException : OperationCanceledException
    {
        /// <summary>Creates the exception.</summary>
        public GitCancelCloneException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A diff, log or status walk was cancelled by a handler event.</summary>
    public class GitOperationCanceledException : OperationCanceledException
    {
        /// <summary>Creates the exception.</summary>
        public GitOperationCanceledException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A path does not exist in the tree of the requested revision.</summary>
    public class TreeEntryNotFoundException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public TreeEntryNotFoundException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A revision, reference or object id cannot be resolved.</summary>
    public class GitIdentifierNotFoundException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public GitIdentifierNotFoundException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A path lies outside the repository's working directory.</summary>
    public class PathOutofWorkspaceException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public PathOutofWorkspaceException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>Another merge, rebase, revert or cherry-pick is still in progress.</summary>
    public class GitIsOnProgressException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public GitIsOnProgressException() : base("Another git operation (merge, rebase, revert...) is in progress.") { }
    }
}
