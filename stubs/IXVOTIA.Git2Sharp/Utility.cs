// Stand-in for the maker's IXVOTIA.Git2Sharp library (not available): entry points (LibGit2),
// patch application and folder diffs. Repository work is handed on to LibGit2Sharp 0.32.0; the
// two things LibGit2Sharp has no call for run the git CLI: applying a patch (`git apply`) and
// diffing two folders or files (`git diff --no-index`, which keeps file bytes untouched).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using IXVOTIA.Git2Sharp.Accessor;
using IXVOTIA.Git2Sharp.Exceptions;
using IXVOTIA.Git2Sharp.Interface;
using IXVOTIA.Git2Sharp.Unit.GitStruct.Handler;
using IXVOTIA.Git2Sharp.Unit.Struct;
using IXVOTIA.Git2Sharp.Utility;
using LibGit2Sharp;

namespace IXVOTIA.Git2Sharp.Utility
{
    /// <summary>Opens, clones and recognises repositories.</summary>
    public static class LibGit2
    {
        /// <summary>Opens a repository: workDir with its git folder, or a bare repository when both are the same folder.</summary>
        public static IGit2Accessor GetLibGit2(string workDir, string gitDir) => Git2Accessor.Open(workDir, gitDir);

        /// <summary>True when path is a working copy or a bare repository.</summary>
        public static bool IsWorkingCopy(string path) => !string.IsNullOrEmpty(path) && Repository.IsValid(path);

        /// <summary>Clones handler.Url into targetDir and opens it. The initial checkout raises OnClone per file;
        /// a cancel from any event throws GitCancelCloneException and removes what the clone created.</summary>
        public static IGit2Accessor Clone(string targetDir, CloneHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            if (string.IsNullOrWhiteSpace(handler.Url))
                throw new ArgumentNullException(nameof(handler.Url));
            string dir = Git2Core.Full(targetDir);
            bool existed = Directory.Exists(dir);
            bool ownsDir = !existed || !Directory.EnumerateFileSystemEntries(dir).Any();
            var guard = new Git2Guard();
            Repository repo = null;
            try
            {
                var fetch = new FetchOptions
                {
                    CredentialsProvider = Git2Core.Credentials(handler.UserName, handler.Password),
                    OnProgress = t => guard.Run(() => handler.RaiseProgress(t)),
                    OnTransferProgress = p => guard.Run(() => handler.RaiseTransfer(p)),
                };
                var options = new CloneOptions(fetch) { IsBare = handler.IsBare, Checkout = false };
                // libgit2 copies a plain local path without reporting progress, so nothing could
                // cancel it; its file:// URL goes through a transport that reports progress.
                string url = !handler.Url.Contains("://") && Directory.Exists(handler.Url) ? new Uri(Path.GetFullPath(handler.Url)).AbsoluteUri : handler.Url;
                string path = null;
                guard.Cancellable(() => path = Repository.Clone(url, dir, options), ex => new GitCancelCloneException("The clone was cancelled.", ex));
                repo = new Repository(path);
                if (url != handler.Url)
                    repo.Network.Remotes.Update("origin", r => r.Url = handler.Url);
                if (!handler.IsBare && repo.Head.Tip != null)
                {
                    var checkout = new CheckoutOptions
                    {
                        CheckoutModifiers = CheckoutModifiers.Force,
                        CheckoutNotifyFlags = CheckoutNotifyFlags.Updated,
                        OnCheckoutNotify = (p, f) => guard.Run(() => handler.RaiseClone(p, true)),
                        OnCheckoutProgress = (p, done, total) => { if (!string.IsNullOrEmpty(p)) guard.Run(() => handler.RaiseClone(p, false)); },
                    };
                    var tree = repo.Head.Tip.Tree;
                    guard.Cancellable(() => repo.Checkout(tree, null, checkout), ex => new GitCancelCloneException("The clone was cancelled.", ex));
                }
                var accessor = new Git2Accessor(repo, dir);
                repo = null;
                return accessor;
            }
            catch (Exception)
            {
                repo?.Dispose();
                if (ownsDir)
                    RemoveClone(dir, existed);
                throw;
            }
        }

