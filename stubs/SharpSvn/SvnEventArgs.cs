// Stand-in for SharpSvn (Windows-only): the result and event types of SvnClient. The client hands
// the work on to Debian's `svn` command-line client; these hold what is parsed from its output.
using System;
using System.Collections.ObjectModel;

namespace SharpSvn
{
    /// <summary>One entry of `svn info --xml`.</summary>
    public class SvnInfoEventArgs : EventArgs
    {
        /// <summary>Full local path for working-copy targets; the name (relative path) for URL targets.</summary>
        public string Path { get; internal set; }
        /// <summary>URL of the node; directories end in '/'.</summary>
        public Uri Uri { get; internal set; }
        /// <summary>Repository root URL, ending in '/'.</summary>
        public Uri RepositoryRoot { get; internal set; }
        public long Revision { get; internal set; }
        public long LastChangeRevision { get; internal set; }
        public SvnNodeKind NodeKind { get; internal set; }
    }

    /// <summary>One entry of a repository listing; the target itself comes first with Path "".</summary>
    public class SvnListEventArgs : EventArgs
    {
        public string Path { get; internal set; }
        /// <summary>URL of the entry; directories end in '/'.</summary>
        public Uri Uri { get; internal set; }
    }

    /// <summary>One changed path of a log entry (`svn log -v`).</summary>
    public class SvnChangeItem
    {
        /// <summary>Repository-absolute path, e.g. "/trunk/a.txt".</summary>
        public string Path { get; internal set; }
        /// <summary>The path relative to the repository root, as a relative Uri.</summary>
        public Uri RepositoryPath { get; internal set; }
        public SvnChangeAction Action { get; internal set; }
        public SvnNodeKind NodeKind { get; internal set; }
        public string CopyFromPath { get; internal set; }
        public bool? ContentModified { get; internal set; }
        public bool? PropertiesModified { get; internal set; }
    }

    /// <summary>The changed paths of a log entry, keyed by path.</summary>
    public class SvnChangeItemCollection : KeyedCollection<string, SvnChangeItem>
    {
        protected override string GetKeyForItem(SvnChangeItem item) => item.Path;
    }

    /// <summary>One entry of `svn log --xml`.</summary>
    public class SvnLogEventArgs : EventArgs
    {
        public long Revision { get; internal set; }
        public string Author { get; internal set; }
        /// <summary>Commit time, UTC.</summary>
        public DateTime Time { get; internal set; }
        public string LogMessage { get; internal set; }
        /// <summary>Null unless RetrieveChangedPaths was set.</summary>
        public SvnChangeItemCollection ChangedPaths { get; internal set; }
        public bool HasChildren { get; internal set; }
        public int MergeLogNestingLevel { get; internal set; }
        public bool SubtractiveMerge { get; internal set; }
        public bool NotInheritable { get; internal set; }
        /// <summary>The URL the log was asked for.</summary>
        public Uri LogOrigin { get; internal set; }
    }

    /// <summary>One entry of `svn status --xml` (kind and URL from `svn info`).</summary>
    public class SvnStatusEventArgs : EventArgs
    {
        public string FullPath { get; internal set; }
        public SvnStatus LocalNodeStatus { get; internal set; }
        public SvnStatus LocalTextStatus { get; internal set; }
        public SvnStatus LocalPropertyStatus { get; internal set; }
        /// <summary>Full path the node was moved from, or null.</summary>
        public string MovedFrom { get; internal set; }
        /// <summary>None for unversioned nodes.</summary>
        public SvnNodeKind NodeKind { get; internal set; }
        /// <summary>Null for unversioned nodes.</summary>
        public Uri Uri { get; internal set; }
    }

    /// <summary>One changed path of `svn diff --summarize --xml`.</summary>
    public class SvnDiffSummaryEventArgs : EventArgs
    {
        /// <summary>Path relative to the "from" target ("" for the target itself).</summary>
        public string Path { get; internal set; }
        public SvnNodeKind NodeKind { get; internal set; }
        public SvnDiffKind DiffKind { get; internal set; }
        public Uri FromUri { get; internal set; }
        public Uri ToUri { get; internal set; }
    }

    /// <summary>One property (name and value).</summary>
    public class SvnPropertyValue
    {
        public SvnPropertyValue(string key, string value) { Key = key; StringValue = value; }
        public string Key { get; }
        public string StringValue { get; }
    }

    /// <summary>Properties keyed by name.</summary>
    public class SvnPropertyCollection : KeyedCollection<string, SvnPropertyValue>
    {
        protected override string GetKeyForItem(SvnPropertyValue item) => item.Key;
    }

    /// <summary>The properties of one target of `svn proplist --xml -v`.</summary>
    public class SvnPropertyListEventArgs : EventArgs
    {
        public SvnPropertyCollection Properties { get; internal set; }
    }

    /// <summary>A progress line of checkout, switch, export, add, commit or revert.</summary>
    public class SvnNotifyEventArgs : EventArgs
    {
        /// <summary>The full local path (as svn printed it, made absolute).</summary>
        public string Path { get; internal set; }
        public string FullPath { get; internal set; }
        /// <summary>From the disk once the line appears; None when nothing is there.</summary>
        public SvnNodeKind NodeKind { get; internal set; }
    }

    /// <summary>Raised while a command runs; set Cancel to stop it.</summary>
    public class SvnCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Result of switch (checkout and export fill one internally).</summary>
    public class SvnUpdateResult
    {
        public long Revision { get; internal set; } = -1;
    }

    /// <summary>Result of a commit that committed something.</summary>
    public class SvnCommitResult
    {
        public long Revision { get; internal set; }
        public string Author { get; internal set; }
        public DateTime Time { get; internal set; }
    }
}
