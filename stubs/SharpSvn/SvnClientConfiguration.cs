// Stand-in for SharpSvn (Windows-only): the runtime configuration of a client. The client hands the
// work on to Debian's `svn` command-line client; each option becomes a --config-option on every run.
using System.Collections.Generic;

namespace SharpSvn
{
    /// <summary>Runtime options of one client (FILE:SECTION:OPTION=VALUE).</summary>
    public class SvnClientConfiguration
    {
        readonly List<string> options = new List<string>();
        internal SvnClientConfiguration() { }

        /// <summary>Sets an option of the "config" or "servers" file, e.g. ("servers", "global", "http-compression", "yes").</summary>
        public void SetOption(string file, string section, string option, string value)
        {
            string prefix = $"{file}:{section}:{option}=";
            lock (options) { options.RemoveAll(o => o.StartsWith(prefix, System.StringComparison.Ordinal)); options.Add(prefix + value); }
        }

        /// <summary>The --config-option values.</summary>
        internal string[] Options { get { lock (options) return options.ToArray(); } }
    }
}