        private static void RemoveClone(string dir, bool keepFolder)
        {
            try
            {
                if (!Directory.Exists(dir))
                    return;
                foreach (var file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                    File.SetAttributes(file, FileAttributes.Normal);
                if (!keepFolder)
                    Directory.Delete(dir, true);
                else
                {
                    foreach (var sub in Directory.EnumerateDirectories(dir))
                        Directory.Delete(sub, true);
                    foreach (var file in Directory.EnumerateFiles(dir))
                        File.Delete(file);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>Runs the git command line.</summary>
    internal static class GitCli
    {
        /// <summary>Runs git in workDir; returns the exit code with raw stdout and stderr text.</summary>
        internal static int Run(string workDir, IEnumerable<string> args, out byte[] stdout, out string stderr, IDictionary<string, string> environment = null)
        {
            var psi = new ProcessStartInfo("git")
            {
                WorkingDirectory = workDir,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            foreach (var arg in args)
                psi.ArgumentList.Add(arg);
            psi.Environment["GIT_TERMINAL_PROMPT"] = "0";
            psi.Environment["LC_ALL"] = "C";
            if (environment != null)
                foreach (var pair in environment)
                    psi.Environment[pair.Key] = pair.Value;
            using (var process = Process.Start(psi))
            {
                var error = process.StandardError.ReadToEndAsync();
                using (var output = new MemoryStream())
                {
                    process.StandardOutput.BaseStream.CopyTo(output);
                    process.WaitForExit();
                    stdout = output.ToArray();
                }
                stderr = error.Result;
                return process.ExitCode;
            }
        }
    }
}

namespace IXVOTIA.Git2Sharp.Unit.Struct
{
    /// <summary>Patch options (GNU patch vocabulary, applied with git apply).</summary>
    public class PatchArgs
    {
        /// <summary>Back up each patched file (file.orig, or Prefix + path).</summary>
        public bool? Backup { get; set; }
        /// <summary>Back up only when the patch does not match exactly; git apply never applies inexact hunks, so this makes no backup.</summary>
        public bool? BackupIfMismatch { get; set; }
        /// <summary>Backup name prefix.</summary>
        public string Prefix { get; set; }
        /// <summary>Binary mode; git apply always handles binary patches.</summary>
        public bool? Binary { get; set; }
        /// <summary>Ignore whitespace differences in context lines.</summary>
        public bool? IgnoreWhitespace { get; set; }
        /// <summary>GNU merge mode; git apply has no in-place conflict merge without the index, so it is not used.</summary>
        public bool? Merge { get; set; }
        /// <summary>Leading path components to strip (-p, default 1).</summary>
        public uint? Strip { get; set; }
        /// <summary>POSIX mode; no meaning for git apply.</summary>
        public bool? Posix { get; set; }
    }

    /// <summary>Diff options (none).</summary>
    public class DiffArgs
    {
    }

    /// <summary>Options of a patch file written from two folders.</summary>
    public class DiffPatchArgs
    {
        /// <summary>Context lines; 0 or less means git's default (3).</summary>
        public int OutputLineNum { get; set; }
        /// <summary>Patch file to write.</summary>
        public string PatchPath { get; set; }
    }
}

namespace IXVOTIA.Git2Sharp.Unit
{
    /// <summary>Applies unified/git patches to a folder (git apply, repository discovery limited to the folder).</summary>
    public sealed class Patch : IDisposable
    {
        /// <summary>Applies patchFile to workspace; throws when it does not apply.</summary>
        public bool Apply(string workspace, string patchFile, PatchArgs args)
        {
            args = args ?? new PatchArgs();
            string ws = Git2Core.Full(workspace), patch = Path.GetFullPath(patchFile);
            var environment = new Dictionary<string, string> { ["GIT_CEILING_DIRECTORIES"] = Path.GetDirectoryName(ws) ?? ws };
            var common = new List<string> { "apply", "-p" + (args.Strip ?? 1u), "--whitespace=nowarn" };
            if (args.IgnoreWhitespace == true)
                common.Add("--ignore-whitespace");

            if (args.Backup == true)
            {
                if (GitCli.Run(ws, common.Concat(new[] { "--numstat", "-z", patch }), out var list, out var listError, environment) != 0)
                    throw new InvalidOperationException(listError.Trim());
                foreach (var rel in PatchedPaths(Encoding.UTF8.GetString(list)))
                {
                    var file = Path.Combine(ws, rel);
                    if (!File.Exists(file))
                        continue;
                    var backup = string.IsNullOrEmpty(args.Prefix) ? file + ".orig" : Path.Combine(ws, args.Prefix + rel);
                    Directory.CreateDirectory(Path.GetDirectoryName(backup));
                    File.Copy(file, backup, true);
                }
            }

            if (GitCli.Run(ws, common.Concat(new[] { patch }), out _, out var error, environment) != 0)
                throw new InvalidOperationException($"The patch '{patchFile}' does not apply: {error.Trim()}");
            return true;
        }

        /// <summary>Paths from `git apply --numstat -z` (the old path of renames).</summary>
        private static IEnumerable<string> PatchedPaths(string numstat)
        {
            var tokens = numstat.Split('\0');
            for (int i = 0; i < tokens.Length; i++)
            {
                var parts = tokens[i].Split('\t');
                if (parts.Length < 3)
                    continue;
                if (parts[2].Length > 0)
                    yield return parts[2];
                else if (i + 2 < tokens.Length)
                {
                    yield return tokens[i + 1];
                    i += 2;
                }
            }
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose() { }
    }

    /// <summary>Unified diffs of two folders or files (git diff --no-index). Paths are labelled relative to the
    /// work folder without the a/ b/ prefixes, so folders named "a" and "b" give the usual "a/x b/x" headers.</summary>
    public sealed class Diff : IDisposable
    {
        /// <summary>Diff of pathA against pathB (files or folders, a missing side counts as empty). The reader is
        /// over memory, seekable, and independent of this object.</summary>
        public bool Compare(string workDir, string pathA, string pathB, DiffArgs args, out StreamReader result)
        {
            result = new StreamReader(new MemoryStream(Run(workDir, pathA, pathB, 3, false)), new UTF8Encoding(false), true);
            return true;
        }

        /// <summary>Writes the diff of dirA against dirB (with binary data) to PatchPath.</summary>
        public bool Patch(string workDir, string dirA, string dirB, DiffPatchArgs args)
        {
            if (args == null || string.IsNullOrEmpty(args.PatchPath))
                throw new ArgumentNullException(nameof(args));
            var bytes = Run(workDir, dirA, dirB, args.OutputLineNum > 0 ? args.OutputLineNum : 3, true);
            var target = Path.GetFullPath(args.PatchPath);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllBytes(target, bytes);
            return true;
        }

        private static byte[] Run(string workDir, string pathA, string pathB, int context, bool binary)
        {
            string wd = Git2Core.Full(string.IsNullOrEmpty(workDir) ? Directory.GetCurrentDirectory() : workDir);
            string fullA = Path.GetFullPath(pathA, wd), fullB = Path.GetFullPath(pathB, wd);
            bool dirA = Directory.Exists(fullA), dirB = Directory.Exists(fullB);
            bool fileA = File.Exists(fullA), fileB = File.Exists(fullB);
            if (!dirA && !dirB && !fileA && !fileB)
                return new byte[0];
            var created = new List<string>();
            try
            {
                // A missing folder opposite an existing one is compared as an empty folder.
                if ((dirA || dirB) && !(dirA && dirB))
                {
                    var missing = dirA ? fullB : fullA;
                    if (!File.Exists(missing))
                    {
                        Directory.CreateDirectory(missing);
                        created.Add(missing);
                    }
                }
                var args = new List<string> { "-c", "core.quotePath=false", "diff", "--no-index", "--no-prefix", "--no-color", "--no-ext-diff", "--no-textconv", "--no-renames", "-U" + context };
                if (binary)
                    args.Add("--binary");
                args.Add("--");
                args.Add(Label(wd, fullA, dirA || fileA || created.Contains(fullA)));
                args.Add(Label(wd, fullB, dirB || fileB || created.Contains(fullB)));
                int code = GitCli.Run(wd, args, out var output, out var error);
                if (code != 0 && code != 1)
                    throw new IOException($"git diff failed: {error.Trim()}");
                return output;
            }
            finally
            {
                foreach (var dir in created)
                    try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        private static string Label(string workDir, string full, bool exists)
        {
            if (!exists)
                return "/dev/null";
            var rel = Path.GetRelativePath(workDir, full);
            return rel.StartsWith("..", StringComparison.Ordinal) || Path.IsPathRooted(rel) ? full : rel.Replace('\\', '/');
        }

        /// <summary>Nothing to release.</summary>
        public void Dispose() { }
    }
}
