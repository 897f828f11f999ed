// Stand-in for SharpSvn (Windows-only): the process runner behind SvnClient. It hands every command
// on to Debian's `svn` command-line client: one process per call, cwd "/", LC_ALL=C.UTF-8,
// --non-interactive --no-auth-cache, a private temporary --config-dir, the client's
// --config-options, and --username/--password-from-stdin when credentials are set.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SharpSvn
{
    public partial class SvnClient
    {
        Process running;

        /// <summary>Runs `svn COMMAND ARGS…`, hands each stdout line to onLine as it arrives, polls Cancel about
        /// every 100 ms and on each line, and returns the whole stdout. A non-zero exit throws the SvnException
        /// built from stderr, unless tolerant.</summary>
        internal string Run(string command, IEnumerable<string> args, Action<string> onLine = null, bool tolerant = false)
        {
            string configDir = Directory.CreateTempSubdirectory("sharpsvn-").FullName;
            var psi = new ProcessStartInfo("svn")
            {
                WorkingDirectory = "/", UseShellExecute = false, CreateNoWindow = true,
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = new UTF8Encoding(false), StandardErrorEncoding = new UTF8Encoding(false),
            };
            psi.Environment["LC_ALL"] = "C.UTF-8";
            psi.Environment.Remove("LANGUAGE");
            if (!psi.Environment.ContainsKey("SVN_SSH")) psi.Environment["SVN_SSH"] = "ssh -o BatchMode=yes";
            psi.ArgumentList.Add(command);
            foreach (string a in args) psi.ArgumentList.Add(a);
            foreach (string a in new[] { "--non-interactive", "--no-auth-cache", "--config-dir", configDir }) psi.ArgumentList.Add(a);
            foreach (string o in Configuration.Options) { psi.ArgumentList.Add("--config-option"); psi.ArgumentList.Add(o); }
            NetworkCredential cred = Authentication.Credential;
            string password = null;
            if (!string.IsNullOrEmpty(cred?.UserName))
            {
                psi.ArgumentList.Add("--username"); psi.ArgumentList.Add(cred.UserName);
                if (!string.IsNullOrEmpty(cred.Password)) { psi.ArgumentList.Add("--password-from-stdin"); password = cred.Password; }
            }

            var stdout = new StringBuilder();
            var stderr = new StringBuilder();
            var lines = new BlockingCollection<string>();
            Process p = null;
            try
            {
                p = Process.Start(psi);
                running = p;
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (stderr) stderr.Append(e.Data).Append('\n'); };
                p.BeginErrorReadLine();
                new Thread(() =>
                {
                    try { string l; while ((l = p.StandardOutput.ReadLine()) != null) lines.Add(l); }
                    catch (Exception) { }
                    finally { lines.CompleteAdding(); }
                }) { IsBackground = true }.Start();
                try { if (password != null) p.StandardInput.Write(password + "\n"); p.StandardInput.Close(); }
                catch (IOException) { }

                while (!lines.IsCompleted)
                {
                    if (lines.TryTake(out string line, 100))
                    {
                        stdout.Append(line).Append('\n');
                        onLine?.Invoke(line);
                    }
                    var c = new SvnCancelEventArgs();
                    OnCancel(c);
                    if (c.Cancel) throw new SvnOperationCanceledException("Operation canceled");
                }
                p.WaitForExit();
                if (p.ExitCode != 0 && !tolerant)
                {
                    lock (stderr) throw SvnException.FromStderr(stderr.ToString(), p.ExitCode);
                }
                return stdout.ToString();
            }
            finally
            {
                running = null;
                if (p != null)
                {
                    try { if (!p.HasExited) { p.Kill(true); p.WaitForExit(5000); } } catch (Exception) { }
                    p.Dispose();
                }
                try { Directory.Delete(configDir, true); } catch (Exception) { }
            }
        }

        /// <summary>Runs a command that has --xml and returns the root element.</summary>
        internal XElement RunXml(string command, IEnumerable<string> args, bool tolerant = false)
        {
            string text = Run(command, args, null, tolerant);
            return string.IsNullOrWhiteSpace(text) ? new XElement("empty") : XDocument.Parse(text, LoadOptions.PreserveWhitespace).Root;
        }

        /// <summary>Kills a command that is still running.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing here only kills a command still running and releases nothing else, so later
        /// calls still start new svn processes, whereas SharpSvn's Dispose releases the client's
        /// native resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try { Process p = running; if (p != null && !p.HasExited) p.Kill(true); } catch (Exception) { }
        }
    }
}
