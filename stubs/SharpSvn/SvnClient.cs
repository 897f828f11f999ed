// Stand-in for SharpSvn (Windows-only): SvnClient. It hands every command on to Debian's `svn`
// command-line client (see SvnClient.Run.cs) and parses its --xml output (info, status, log,
// proplist, diff --summarize) or its progress lines (checkout, switch, export, add, commit,
// revert). Every command returns true or throws an SvnException, as SharpSvn does by default.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SharpSvn.Security;

namespace SharpSvn
{
    /// <summary>A Subversion client; each call runs one `svn` process.</summary>
    public partial class SvnClient : IDisposable
    {
        public SvnClient() { }

        /// <summary>Runtime options, passed as --config-option.</summary>
        public SvnClientConfiguration Configuration { get; } = new SvnClientConfiguration();
        /// <summary>Credentials, passed as --username/--password-from-stdin.</summary>
        public SvnAuthentication Authentication { get; } = new SvnAuthentication();

        /// <summary>Raised for each progress line of checkout, switch, export, add, commit and revert, and once when done.</summary>
        public event EventHandler<SvnNotifyEventArgs> Notify;
        /// <summary>Raised about every 100 ms and on each output line while a command runs.</summary>
        public event EventHandler<SvnCancelEventArgs> Cancel;
        protected virtual void OnNotify(SvnNotifyEventArgs e) => Notify?.Invoke(this, e);
        protected virtual void OnCancel(SvnCancelEventArgs e) => Cancel?.Invoke(this, e);

        #region info, list
        /// <summary>`svn info --xml --depth empty TARGET[@PEG]`: the target's own entry.</summary>
        public bool GetInfo(SvnTarget target, out SvnInfoEventArgs info)
        {
            GetInfo(target, new SvnInfoArgs(), out Collection<SvnInfoEventArgs> all);
            info = all.FirstOrDefault();
            return true;
        }

        /// <summary>`svn info --xml --depth D [-r REV] TARGET[@PEG]`: every entry.</summary>
        public bool GetInfo(SvnTarget target, SvnInfoArgs args, out Collection<SvnInfoEventArgs> info)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var a = new List<string> { "--xml", "--depth", Depth(args.Depth) };
            Rev(a, args.Revision);
            a.Add(target.Cli);
            info = new Collection<SvnInfoEventArgs>(RunXml("info", a).Elements("entry").Select(ParseInfo).ToList());
            return true;
        }

        /// <summary>Lists the target and its immediate children (the target first, with Path ""), through
        /// `svn info --xml --depth immediates URL`, which also gives full URLs and the target itself.</summary>
        public bool GetList(SvnTarget target, SvnListArgs args, out Collection<SvnListEventArgs> list)
        {
            if (target is SvnPathTarget)
            {
                GetInfo(target, out SvnInfoEventArgs wc);
                target = new SvnUriTarget(wc.Uri, wc.Revision);
            }
            // The args are ignored here: the listing always runs at depth immediates and passes no
            // revision of its own, whereas SharpSvn's GetList honours the depth and revision set
            // in SvnListArgs.
            GetInfo(target, new SvnInfoArgs { Depth = SvnDepth.Children }, out Collection<SvnInfoEventArgs> all);
            list = new Collection<SvnListEventArgs>(all.Select((e, i) => new SvnListEventArgs { Path = i == 0 ? "" : e.Path, Uri = e.Uri }).ToList());
            return true;
        }

        static SvnInfoEventArgs ParseInfo(XElement e)
        {
            SvnNodeKind kind = Kind((string)e.Attribute("kind"));
            string path = (string)e.Attribute("path");
            return new SvnInfoEventArgs
            {
                Path = e.Element("wc-info") != null ? Full(path) : path,
                Uri = DirUri((string)e.Element("url"), kind),
                RepositoryRoot = DirUri((string)e.Element("repository")?.Element("root"), SvnNodeKind.Directory),
                Revision = Long(e.Attribute("revision")),
                LastChangeRevision = Long(e.Element("commit")?.Attribute("revision")),
                NodeKind = kind,
            };
        }
        #endregion

