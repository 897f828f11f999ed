// Stand-in for the maker's IXVOTIA.Svn.Extensions (not available): its permission enums. The
// client (ExtendSvnClient) hands the work on to Debian's `svn` command-line client; these name what
// its probes find.
using System;

namespace IXVOTIA.Svn.Extensions.Enum
{
    /// <summary>Permissions on a repository entry. T means the repository has a trunk folder.</summary>
    [Flags]
    public enum eEntryPermission
    {
        T = 1 << 0,
        List = 1 << 1,
        ViewEntry = 1 << 2,
        HideChildEntry = 1 << 3,
        ReadOnly = 1 << 4,
        Diff = 1 << 5,
        Modify = 1 << 6,
        Create = 1 << 7,
        ReadWrite = 1 << 8,
        Lock = 1 << 9,
    }

    /// <summary>Why a permission probe or a search failed.</summary>
    [Flags]
    public enum ePossiblePermissionError
    {
        Create = 1 << 0,
        List = 1 << 1,
        Delete = 1 << 2,
        Modify = 1 << 3,
        NoPermisson = 1 << 4,
        UnknowHost = 1 << 5,
        Timeout = 1 << 6,
        AuthenticationFailed = 1 << 7,
        Unreachable = 1 << 8,
        Unkown = 1 << 9,
    }
}
