// Stand-in for the maker's IXVOTIA.Svn.Extensions (not available): SvnIdentity, a URL and revision
// of a repository node. ExtendSvnClient fills it from Debian's `svn` command-line client (svn info).
using System;
using SharpSvn;

namespace IXVOTIA.Svn.Extensions
{
    /// <summary>A repository node: URL, revision and (when ExtendSvnClient made it) its info.</summary>
    public class SvnIdentity
    {
        /// <summary>URL of the node; directories end in '/'.</summary>
        public Uri Uri { get; set; }
        /// <summary>The revision; null or None means HEAD.</summary>
        public SvnRevision Revision { get; set; }
        /// <summary>`svn info` of the node; null on identities built by callers.</summary>
        public SvnInfoEventArgs Info { get; internal set; }
        /// <summary>Uri pegged at Revision.</summary>
        public SvnUriTarget SvnUriTarget => new SvnUriTarget(Uri, Revision ?? SvnRevision.None);

        internal static SvnIdentity From(SvnInfoEventArgs info) => new SvnIdentity { Uri = info.Uri, Revision = info.Revision, Info = info };
    }
}
