// Stand-in for SharpSvn (Windows-only): targets, revisions and revision ranges. The client hands
// the work on to Debian's `svn` command-line client; these render as its TARGET[@PEG] and -r text.
using System;
using System.Globalization;

namespace SharpSvn
{
    /// <summary>A revision: a number, a date or a keyword (HEAD, COMMITTED, WORKING...); None means "not given".</summary>
    public sealed class SvnRevision : IEquatable<SvnRevision>
    {
        public static readonly SvnRevision None = new SvnRevision(SvnRevisionType.None);
        public static readonly SvnRevision One = new SvnRevision(1L);
        public static readonly SvnRevision Head = new SvnRevision(SvnRevisionType.Head);
        public static readonly SvnRevision Committed = new SvnRevision(SvnRevisionType.Committed);
        public static readonly SvnRevision Working = new SvnRevision(SvnRevisionType.Working);

        SvnRevision(SvnRevisionType type) { RevisionType = type; }
        public SvnRevision(long revision) { if (revision < 0) throw new ArgumentOutOfRangeException(nameof(revision)); RevisionType = SvnRevisionType.Number; Revision = revision; }
        public SvnRevision(DateTime date) { RevisionType = SvnRevisionType.Date; Time = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date; }

        public SvnRevisionType RevisionType { get; }
        /// <summary>The number, for RevisionType Number.</summary>
        public long Revision { get; }
        /// <summary>The date (UTC), for RevisionType Date.</summary>
        public DateTime Time { get; }

        public static implicit operator SvnRevision(long revision) => new SvnRevision(revision);

        /// <summary>Text for -r and @: "42", "{2024-01-02T03:04:05Z}", "HEAD"...; null for None.</summary>
        internal string Cli
        {
            get
            {
                switch (RevisionType)
                {
                    case SvnRevisionType.Number: return Revision.ToString(CultureInfo.InvariantCulture);
                    case SvnRevisionType.Date: return "{" + Time.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'", CultureInfo.InvariantCulture) + "}";
                    case SvnRevisionType.None: return null;
                    default: return RevisionType.ToString().ToUpperInvariant();
                }
            }
        }

        /// <summary>Null or None.</summary>
        internal static bool IsNone(SvnRevision r) => r is null || r.RevisionType == SvnRevisionType.None;

        /// <summary>The number as text, "" for None (like SharpSvn).</summary>
        public override string ToString() => Cli ?? "";

        public bool Equals(SvnRevision other) => other is not null && other.RevisionType == RevisionType && other.Revision == Revision && other.Time == Time;
        public override bool Equals(object obj) => Equals(obj as SvnRevision);
        public override int GetHashCode() => HashCode.Combine(RevisionType, Revision, Time);
        public static bool operator ==(SvnRevision a, SvnRevision b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(SvnRevision a, SvnRevision b) => !(a == b);
    }

    /// <summary>A revision range START:END.</summary>
    public sealed class SvnRevisionRange
    {
        public SvnRevisionRange(SvnRevision start, SvnRevision end) { StartRevision = start ?? SvnRevision.None; EndRevision = end ?? SvnRevision.None; }
        public SvnRevision StartRevision { get; }
        public SvnRevision EndRevision { get; }
    }

    /// <summary>What a command acts on: a repository URL or a local path, with an optional peg revision.</summary>
    public abstract class SvnTarget
    {
        protected SvnTarget(SvnRevision revision) { Revision = revision ?? SvnRevision.None; }

        /// <summary>The peg revision (None: HEAD for URLs, the working copy for paths).</summary>
        public SvnRevision Revision { get; }
        /// <summary>The URL or the full path.</summary>
        public abstract string TargetName { get; }

        /// <summary>The TARGET[@PEG] argument; a bare "@" is added when the name holds '@'.</summary>
        internal string Cli => SvnRevision.IsNone(Revision) ? (HasAt ? TargetName + "@" : TargetName) : TargetName + "@" + Revision.Cli;
        /// <summary>Whether svn would read a peg in the name (it decodes %40 in URLs first).</summary>
        internal virtual bool HasAt => TargetName.Contains('@');

        public static implicit operator SvnTarget(string path) => new SvnPathTarget(path);
        public static implicit operator SvnTarget(Uri uri) => new SvnUriTarget(uri);
        public override string ToString() => Cli;
    }

    /// <summary>A repository URL target; the Uri must be absolute.</summary>
    public class SvnUriTarget : SvnTarget
    {
        public SvnUriTarget(Uri uri) : this(uri, SvnRevision.None) { }
        public SvnUriTarget(Uri uri, SvnRevision revision) : base(revision)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            if (!uri.IsAbsoluteUri) throw new ArgumentException("The Uri must be absolute", nameof(uri));
            Uri = uri;
        }
        public Uri Uri { get; }
        public override string TargetName => Uri.AbsoluteUri;
        internal override bool HasAt => Uri.UnescapeDataString(TargetName).Contains('@');
        public static implicit operator SvnUriTarget(Uri uri) => new SvnUriTarget(uri);
    }

    /// <summary>A local path target; made absolute against the current directory.</summary>
    public class SvnPathTarget : SvnTarget
    {
        public SvnPathTarget(string path) : base(SvnRevision.None)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException(nameof(path));
            FullPath = System.IO.Path.TrimEndingDirectorySeparator(System.IO.Path.GetFullPath(path));
        }
        public string FullPath { get; }
        public override string TargetName => FullPath;
    }
}
