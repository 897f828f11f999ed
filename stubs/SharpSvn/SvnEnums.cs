// Stand-in for SharpSvn (Windows-only): the enums it exposes. The client hands the work on to
// Debian's `svn` command-line client; these values are what its output is parsed into.
namespace SharpSvn
{
    /// <summary>Kind of a node; svn's "kind" attribute (dir/file/none).</summary>
    public enum SvnNodeKind { None = 0, File = 1, Directory = 2, Unknown = 3, SymbolicLink = 4 }

    /// <summary>Working-copy status, numbered like libsvn's svn_wc_status_kind (callers test it with HasFlag).</summary>
    public enum SvnStatus
    {
        None = 1, NotVersioned = 2, Normal = 3, Added = 4, Missing = 5, Deleted = 6, Replaced = 7,
        Modified = 8, Merged = 9, Conflicted = 10, Ignored = 11, Obstructed = 12, External = 13, Incomplete = 14,
    }

    /// <summary>Action on a changed path of a log entry (svn log -v "action").</summary>
    public enum SvnChangeAction { None = 0, Add = 'A', Delete = 'D', Modify = 'M', Replace = 'R' }

    /// <summary>Kind of difference in a diff summary (svn diff --summarize "item").</summary>
    public enum SvnDiffKind { Normal = 0, Added = 1, Modified = 2, Deleted = 3 }

    /// <summary>Depth of an operation (--depth).</summary>
    public enum SvnDepth { Empty = 0, Files = 1, Children = 2, Infinity = 3 }

    /// <summary>End-of-line style of exported files (--native-eol).</summary>
    public enum SvnLineStyle { Native = 0, CarriageReturnLinefeed }

    /// <summary>Kind of an SvnRevision.</summary>
    public enum SvnRevisionType { None = 0, Number, Date, Committed, Working, Head }

    /// <summary>Subversion error number (svn: E######); any number fits, only the used ones are named.</summary>
    public enum SvnErrorCode
    {
        SVN_ERR_WC_UPGRADE_REQUIRED = 155036,
        SVN_ERR_CANCELLED = 200015,
    }
}
