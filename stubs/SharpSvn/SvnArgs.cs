// Stand-in for SharpSvn (Windows-only): the argument classes of SvnClient's commands. The client
// hands the work on to Debian's `svn` command-line client; each property becomes one of its flags.
namespace SharpSvn
{
    /// <summary>svn info: -r, --depth (default Empty).</summary>
    public class SvnInfoArgs
    {
        public SvnRevision Revision { get; set; } = SvnRevision.None;
        public SvnDepth Depth { get; set; } = SvnDepth.Empty;
        public bool IncludeExternals { get; set; }
        public bool RetrieveActualOnly { get; set; }
        public bool RetrieveExcluded { get; set; }
    }

    /// <summary>svn list: the target and its immediate children.</summary>
    public class SvnListArgs
    {
    }

    /// <summary>svn log: -r START:END (default HEAD:0), -l, -v, --stop-on-copy.</summary>
    public class SvnLogArgs
    {
        public SvnRevision Start { get; set; } = SvnRevision.None;
        public SvnRevision End { get; set; } = SvnRevision.None;
        /// <summary>Sets Start and End together.</summary>
        public SvnRevisionRange Range
        {
            get => new SvnRevisionRange(Start, End);
            set { Start = value?.StartRevision ?? SvnRevision.None; End = value?.EndRevision ?? SvnRevision.None; }
        }
        public int Limit { get; set; }
        public bool StrictNodeHistory { get; set; }
        public bool RetrieveChangedPaths { get; set; }
    }

    /// <summary>svn status: --depth, -v, --no-ignore, -u (with -r), --ignore-externals.</summary>
    public class SvnStatusArgs
    {
        public SvnDepth Depth { get; set; } = SvnDepth.Infinity;
        public bool RetrieveAllEntries { get; set; }
        public bool RetrieveIgnoredEntries { get; set; }
        public bool RetrieveRemoteStatus { get; set; }
        public SvnRevision Revision { get; set; } = SvnRevision.None;
        public bool IgnoreExternals { get; set; }
        /// <summary>No svn flag; kept for shape.</summary>
        public bool IgnoreWorkingCopyStatus { get; set; }
    }

    /// <summary>svn proplist: --depth (default Empty), -r.</summary>
    public class SvnPropertyListArgs
    {
        public SvnDepth Depth { get; set; } = SvnDepth.Empty;
        public SvnRevision Revision { get; set; } = SvnRevision.None;
    }

    /// <summary>svn export: --force, -r, --native-eol, --ignore-externals.</summary>
    public class SvnExportArgs
    {
        public bool Overwrite { get; set; }
        public SvnRevision Revision { get; set; } = SvnRevision.None;
        public SvnLineStyle LineStyle { get; set; }
        public bool IgnoreExternals { get; set; }
    }

    /// <summary>svn checkout: -r, --ignore-externals, --force.</summary>
    public class SvnCheckOutArgs
    {
        public SvnRevision Revision { get; set; } = SvnRevision.None;
        public bool IgnoreExternals { get; set; }
        public bool AllowObstructions { get; set; }
    }

    /// <summary>svn switch: --ignore-externals, --force.</summary>
    public class SvnSwitchArgs
    {
        public bool IgnoreExternals { get; set; }
        public bool AllowObstructions { get; set; }
    }

    /// <summary>svn add: --depth (default Infinity), --force, --no-ignore, --parents.</summary>
    public class SvnAddArgs
    {
        public SvnDepth Depth { get; set; } = SvnDepth.Infinity;
        public bool Force { get; set; }
        public bool NoIgnore { get; set; }
        public bool AddParents { get; set; }
    }

    /// <summary>svn commit: -m, --depth (default Infinity).</summary>
    public class SvnCommitArgs
    {
        public string LogMessage { get; set; }
        public SvnDepth Depth { get; set; } = SvnDepth.Infinity;
    }

    /// <summary>svn revert: --depth (default Empty).</summary>
    public class SvnRevertArgs
    {
        public SvnDepth Depth { get; set; } = SvnDepth.Empty;
    }
}