        #region log
        /// <summary>`svn log --xml [-v] [--stop-on-copy] [-l N] -r START:END URL@HEAD` (START None = HEAD, END None = 0).</summary>
        public bool GetLog(Uri target, SvnLogArgs args, out Collection<SvnLogEventArgs> logItems)
        {
            var t = new SvnUriTarget(target, SvnRevision.Head);
            var a = new List<string> { "--xml", "-r", (args.Start?.Cli ?? "HEAD") + ":" + (args.End?.Cli ?? "0") };
            if (args.RetrieveChangedPaths) a.Add("-v");
            if (args.StrictNodeHistory) a.Add("--stop-on-copy");
            if (args.Limit > 0) { a.Add("-l"); a.Add(args.Limit.ToString(CultureInfo.InvariantCulture)); }
            a.Add(t.Cli);
            logItems = new Collection<SvnLogEventArgs>(RunXml("log", a).Elements("logentry").Select(e => new SvnLogEventArgs
            {
                Revision = Long(e.Attribute("revision")),
                Author = (string)e.Element("author"),
                Time = Date((string)e.Element("date")),
                LogMessage = (string)e.Element("msg"),
                ChangedPaths = e.Element("paths") == null ? null : Changes(e.Element("paths")),
                LogOrigin = target,
            }).ToList());
            return true;
        }

        static SvnChangeItemCollection Changes(XElement paths)
        {
            var c = new SvnChangeItemCollection();
            foreach (XElement p in paths.Elements("path"))
            {
                string path = p.Value;
                SvnNodeKind kind = Kind((string)p.Attribute("kind"));
                string rel = string.Join("/", path.TrimStart('/').Split('/').Select(Uri.EscapeDataString));
                string action = (string)p.Attribute("action");
                c.Add(new SvnChangeItem
                {
                    Path = path,
                    RepositoryPath = new Uri(rel + (kind == SvnNodeKind.Directory && rel.Length > 0 ? "/" : ""), UriKind.Relative),
                    Action = string.IsNullOrEmpty(action) ? SvnChangeAction.None : (SvnChangeAction)action[0],
                    NodeKind = kind,
                    CopyFromPath = (string)p.Attribute("copyfrom-path"),
                    ContentModified = Bool(p.Attribute("text-mods")),
                    PropertiesModified = Bool(p.Attribute("prop-mods")),
                });
            }
            return c;
        }
        #endregion

        #region status, proplist, diff summary
        /// <summary>`svn status --xml --depth D [-v] [--no-ignore] [-u [-r REV]] [--ignore-externals] PATH`; node kind and
        /// URL come from one batched `svn info --xml` of the versioned entries.</summary>
        public bool GetStatus(string path, SvnStatusArgs args, out Collection<SvnStatusEventArgs> statuses)
        {
            var target = new SvnPathTarget(path);
            var a = new List<string> { "--xml", "--depth", Depth(args.Depth) };
            if (args.RetrieveAllEntries) a.Add("-v");
            if (args.RetrieveIgnoredEntries) a.Add("--no-ignore");
            if (args.RetrieveRemoteStatus) { a.Add("-u"); Rev(a, args.Revision); }
            if (args.IgnoreExternals) a.Add("--ignore-externals");
            a.Add(target.Cli);
            var list = new List<SvnStatusEventArgs>();
            foreach (XElement e in RunXml("status", a).Descendants("entry"))
            {
                XElement w = e.Element("wc-status");
                string item = (string)w?.Attribute("item") ?? "none", props = (string)w?.Attribute("props") ?? "none";
                SvnStatus node = Status(item), prop = Status(props);
                if (node == SvnStatus.Normal && (prop == SvnStatus.Modified || prop == SvnStatus.Conflicted)) node = prop;
                if ((string)w?.Attribute("tree-conflicted") == "true") node = SvnStatus.Conflicted;
                string movedFrom = (string)w?.Attribute("moved-from");
                list.Add(new SvnStatusEventArgs
                {
                    FullPath = Full((string)e.Attribute("path")),
                    LocalNodeStatus = node,
                    LocalTextStatus = item == "modified" || item == "conflicted" || item == "merged" ? Status(item)
                        : item == "unversioned" || item == "ignored" || item == "none" ? SvnStatus.None : SvnStatus.Normal,
                    LocalPropertyStatus = prop,
                    MovedFrom = movedFrom == null ? null : Full(movedFrom),
                });
            }
            var versioned = list.Where(s => s.LocalNodeStatus != SvnStatus.NotVersioned && s.LocalNodeStatus != SvnStatus.Ignored).ToList();
            var infos = new Dictionary<string, SvnInfoEventArgs>();
            for (int i = 0; i < versioned.Count; i += 200)
            {
                var ia = new List<string> { "--xml", "--depth", "empty" };
                ia.AddRange(versioned.Skip(i).Take(200).Select(s => new SvnPathTarget(s.FullPath).Cli));
                foreach (SvnInfoEventArgs info in RunXml("info", ia, tolerant: true).Elements("entry").Select(ParseInfo))
                    infos[info.Path] = info;
            }
            foreach (SvnStatusEventArgs s in versioned)
                if (infos.TryGetValue(s.FullPath, out SvnInfoEventArgs info)) { s.NodeKind = info.NodeKind; s.Uri = info.Uri; }
            statuses = new Collection<SvnStatusEventArgs>(list);
            return true;
        }

