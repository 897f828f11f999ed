/*
 * Builds throwaway Git and Subversion repositories for tests by running the command-line tools
 * inside a per-instance temp folder. Every tool call goes through Run, which sets a fixed Git
 * identity and turns a nonzero exit into an exception carrying the tool's error text. The
 * constructor creates Root, the helpers build repositories beneath it, and Dispose removes the
 * whole tree.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace IXVOTIA.SCM.Tests
{
    /// <summary>
    /// Makes the repositories the tests run on, in a temp folder that is removed on Dispose:
    /// a bare Git repository (master with three commits, a branch "feature" and a tag "v1.0"),
    /// and a Subversion repository in the layout Svn.cs reads: Trunk, Branch and Tag.
    /// </summary>
    public sealed class Repos : IDisposable
    {
        public Repos()
        {
            // Format "N" drops the hyphens, and its first eight characters give each instance its
            // own folder, so concurrent tests don't share repositories.
            Root = Path.Combine(Path.GetTempPath(), "scm-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so calling this twice with
        /// the same name returns the same path.
        /// </summary>
        public string NewFolder(string name)
        {
            string path = Path.Combine(Root, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Run(string cwd, string file, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo(file) { WorkingDirectory = cwd, RedirectStandardOutput = true, RedirectStandardError = true };
            // ArgumentList passes each argument as a separate item, so values with spaces such as
            // "feature work" need no quoting.
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            // A fixed author and committer lets git commit succeed on machines with no user
            // configured.
            info.Environment["GIT_AUTHOR_NAME"] = info.Environment["GIT_COMMITTER_NAME"] = "Tester";
            info.Environment["GIT_AUTHOR_EMAIL"] = info.Environment["GIT_COMMITTER_EMAIL"] = "tester@example.com";
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The exception names the command and its arguments and includes the standard
                // error text.
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(file + " " + string.Join(" ", args) + ": " + error);
                return output;
            }
        }

        public static string Git(string cwd, params string[] args) => Run(cwd, "git", args);

        public static void Write(string folder, string relPath, string text)
        {
            string path = Path.Combine(folder, relPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>The bare remote, and the work tree it was filled from.</summary>
        public string MakeGitRemote()
        {
            string bare = Path.Combine(Root, "remote.git");
            // "-b master" fixes the initial branch name whatever the machine's default is, so the
            // later push of "master" matches.
            Git(Root, "init", "-q", "--bare", "-b", "master", bare);
            string seed = NewFolder("seed");
            Git(seed, "init", "-q", "-b", "master");
            Write(seed, "a.txt", "one\n");
            Write(seed, "dir/b.txt", "bee\n");
            Git(seed, "add", "-A");
            Git(seed, "commit", "-q", "-m", "first");
            Write(seed, "a.txt", "one\ntwo\n");
            Git(seed, "commit", "-q", "-am", "second");
            // The tag is on the second commit, so at v1.0 a.txt has two lines, while master's tip
            // has three.
            Git(seed, "tag", "v1.0");
            Write(seed, "a.txt", "one\ntwo\nthree\n");
            Git(seed, "commit", "-q", "-am", "third");
            // The feature branch starts from the third commit and adds feature.txt, and switching
            // back leaves the seed tree on master.
            Git(seed, "checkout", "-q", "-b", "feature");
            Write(seed, "feature.txt", "feature\n");
            Git(seed, "add", "-A");
            Git(seed, "commit", "-q", "-m", "feature work");
            Git(seed, "checkout", "-q", "master");
            Git(seed, "remote", "add", "origin", bare);
            // Both branches and the tag are named explicitly, since a plain push would not send
            // the tag.
            Git(seed, "push", "-q", "origin", "master", "feature", "v1.0");
            return bare;
        }

        /// <summary>A Subversion repository: Trunk with a.txt and dir/b.txt over three
        /// revisions, a branch "feature" and a tag "v1.0"; returns its file:// URL.</summary>
        public string MakeSvnRepo()
        {
            string repo = Path.Combine(Root, "svnrepo");
            Run(Root, "svnadmin", "create", repo);
            string url = new Uri(repo).AbsoluteUri;
            Run(Root, "svn", "mkdir", "-q", "-m", "layout", url + "/Trunk", url + "/Branch", url + "/Tag");
            string wc = Path.Combine(Root, "svnseed");
            Run(Root, "svn", "checkout", "-q", url + "/Trunk", wc);
            Write(wc, "a.txt", "one\n");
            Write(wc, "dir/b.txt", "bee\n");
            // Adding "dir" also schedules dir/b.txt, because svn add recurses by default.
            Run(wc, "svn", "add", "-q", "a.txt", "dir");
            Run(wc, "svn", "commit", "-q", "-m", "first");
            Write(wc, "a.txt", "one\ntwo\n");
            Run(wc, "svn", "commit", "-q", "-m", "second");
            // Both copies are made on the server from Trunk's head, so the branch and the tag each
            // hold the two-line a.txt.
            Run(Root, "svn", "copy", "-q", "-m", "branch", url + "/Trunk", url + "/Branch/feature");
            Run(Root, "svn", "copy", "-q", "-m", "tag", url + "/Trunk", url + "/Tag/v1.0");
            return url;
        }

        public void Dispose()
        {
            try
            {
                // Read-only files would make the recursive delete throw, so each file's attributes
                // are reset to Normal first.
                foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                    File.SetAttributes(file, FileAttributes.Normal);
                Directory.Delete(Root, true);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
