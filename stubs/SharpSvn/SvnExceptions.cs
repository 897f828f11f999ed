// Stand-in for SharpSvn (Windows-only): its exception types. The client hands the work on to
// Debian's `svn` command-line client and turns the `svn: E######: message` lines on its stderr
// into these, chosen by the error code's category as SharpSvn does (only the categories
// IXVOTIA.SCM catches get their own type).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SharpSvn
{
    /// <summary>Base of every Subversion error; carries the svn error number.</summary>
    public class SvnException : Exception
    {
        public SvnException(string message) : this(message, null, 0) { }
        internal SvnException(string message, Exception inner, int code) : base(message, inner) { SvnErrorCode = (SvnErrorCode)code; }

        /// <summary>The svn error number, e.g. 170000 for "E170000".</summary>
        public SvnErrorCode SvnErrorCode { get; }

        static readonly Regex Line = new Regex(@"^svn: (?:warning: )?([EW])(\d{6}): ?(.*)$");

        /// <summary>Builds the exception chain from svn's stderr: the first error is the outer one.
        /// When svn only wraps warnings (E200009 "some targets don't exist"), the warning is what SharpSvn throws.</summary>
        internal static SvnException FromStderr(string stderr, int exitCode)
        {
            var errs = new List<(char kind, int code, string msg)>();
            foreach (string raw in stderr.Split('\n'))
            {
                string l = raw.TrimEnd('\r');
                Match m = Line.Match(l);
                if (m.Success) errs.Add((m.Groups[1].Value[0], int.Parse(m.Groups[2].Value), m.Groups[3].Value));
                else if (errs.Count > 0 && l.Trim().Length > 0) { var e = errs[^1]; errs[^1] = (e.kind, e.code, e.msg + "\n" + l.Trim()); }
            }
            List<(char kind, int code, string msg)> es = errs.FindAll(e => e.kind == 'E'), ws = errs.FindAll(e => e.kind == 'W');
            if (ws.Count > 0 && es.TrueForAll(e => e.code == 200009)) { ws.AddRange(es); es = ws; }
            if (es.Count == 0)
                return new SvnException(stderr.Trim().Length > 0 ? stderr.Trim() : $"svn exited with code {exitCode}", null, 0);
            SvnException inner = null;
            for (int i = es.Count - 1; i >= 0; i--) inner = Create(es[i].code, es[i].msg, inner);
            return inner;
        }

        /// <summary>Picks the SharpSvn exception type for an svn error number (categories of 5000). Only the
        /// types IXVOTIA.SCM tells apart are kept; any other category stays a plain SvnException.</summary>
        internal static SvnException Create(int code, string msg, Exception inner)
        {
            if (code == (int)SvnErrorCode.SVN_ERR_CANCELLED) return new SvnOperationCanceledException(msg, inner, code);
            switch (code / 5000 * 5000)
            {
                case 155000: return new SvnWorkingCopyException(msg, inner, code);
                case 170000: case 175000: case 180000: case 210000: case 230000: return new SvnRepositoryIOException(msg, inner, code);
                default: return new SvnException(msg, inner, code);
            }
        }
    }

    /// <summary>Working-copy errors (E155xxx).</summary>
    public class SvnWorkingCopyException : SvnException
    {
        internal SvnWorkingCopyException(string message, Exception inner, int code) : base(message, inner, code) { }
    }

    /// <summary>Repository access errors (E170xxx, E175xxx, E180xxx, E210xxx, E230xxx), e.g. "URL doesn't exist".</summary>
    public class SvnRepositoryIOException : SvnException
    {
        internal SvnRepositoryIOException(string message, Exception inner, int code) : base(message, inner, code) { }
    }

    /// <summary>The operation was canceled through the Cancel event (E200015).</summary>
    public class SvnOperationCanceledException : SvnException
    {
        public SvnOperationCanceledException(string message) : base(message, null, (int)SvnErrorCode.SVN_ERR_CANCELLED) { }
        internal SvnOperationCanceledException(string message, Exception inner, int code) : base(message, inner, code) { }
    }
}