        /// <summary>`svn proplist --xml -v --depth D [-r REV] TARGET`: one item per node that has properties.</summary>
        public bool GetPropertyList(SvnTarget target, SvnPropertyListArgs args, out Collection<SvnPropertyListEventArgs> list)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var a = new List<string> { "--xml", "-v", "--depth", Depth(args.Depth) };
            Rev(a, args.Revision);
            a.Add(target.Cli);
            list = new Collection<SvnPropertyListEventArgs>(RunXml("proplist", a).Elements("target").Select(t =>
            {
                var props = new SvnPropertyCollection();
                foreach (XElement p in t.Elements("property"))
                {
                    string v = (string)p.Attribute("encoding") == "base64" ? Encoding.UTF8.GetString(Convert.FromBase64String(p.Value)) : p.Value;
                    props.Add(new SvnPropertyValue((string)p.Attribute("name"), v));
                }
                return new SvnPropertyListEventArgs { Properties = props };
            }).ToList());
            return true;
        }

        /// <summary>`svn diff --summarize --xml --old=FROM[@R1] --new=TO[@R2]`; paths are made relative to FROM.</summary>
        public bool GetDiffSummary(SvnTarget from, SvnTarget to, out Collection<SvnDiffSummaryEventArgs> list)
        {
            if (from == null) throw new ArgumentNullException(nameof(from));
            if (to == null) throw new ArgumentNullException(nameof(to));
            XElement x = RunXml("diff", new[] { "--summarize", "--xml", "--old=" + from.Cli, "--new=" + to.Cli });
            string fromName = Uri.UnescapeDataString(from.TargetName).TrimEnd('/');
            list = new Collection<SvnDiffSummaryEventArgs>(x.Descendants("path").Select(p =>
            {
                string name = from is SvnUriTarget ? Uri.UnescapeDataString(p.Value) : Full(p.Value);
                string rel = name.StartsWith(fromName + "/", StringComparison.Ordinal) ? name.Substring(fromName.Length + 1) : name == fromName ? "" : name;
                string item = (string)p.Attribute("item");
                return new SvnDiffSummaryEventArgs
                {
                    Path = rel,
                    NodeKind = Kind((string)p.Attribute("kind")),
                    DiffKind = item == "added" ? SvnDiffKind.Added : item == "deleted" ? SvnDiffKind.Deleted : item == "modified" ? SvnDiffKind.Modified : SvnDiffKind.Normal,
                    FromUri = Child(from, rel),
                    ToUri = Child(to, rel),
                };
            }).ToList());
            return true;
        }

        static Uri Child(SvnTarget t, string rel)
        {
            if (t is not SvnUriTarget u) return null;
            if (rel.Length == 0) return u.Uri;
            return new Uri(u.Uri.AbsoluteUri.TrimEnd('/') + "/" + string.Join("/", rel.Split('/').Select(Uri.EscapeDataString)));
        }
        #endregion

        #region export, checkout, switch
        /// <summary>`svn export [--force] [-r REV] [--ignore-externals] [--native-eol EOL] FROM[@PEG] TO`; each "A    path" raises Notify.</summary>
        public bool Export(SvnTarget from, string toPath, SvnExportArgs args)
        {
            if (from == null) throw new ArgumentNullException(nameof(from));
            var to = new SvnPathTarget(toPath);
            var a = new List<string>();
            if (args.Overwrite) a.Add("--force");
            Rev(a, args.Revision);
            if (args.IgnoreExternals) a.Add("--ignore-externals");
            if (args.LineStyle == SvnLineStyle.CarriageReturnLinefeed) { a.Add("--native-eol"); a.Add("CRLF"); }
            a.Add(from.Cli);
            a.Add(to.Cli);
            Run("export", a, l => UpdateLine(l, to.FullPath, new SvnUpdateResult()));
            return true;
        }

        /// <summary>`svn checkout [-r REV] [--ignore-externals] [--force] URL[@PEG] PATH`.</summary>
        public bool CheckOut(SvnUriTarget url, string path, SvnCheckOutArgs args)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            var to = new SvnPathTarget(path);
            var a = new List<string>();
            Rev(a, args.Revision);
            if (args.IgnoreExternals) a.Add("--ignore-externals");
            if (args.AllowObstructions) a.Add("--force");
            a.Add(url.Cli);
            a.Add(to.FullPath); // checkout takes its PATH literally (no peg)
            Run("checkout", a, l => UpdateLine(l, to.FullPath, new SvnUpdateResult()));
            return true;
        }

        /// <summary>`svn switch [--ignore-externals] [--force] URL[@PEG] PATH`.</summary>
        public bool Switch(string path, SvnUriTarget target, SvnSwitchArgs args, out SvnUpdateResult result)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));
            var wc = new SvnPathTarget(path);
            var a = new List<string>();
            if (args.IgnoreExternals) a.Add("--ignore-externals");
            if (args.AllowObstructions) a.Add("--force");
            a.Add(target.Cli);
            a.Add(wc.FullPath); // switch takes its PATH literally (no peg)
            var r = new SvnUpdateResult();
            Run("switch", a, l => UpdateLine(l, wc.FullPath, r));
            result = r;
            return true;
        }

        static readonly Regex Completed = new Regex(@"^(?:Updated to|At|Checked out|Exported) revision (\d+)\.$");
        static readonly Regex StatusLine = new Regex(@"^([ADUCGER ][UCG ][B ][C ]) (.+)$");

        /// <summary>Parses a progress line of checkout/switch/export ("A    path", "Updated to revision N.").</summary>
        void UpdateLine(string line, string target, SvnUpdateResult result)
        {
            Match m = Completed.Match(line);
            if (m.Success || line == "Export complete.")
            {
                if (m.Success) result.Revision = long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                Raise(target);
                return;
            }
            m = StatusLine.Match(line);
            if (!m.Success || m.Groups[1].Value.Trim().Length == 0) return;
            Raise(m.Groups[2].Value);
        }
        #endregion

        #region add, commit, revert
        static readonly Regex AddLine = new Regex(@"^A +(?:\(bin\) +)?(.+)$");
        static readonly Regex CommitLine = new Regex(@"^(Adding|Sending|Deleting|Replacing)(?: +\(bin\))? +(.+)$");
        static readonly Regex Committed = new Regex(@"^Committed revision (\d+)\.$");
        static readonly Regex RevertLine = new Regex(@"^Reverted '(.+)'$");

        /// <summary>`svn add [--depth D] [--force] [--no-ignore] [--parents] PATH`.</summary>
        public bool Add(string path, SvnAddArgs args)
        {
            var a = new List<string>();
            if (args.Depth != SvnDepth.Infinity) { a.Add("--depth"); a.Add(Depth(args.Depth)); }
            if (args.Force) a.Add("--force");
            if (args.NoIgnore) a.Add("--no-ignore");
            if (args.AddParents) a.Add("--parents");
            a.Add(new SvnPathTarget(path).Cli);
            Run("add", a, l => { Match m = AddLine.Match(l); if (m.Success) Raise(m.Groups[1].Value); });
            return true;
        }

        /// <summary>`svn commit -m MSG [--depth D] PATH…`; result is null when nothing was committed.</summary>
        public bool Commit(ICollection<string> paths, SvnCommitArgs args, out SvnCommitResult result)
        {
            var a = new List<string> { "-m", args.LogMessage ?? "", "--force-log" };
            if (args.Depth != SvnDepth.Infinity) { a.Add("--depth"); a.Add(Depth(args.Depth)); }
            List<SvnPathTarget> targets = paths.Select(p => new SvnPathTarget(p)).ToList();
            a.AddRange(targets.Select(t => t.Cli));
            long revision = -1;
            Run("commit", a, l =>
            {
                Match m = Committed.Match(l);
                if (m.Success) { revision = long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture); return; }
                m = CommitLine.Match(l);
                if (!m.Success) return;
                Raise(m.Groups[2].Value);
            });
            result = null;
            if (revision < 0) return true;
            XElement props = RunXml("proplist", new[] { "--revprop", "-r", revision.ToString(CultureInfo.InvariantCulture), "--xml", "-v", targets[0].FullPath }); // --revprop takes its target literally
            string Prop(string n) => props.Descendants("property").FirstOrDefault(p => (string)p.Attribute("name") == n)?.Value;
            result = new SvnCommitResult { Revision = revision, Author = Prop("svn:author"), Time = Date(Prop("svn:date")) };
            return true;
        }

        /// <summary>`svn revert [--depth D] PATH…` (default depth empty).</summary>
        public bool Revert(ICollection<string> paths, SvnRevertArgs args)
        {
            var a = new List<string>();
            if (args.Depth != SvnDepth.Empty) { a.Add("--depth"); a.Add(Depth(args.Depth)); }
            a.AddRange(paths.Select(p => new SvnPathTarget(p).Cli));
            Run("revert", a, l => { Match m = RevertLine.Match(l); if (m.Success) Raise(m.Groups[1].Value); });
            return true;
        }
        #endregion

        #region helpers
        /// <summary>Raises Notify for a path svn printed (relative to the runner's cwd "/").</summary>
        void Raise(string printed)
        {
            if (string.IsNullOrEmpty(printed)) return;
            string full = Full(printed);
            SvnNodeKind kind = Directory.Exists(full) ? SvnNodeKind.Directory : File.Exists(full) ? SvnNodeKind.File : SvnNodeKind.None;
            OnNotify(new SvnNotifyEventArgs { Path = full, FullPath = full, NodeKind = kind });
        }

        /// <summary>A path svn printed, made absolute against "/".</summary>
        static string Full(string printed) => printed == null ? null : Path.TrimEndingDirectorySeparator(Path.GetFullPath(printed, "/"));

        static void Rev(List<string> a, SvnRevision r) { if (!SvnRevision.IsNone(r)) { a.Add("-r"); a.Add(r.Cli); } }

        static string Depth(SvnDepth d) => d switch
        {
            SvnDepth.Empty => "empty", SvnDepth.Files => "files", SvnDepth.Children => "immediates", _ => "infinity",
        };

        static SvnNodeKind Kind(string k) => k switch { "dir" => SvnNodeKind.Directory, "file" => SvnNodeKind.File, "none" => SvnNodeKind.None, null => SvnNodeKind.None, _ => SvnNodeKind.Unknown };

        static SvnStatus Status(string s) => s switch
        {
            "unversioned" => SvnStatus.NotVersioned, "normal" => SvnStatus.Normal, "added" => SvnStatus.Added, "missing" => SvnStatus.Missing,
            "deleted" => SvnStatus.Deleted, "replaced" => SvnStatus.Replaced, "modified" => SvnStatus.Modified, "merged" => SvnStatus.Merged,
            "conflicted" => SvnStatus.Conflicted, "ignored" => SvnStatus.Ignored, "obstructed" => SvnStatus.Obstructed,
            "external" => SvnStatus.External, "incomplete" => SvnStatus.Incomplete, _ => SvnStatus.None,
        };

        static Uri DirUri(string url, SvnNodeKind kind) =>
            string.IsNullOrEmpty(url) ? null : new Uri(kind == SvnNodeKind.Directory && !url.EndsWith("/", StringComparison.Ordinal) ? url + "/" : url);

        /// <summary>The number, or -1 (no revision) when absent or not a number: `svn info` of an added node
        /// prints revision="Resource is not under version control.".</summary>
        static long Long(XAttribute a) => a != null && long.TryParse(a.Value, NumberStyles.None, CultureInfo.InvariantCulture, out long n) ? n : -1;
        static bool? Bool(XAttribute a) => a == null ? (bool?)null : a.Value == "true";
        static DateTime Date(string s) => string.IsNullOrEmpty(s) ? DateTime.MinValue
            : DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        #endregion
    }
}
