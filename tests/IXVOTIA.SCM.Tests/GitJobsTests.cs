/*
 * Runs each Git job of SCMClient end to end against a git remote and clones of it, then checks
 * both the call's result and the repository state through the git command line. Each test instance
 * gets its own Repos scratch area and remote, made in the constructor and handed back through
 * Dispose, so tests share no repository state. The helpers build options bound to a workspace,
 * collect Fail events as "code: message" strings and answer identity queries. The assertions
 * expect the remote's master to hold commits "first", "second" and "third", a tag v1.0 on
 * master~1, and a feature branch that adds feature.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Option;
using IXVOTIA.SCM.Interface.Repo;
using Xunit;

namespace IXVOTIA.SCM.Tests
{
    /// <summary>The Git jobs, each run the way a caller runs it: SCMClient, an option, one call.</summary>
    public sealed class GitJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so every test gets a fresh
        /// scratch root and remote, and Dispose hands the cleanup back to Repos.
        /// </summary>
        private readonly Repos repos = new Repos();
        private readonly string remote;

        public GitJobsTests()
        {
            remote = repos.MakeGitRemote();
        }

        public void Dispose() => repos.Dispose();

        #region helpers

        /// <summary>
        /// Clones with the git command line rather than SCMClient, so tests of other jobs don't
        /// rely on CloneRepository. git refuses to clone into a non-empty folder, so each name can
        /// be cloned only once per test.
        /// </summary>
        private string Clone(string name)
        {
            string ws = Path.Combine(repos.Root, name);
            Repos.Git(repos.Root, "clone", "-q", remote, ws);
            return ws;
        }

        /// <summary>
        /// A relative name written with '/', such as "dir/b.txt", goes to Path.Combine unchanged;
        /// both Linux and Windows accept it.
        /// </summary>
        private static string Text(string folder, string rel) => File.ReadAllText(Path.Combine(folder, rel));

        /// <summary>
        /// Trim removes git's trailing newline, so hashes and porcelain lines compare directly and
        /// a clean status gives "". It also removes a leading space, so a change only in the
        /// worktree (" M a.txt") would come back starting with the status letter.
        /// </summary>
        private static string Git(string cwd, params string[] args) => Repos.Git(cwd, args).Trim();

        /// <summary>
        /// Sets only Workspace; options that need a URL, a patch path or a remote name are built
        /// directly in the tests.
        /// </summary>
        private static T Opt<T>(string ws) where T : SCMOption, new() => new T { Workspace = ws };

        /// <summary>The Fail events of an option, as "code: message".</summary>
        private static List<string> Fails(SCMOption option)
        {
            // Only Fail events raised after this subscription are collected, so it is called
            // before the job runs. Tests then check the code prefix, for example "-101:", and use
            // Assert.Single to require that exactly one failure was raised.
            var fails = new List<string>();
            option.Fail += (s, e) => fails.Add(e.ErrorCode + ": " + e.Message);
            return fails;
        }

        /// <summary>Answers the identity query the way a caller does, so commits do not depend on git config.</summary>
        private static T AsTester<T>(T option) where T : ISCMAuthenticationOption
        {
            // Commits, merges and pulls ask for a name through this event. The Commit test reads
            // "Tester" and this email back from the log.
            option.QueryUserIdentity += (s, e) => { e.UserName = "Tester"; e.Email = "tester@example.com"; };
            return option;
        }

        /// <summary>
        /// Single throws when no entry, or more than one, has the name, so this also checks that
        /// the name is unique. Backslashes become '/' so that Windows paths compare the same way.
        /// </summary>
        private static IFileSystemEntry Entry(IEnumerable<IFileSystemEntry> entries, string rel) =>
            entries.Single(e => e.RelPath.Replace('\\', '/') == rel);

        #endregion

        [Fact]
        public void RootAndAbility()
        {
            // The client is opened on a plain folder, yet it answers for paths inside the clone,
            // so the root is found from the given path and not from the client's folder.
            string ws = Clone("ws");
            string plain = repos.NewFolder("plain");
            using (var client = new SCMClient(plain))
            {
                Assert.Equal(ws, client.GetVersionControlRoot(Path.Combine(ws, "dir", "b.txt")));

                // The file is changed before the ability query; with that change in place, the
                // test expects a new commit to be possible.
                File.AppendAllText(Path.Combine(ws, "dir", "b.txt"), "changed\n");
                IVersionControlAbility git = client.GetVersionControlAbility(Path.Combine(ws, "dir", "b.txt"));
                Assert.Equal(eRepositoryType.Git, git.Path.RepositoryType);
                Assert.True(git.CreateNewCommit);

                Assert.Null(client.GetVersionControlRoot(plain));
                // With no argument, the query is about the client's own plain folder, which has no
                // repository type and allows no commit.
                IVersionControlAbility none = client.GetVersionControlAbility();
                Assert.Null(none.Path.RepositoryType);
                Assert.False(none.CreateNewCommit);
            }
        }

        [Fact]
        public void RootAndAbility_UntrackedFileAndFolder()
        {
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "new.txt"), "new\n");
            using (var client = new SCMClient(ws))
            {
                // An untracked file can be staged.
                IPathAbility file = client.GetVersionControlAbility(Path.Combine(ws, "new.txt")).Path;
                Assert.True(file.AddToIndex);
                Assert.Equal(eFileEntryStatus.Untracked, file.Entry.Status);

                // A folder holding one tracked file is the folder, not that file.
                IPathAbility dir = client.GetVersionControlAbility(Path.Combine(ws, "dir")).Path;
                Assert.Equal("dir", dir.Entry.RelPath.Replace('\\', '/'));
                Assert.True(dir.Entry.IsDirectory);
            }
        }

        [Fact]
        public void ServerTypeAndLogin()
        {
            string plain = repos.NewFolder("plain");
            using (var client = new SCMClient(plain))
            {
                Assert.True(client.GetServerType(new SCMGetServerTypeOption { Workspace = plain, URL = remote }, out eServerType type));
                Assert.Equal(eServerType.GIT, type);
                // TryToLogin asks for a real login (without it Login has nothing to do); here by file:// URL.
                Assert.True(client.Login(new SCMGetServerTypeOption { Workspace = plain, URL = new Uri(remote).AbsoluteUri, TryToLogin = true }));

                // A folder that is no repository: the probe finds no server type (and raises no
                // Fail: it is a query), the login fails with -101 (server type unknown).
                Assert.False(client.GetServerType(new SCMGetServerTypeOption { Workspace = plain, URL = plain }, out type));
                // A failed probe still sets the out value, to UnKnow.
                Assert.Equal(eServerType.UnKnow, type);
                var login = new SCMGetServerTypeOption { Workspace = plain, URL = plain, TryToLogin = true };
                var loginFails = Fails(login);
                Assert.False(client.Login(login));
                // Assert.Single requires exactly one Fail, so the failed login must raise it only
                // once.
                Assert.StartsWith("-101:", Assert.Single(loginFails));
            }
        }

        [Fact]
        public void CloneRepository()
        {
            string ws = Path.Combine(repos.Root, "ws");
            var events = new List<string>();
            var option = new SCMCloneOption { Workspace = ws, URL = remote };
            option.BeginClone += (s, e) => events.Add("begin");
            option.EndClone += (s, e) => events.Add("end");
            var fails = Fails(option);
            using (var client = new SCMClient(ws))
                Assert.True(client.CloneRepository(option));
            Assert.Empty(fails);
            // The two events must be raised in this order, each once.
            Assert.Equal(new[] { "begin", "end" }, events);
            Assert.Equal("one\ntwo\nthree\n", Text(ws, "a.txt"));
            Assert.Equal("bee\n", Text(ws, "dir/b.txt"));
            using (var client = new SCMClient(ws))
                Assert.Equal(eRepositoryType.Git, client.GetVersionControlAbility().Path.RepositoryType);

            string cached = Path.Combine(repos.Root, "cached");
            // The cache root is read from this process-wide variable. The previous value is put
            // back in finally, so an assertion that fails cannot leak the setting into other
            // tests.
            string previous = System.Environment.GetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT");
            System.Environment.SetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT", repos.NewFolder("cache"));
            try
            {
                var cacheOption = new SCMCloneOption { Workspace = cached, URL = remote, UseCache = true };
                var cacheFails = Fails(cacheOption);
                using (var client = new SCMClient(cached))
                    Assert.True(client.CloneRepository(cacheOption), string.Join(" | ", cacheFails));
                Assert.Empty(cacheFails);
                Assert.Equal("one\ntwo\nthree\n", Text(cached, "a.txt"));
                // A non-empty cache folder shows that the clone really went through the cache.
                Assert.NotEmpty(Directory.GetFileSystemEntries(Path.Combine(repos.Root, "cache")));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT", previous);
            }

            using (var client = new SCMClient(ws))
                Assert.Throws<ArgumentNullException>(() => client.CloneRepository(new SCMCloneOption { Workspace = ws, URL = "" }));
        }

        [Fact]
        public void CloneRepository_Identity()
        {
            // The requested branch or tag, or the target the user picks, is what gets checked out,
            // through the cache or not.
            string previous = System.Environment.GetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT");
            System.Environment.SetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT", repos.NewFolder("cache"));
            try
            {
                // Each row gives the folder name, the identity type and name, a file, the text
                // that file must hold afterwards, and whether the cache is used. The tag row
                // expects a.txt as it was at v1.0 (two lines). The picked row expects master's
                // three lines because the handler picks master. The last row repeats the branch
                // case without the cache.
                foreach (var (name, type, id, file, text, cache) in new[] {
                    ("branch", eSCMIdentityType.Branch, "origin/feature", "feature.txt", "feature\n", true),
                    ("tag", eSCMIdentityType.Tag, "v1.0", "a.txt", "one\ntwo\n", true),
                    ("picked", eSCMIdentityType.None, null, "a.txt", "one\ntwo\nthree\n", true),
                    ("plain", eSCMIdentityType.Branch, "origin/feature", "feature.txt", "feature\n", false) })
                {
                    string ws = Path.Combine(repos.Root, name);
                    // Checkout targets are listed only when no identity is given, so the
                    // ChooseCheckoutTarget handler is attached to every row but matters only for
                    // the picked row. There, Single throws unless exactly one target is named
                    // "master".
                    var option = new SCMCloneOption { Workspace = ws, URL = remote, UseCache = cache, ListAvailableCheckoutTargets = id == null };
                    option.Identity.Type = type;
                    option.Identity.Identity = id;
                    option.ChooseCheckoutTarget += (s, e) => e.CheckoutTarget = e.RepoTargets.Single(t => t.Name == "master");
                    var fails = Fails(option);
                    using (var client = new SCMClient(ws))
                        Assert.True(client.CloneRepository(option), string.Join(" | ", fails));
                    Assert.Equal(text, Text(ws, file));
                }
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("IXVOTIA_SCM_CACHE_ROOT", previous);
            }
        }

        [Fact]
        public void ExportRepository()
        {
            // From the remote's URL into a folder.
            string plain = repos.NewFolder("plain");
            string outDir = Path.Combine(repos.Root, "out");
            using (var client = new SCMClient(plain))
            {
                var option = new SCMExportOption { Workspace = plain, URL = remote, OutputDir = outDir };
                var fails = Fails(option);
                Assert.True(client.ExportRepository(option));
                Assert.Empty(fails);
            }
            Assert.Equal("one\ntwo\nthree\n", Text(outDir, "a.txt"));
            Assert.Equal("bee\n", Text(outDir, "dir/b.txt"));
            // An export holds files only, with no .git folder.
            Assert.False(Directory.Exists(Path.Combine(outDir, ".git")));

            // From a clone of that URL into a zip: HEAD's files, not the local edit.
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "a.txt"), "local edit\n");
            string zipDir = Path.Combine(repos.Root, "zip");
            using (var client = new SCMClient(ws))
            {
                var option = new SCMExportOption { Workspace = ws, URL = remote, OutputDir = zipDir };
                option.Zip.Zip = true;
                option.Zip.Filename = "export.zip";
                var fails = Fails(option);
                Assert.True(client.ExportRepository(option));
                Assert.Empty(fails);
            }
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(zipDir, "export.zip")))
            {
                // The zip must hold exactly these two file entries, with no entry for the dir
                // folder or for .git. Sorting makes the comparison independent of the archive's
                // order.
                Assert.Equal(new[] { "a.txt", "dir/b.txt" }, zip.Entries.Select(e => e.FullName.Replace('\\', '/')).OrderBy(n => n));
                using (var reader = new StreamReader(zip.GetEntry("a.txt").Open()))
                    Assert.Equal("one\ntwo\nthree\n", reader.ReadToEnd());
            }
        }

        [Fact]
        public void ExportRepository_NamedPaths()
        {
            // The checked-out event names the exported file in the export folder.
            string plain = repos.NewFolder("plain");
            string outDir = Path.Combine(repos.Root, "out");
            using (var client = new SCMClient(plain))
            {
                var option = new SCMExportOption { Workspace = plain, URL = remote, OutputDir = outDir };
                // Restricts the export to one path, given relative and with '/'.
                option.Paths.Add("dir/b.txt");
                var landed = new List<IFileSystemEntry>();
                option.CheckedOutEntry += (s, e) => landed.Add(e.Entry);
                var fails = Fails(option);
                Assert.True(client.ExportRepository(option));
                Assert.Empty(fails);
                // Only the named file is reported, and its FullPath points into OutputDir, not
                // into a workspace.
                IFileSystemEntry entry = Assert.Single(landed);
                Assert.Equal("dir/b.txt", entry.RelPath.Replace('\\', '/'));
                Assert.Equal(Path.Combine(outDir, "dir", "b.txt"), entry.FullPath);
            }
            Assert.Equal("bee\n", Text(outDir, "dir/b.txt"));
        }

        [Fact]
        public void LocalStatus()
        {
            string ws = Clone("ws");
            File.AppendAllText(Path.Combine(ws, "a.txt"), "four\n");
            File.WriteAllText(Path.Combine(ws, "new.txt"), "new\n");
            // Deleted from disk without git rm, so it is expected to show as Missing rather than
            // deleted from the index.
            File.Delete(Path.Combine(ws, "dir", "b.txt"));
            using (var client = new SCMClient(ws))
            {
                var option = Opt<SCMStatusOption>(ws);
                var listed = new List<IFileSystemEntry>();
                option.ListStatus += (s, e) => listed.Add(e.Entry);
                Assert.True(client.GetLocalStatus(option, out var entries));
                // Unchanged files are not listed: only the modified, untracked and missing files,
                // so the count is 3.
                Assert.Equal(3, entries.Count);
                Assert.Equal(eFileEntryStatus.Modified, Entry(entries, "a.txt").Status);
                Assert.Equal(eFileEntryStatus.Untracked, Entry(entries, "new.txt").Status);
                Assert.Equal(eFileEntryStatus.Missing, Entry(entries, "dir/b.txt").Status);
                // ListStatus is raised once for each entry returned.
                Assert.Equal(3, listed.Count);
            }

            string plain = repos.NewFolder("plain");
            File.WriteAllText(Path.Combine(plain, "x.txt"), "x");
            using (var client = new SCMClient(plain))
            {
                // A folder that holds no repository still gives a status, and its files are
                // reported as Normal.
                Assert.True(client.GetLocalStatus(Opt<SCMStatusOption>(plain), out var entries));
                Assert.Equal(eFileEntryStatus.Normal, Entry(entries, "x.txt").Status);
            }
        }

        [Fact]
        public void LocalStatus_NamedPaths()
        {
            string ws = Clone("ws");
            File.AppendAllText(Path.Combine(ws, "a.txt"), "four\n");
            File.WriteAllText(Path.Combine(ws, "new.txt"), "new\n");
            using (var client = new SCMClient(ws))
            {
                var option = Opt<SCMStatusOption>(ws);
                // With Paths set, new.txt is left out even though it is untracked; only a.txt is
                // returned.
                option.Paths = new List<string> { "a.txt" };
                Assert.True(client.GetLocalStatus(option, out var entries));
                Assert.Equal(eFileEntryStatus.Modified, Assert.Single(entries).Status);
                Assert.Equal("a.txt", entries.Single().RelPath);
            }
        }

        [Fact]
        public void Index()
        {
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "new.txt"), "new\n");
            File.WriteAllText(Path.Combine(ws, "a.txt"), "changed\n");
            using (var client = new SCMClient(ws))
            {
                var add = Opt<SCMPathOption>(ws);
                add.Paths = new[] { "new.txt" };
                var added = new List<IFileSystemEntry>();
                add.PathAction += (s, e) => added.Add(e.Entry);
                Assert.True(client.AddToIndex(add));
                // Porcelain "A  " means the file is added in the index with no further change in
                // the worktree.
                Assert.Equal("A  new.txt", Git(ws, "status", "--porcelain", "new.txt"));
                Assert.Equal("new.txt", Assert.Single(added).RelPath);

                var delete = Opt<SCMPathOption>(ws);
                delete.Paths = new[] { "dir/b.txt" };
                Assert.True(client.DeleteFromIndex(delete));
                Assert.Equal("D  dir/b.txt", Git(ws, "status", "--porcelain", "dir/b.txt"));
                // Deleting from the index also removes the file from disk, as git rm does.
                Assert.False(File.Exists(Path.Combine(ws, "dir", "b.txt")));

                var revert = Opt<SCMPathOption>(ws);
                revert.Paths = new[] { "a.txt" };
                Assert.True(client.RevertLocalChanges(revert));
                Assert.Equal("one\ntwo\nthree\n", Text(ws, "a.txt"));
                // Reverting restores the committed text, and the empty status shows that nothing
                // is left in the index or the worktree.
                Assert.Equal("", Git(ws, "status", "--porcelain", "a.txt"));

                // A change in the index only is reverted too.
                File.WriteAllText(Path.Combine(ws, "a.txt"), "staged\n");
                Git(ws, "add", "a.txt");
                Assert.True(client.RevertLocalChanges(revert));
                Assert.Equal("", Git(ws, "status", "--porcelain", "a.txt"));

                // A path outside the workspace is dropped, and reverts nothing else.
                File.WriteAllText(Path.Combine(ws, "a.txt"), "kept\n");
                // The same option is reused with a path in the scratch root, outside the clone.
                // The call still succeeds, and the local edit to a.txt must survive.
                revert.Paths = new[] { Path.Combine(repos.Root, "elsewhere.txt") };
                Assert.True(client.RevertLocalChanges(revert));
                Assert.Equal("kept\n", Text(ws, "a.txt"));
            }
        }

        [Fact]
        public void Index_RootedPaths()
        {
            // A rooted path outside the workspace is dropped; the one inside is removed.
            string ws = Clone("ws");
            string outside = Path.Combine(repos.NewFolder("elsewhere"), "x.txt");
            File.WriteAllText(outside, "x\n");
            using (var client = new SCMClient(ws))
            {
                var delete = Opt<SCMPathOption>(ws);
                delete.Paths = new[] { Path.Combine(ws, "dir", "b.txt"), outside };
                var fails = Fails(delete);
                // The call still returns true although one of its two paths was dropped.
                Assert.True(client.DeleteFromIndex(delete), string.Join(" | ", fails));
                Assert.Equal("D  dir/b.txt", Git(ws, "status", "--porcelain", "dir/b.txt"));
                // The outside file is left on disk.
                Assert.True(File.Exists(outside));
            }
        }

        [Fact]
        public void Commit()
        {
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "a.txt"), "changed\n");
            // Only a.txt is staged, so that is the change the commit records.
            Git(ws, "add", "a.txt");
            using (var client = new SCMClient(ws))
            {
                var option = AsTester(Opt<SCMCommitOption>(ws));
                option.CommitMessage = "my change";
                var events = new List<string>();
                option.BeginCommit += (s, e) => events.Add("begin");
                option.EndCommit += (s, e) => events.Add("end");
                Assert.True(client.Commit(option));
                Assert.Equal(new[] { "begin", "end" }, events);

                Assert.True(client.GetLogs(Opt<SCMLogOption>(ws), out var logs));
                // Logs come newest first, so the first entry is the commit just made.
                ICommitLog head = logs.First();
                Assert.Equal("my change", head.Message);
                Assert.Equal("Tester", head.Author);
                Assert.Equal("tester@example.com", head.Git.Author.Email);
                // Revision is the full hash that rev-parse prints.
                Assert.Equal(Git(ws, "rev-parse", "HEAD"), head.Revision);
            }
        }

        [Fact]
        public void LogsAndDiffs()
        {
            string ws = Clone("ws");
            // master~2 is the first commit and master the third, so the diff spans the second and
            // third commits.
            string first = Git(ws, "rev-parse", "master~2"), third = Git(ws, "rev-parse", "master");
            using (var client = new SCMClient(ws))
            {
                var logOption = Opt<SCMLogOption>(ws);
                var listed = new List<string>();
                logOption.ListLogHandlers += (s, e) => listed.Add(e.Log.Message);
                Assert.True(client.GetLogs(logOption, out var logs));
                Assert.Equal(new[] { "third", "second", "first" }, logs.Select(l => l.Message));
                // ListLogHandlers is raised once per log, in the same newest-first order as the
                // returned list.
                Assert.Equal(new[] { "third", "second", "first" }, listed);

                var diff = Opt<SCMDiffOption>(ws);
                diff.StartIdentity.Type = eSCMIdentityType.Revision;
                diff.StartIdentity.Identity = first;
                diff.EndIdentity.Type = eSCMIdentityType.Revision;
                diff.EndIdentity.Identity = third;
                Assert.True(client.GetDiff(diff, out StreamReader reader));
                string text;
                using (reader)
                    text = reader.ReadToEnd();
                Assert.Contains("+two", text);
                Assert.Contains("+three", text);
                // b.txt is not changed between the first and third commits, so it must not appear
                // in the diff.
                Assert.DoesNotContain("b.txt", text);

                var changes = Opt<SCMDiffOption>(ws);
                changes.StartIdentity.Type = eSCMIdentityType.Revision;
                changes.StartIdentity.Identity = first;
                changes.EndIdentity.Type = eSCMIdentityType.Branch;
                changes.EndIdentity.Identity = "origin/feature";
                Assert.True(client.GetDiffChanges(changes, out var entries));
                // Between the first commit and origin/feature, a.txt is expected to differ and
                // feature.txt to be new. Sorting removes any dependence on the order of entries.
                Assert.Equal(new[] { "a.txt", "feature.txt" }, entries.Select(e => e.RelPath.Replace('\\', '/')).OrderBy(p => p));
                Assert.True(Entry(entries, "a.txt").IsModified);
                Assert.True(Entry(entries, "feature.txt").IsAdded);
            }
        }

        [Fact]
        public void Patch()
        {
            string ws = Clone("ws");
            string first = Git(ws, "rev-parse", "master~2"), third = Git(ws, "rev-parse", "master");
            string patchDir = Path.Combine(repos.Root, "patches");
            string patch;
            using (var client = new SCMClient(ws))
            {
                var option = Opt<SCMCreatePatchOption>(ws);
                option.StartIdentity.Type = eSCMIdentityType.Revision;
                option.StartIdentity.Identity = first;
                option.EndIdentity.Type = eSCMIdentityType.Revision;
                option.EndIdentity.Identity = third;
                // The patch file is written to OutputDir under Filename, and CreatePatch returns
                // its path.
                option.Patch.OutputDir = patchDir;
                option.Patch.Filename = "change.patch";
                var fails = Fails(option);
                Assert.True(client.CreatePatch(option, out patch));
                Assert.Empty(fails);
            }
            Assert.True(File.Exists(patch));

            string other = Clone("other");
            // The second clone is moved back to the first commit, so the patch's context matches
            // and it brings a.txt up to the third commit.
            Git(other, "reset", "-q", "--hard", first);
            using (var client = new SCMClient(other))
            {
                var option = new SCMApplyPatchOption { Workspace = other, PatchPath = patch };
                var fails = Fails(option);
                Assert.True(client.ApplyPatch(option));
                Assert.Empty(fails);
            }
            Assert.Equal("one\ntwo\nthree\n", Text(other, "a.txt"));
        }

        [Fact]
        public void Patch_FailedSection()
        {
            // One section applies, the other does not: the call reports it and returns false.
            string ws = Clone("ws");
            string patch = Path.Combine(repos.Root, "mixed.patch");
            // The b.txt hunk replaces the "bee" line that the file holds. The a.txt hunk removes a
            // line that a.txt does not contain, so only that hunk is rejected.
            File.WriteAllText(patch,
                "diff --git a/dir/b.txt b/dir/b.txt\n--- a/dir/b.txt\n+++ b/dir/b.txt\n@@ -1 +1 @@\n-bee\n+BEE\n" +
                "diff --git a/a.txt b/a.txt\n--- a/a.txt\n+++ b/a.txt\n@@ -1 +1 @@\n-nothing like this\n+x\n");
            using (var client = new SCMClient(ws))
            {
                var option = new SCMApplyPatchOption { Workspace = ws, PatchPath = patch };
                var fails = Fails(option);
                Assert.False(client.ApplyPatch(option));
                // A single Fail with code 500 is raised for the rejected hunk.
                Assert.StartsWith("500:", Assert.Single(fails));
            }
            // The hunk that applied stays applied; nothing is rolled back.
            Assert.Equal("BEE\n", Text(ws, "dir/b.txt"));
            Assert.Equal("one\ntwo\nthree\n", Text(ws, "a.txt"));
        }

        [Fact]
        public void Branches()
        {
            string ws = Clone("ws");
            string first = Git(ws, "rev-parse", "master~2");
            using (var client = new SCMClient(ws))
            {
                var list = Opt<SCMBranchListOption>(ws);
                var listed = new List<string>();
                list.ListBranches += (s, e) => listed.Add(e.Branch.Name);
                Assert.True(client.GetBranches(list, out var branches));
                // The list holds the local master plus the remote-tracking branches, named with
                // their "origin/" prefix. It is sorted here because the returned order is not
                // checked.
                Assert.Equal(new[] { "master", "origin/feature", "origin/master" }, branches.Select(b => b.Name).OrderBy(n => n));
                // The ListBranches events come in the same order as the returned list.
                Assert.Equal(branches.Select(b => b.Name), listed);
                Assert.True(branches.Single(b => b.Name == "master").IsCurrentRepositoryHead);

                var toFeature = Opt<SCMBranchSwitchOption>(ws);
                toFeature.Identity.Type = eSCMIdentityType.Branch;
                toFeature.Identity.Identity = "origin/feature";
                var events = new List<string>();
                toFeature.BeginCheckoutBranch += (s, e) => events.Add("begin");
                toFeature.EndCheckoutBranch += (s, e) => events.Add("end");
                Assert.True(client.SwitchToBranch(toFeature));
                Assert.Equal(new[] { "begin", "end" }, events);
                // Switching to "origin/feature" leaves HEAD on a local branch named "feature".
                Assert.Equal("feature", Git(ws, "rev-parse", "--abbrev-ref", "HEAD"));
                Assert.Equal("feature\n", Text(ws, "feature.txt"));

                var toFirst = Opt<SCMSwitchOption>(ws);
                toFirst.Identity.Type = eSCMIdentityType.Revision;
                // A 10-character abbreviated hash is accepted. Afterwards HEAD is the first
                // commit's full hash, and feature.txt, which that commit lacks, is removed.
                toFirst.Identity.Identity = first.Substring(0, 10);
                Assert.True(client.SwitchToSpecifiedRevision(toFirst));
                Assert.Equal(first, Git(ws, "rev-parse", "HEAD"));
                Assert.Equal("one\n", Text(ws, "a.txt"));
                Assert.False(File.Exists(Path.Combine(ws, "feature.txt")));

                var track = Opt<SCMPushOption>(ws);
                track.GitPushOption.Source.Type = eSCMIdentityType.Branch;
                track.GitPushOption.Source.Identity = "master";
                track.GitPushOption.Destination.Type = eSCMIdentityType.Branch;
                track.GitPushOption.Destination.Identity = "origin/feature";
                // The push option's Source is the local branch and its Destination the upstream to
                // track. master@{upstream} confirms the setting.
                Assert.True(client.SetTrackBranch(track));
                Assert.Equal("origin/feature", Git(ws, "rev-parse", "--abbrev-ref", "master@{upstream}"));
            }
        }

        [Fact]
        public void Tags()
        {
            string ws = Clone("ws");
            using (var client = new SCMClient(ws))
            {
                Assert.True(client.GetTags(Opt<SCMTagListOption>(ws), out var tags));
                IRepoTag tag = Assert.Single(tags);
                Assert.Equal("v1.0", tag.Name);
                // The tag's Revision is the hash of the commit it marks, master~1.
                Assert.Equal(Git(ws, "rev-parse", "master~1"), tag.Revision);

                var option = Opt<SCMTagSwitchOption>(ws);
                option.Identity.Type = eSCMIdentityType.Tag;
                option.Identity.Identity = "v1.0";
                var events = new List<string>();
                option.BeginCheckoutTag += (s, e) => events.Add("begin");
                option.EndCheckoutTag += (s, e) => events.Add("end");
                Assert.True(client.SwitchToTag(option));
                Assert.Equal(new[] { "begin", "end" }, events);
                // ^{commit} resolves the tag to its commit, so this check works whether v1.0 is
                // annotated or lightweight.
                Assert.Equal(Git(ws, "rev-parse", "v1.0^{commit}"), Git(ws, "rev-parse", "HEAD"));
                Assert.Equal("one\ntwo\n", Text(ws, "a.txt"));
            }
        }

        [Fact]
        public void Remotes()
        {
            string ws = Clone("ws");
            using (var client = new SCMClient(ws))
            {
                Assert.True(client.GetRemotes(Opt<SCMRemoteListOption>(ws), out var remotes));
                IRepoRemote origin = Assert.Single(remotes);
                Assert.Equal("origin", origin.Name);
                // The URL is reported exactly as the clone was given it.
                Assert.Equal(remote, origin.URL);

                var add = new SCMRemoteOption { Workspace = ws, RemoteName = "mirror", URL = remote };
                Assert.True(client.AddRemote(add));
                Assert.Equal(remote, Git(ws, "remote", "get-url", "mirror"));
                Assert.True(client.DeleteRemote(new SCMRemoteOption { Workspace = ws, RemoteName = "mirror", URL = remote }));
                // After the delete, origin is the only remote left.
                Assert.Equal("origin", Git(ws, "remote"));

                // Another clone pushes a commit; fetch brings it to origin/master, pull onto master.
                string other = Clone("other");
                File.WriteAllText(Path.Combine(other, "a.txt"), "pushed\n");
                Git(other, "commit", "-q", "-am", "from other");
                Git(other, "push", "-q", "origin", "master");
                string pushed = Git(other, "rev-parse", "HEAD");

                var fetch = Opt<SCMFetchOption>(ws);
                var fetchEvents = new List<string>();
                fetch.BeginFetch += (s, e) => fetchEvents.Add("begin");
                fetch.EndFetch += (s, e) => fetchEvents.Add("end");
                var fetchFails = Fails(fetch);
                Assert.True(client.FetchRemotes(fetch), string.Join(" | ", fetchFails));
                Assert.Equal(new[] { "begin", "end" }, fetchEvents);
                // Fetch moves only origin/master; master itself is still at the old commit until
                // the pull.
                Assert.Equal(pushed, Git(ws, "rev-parse", "origin/master"));

                // AsTester answers the identity query in case the pull writes commits.
                var pull = AsTester(Opt<SCMBranchPullOption>(ws));
                var pullFails = Fails(pull);
                Assert.True(client.PullBranch(pull));
                Assert.Empty(pullFails);
                Assert.Equal(pushed, Git(ws, "rev-parse", "HEAD"));
                Assert.Equal("pushed\n", Text(ws, "a.txt"));

                // A local commit pushed to origin lands in the bare remote.
                File.WriteAllText(Path.Combine(ws, "a.txt"), "mine\n");
                Git(ws, "commit", "-q", "-am", "from ws");
                var push = Opt<SCMPushOption>(ws);
                push.GitPushOption.RemoteName = "origin";
                push.GitPushOption.Source.Type = eSCMIdentityType.Branch;
                push.GitPushOption.Source.Identity = "master";
                var pushEvents = new List<string>();
                push.BeginPush += (s, e) => pushEvents.Add("begin");
                push.EndPush += (s, e) => pushEvents.Add("end");
                var pushFails = Fails(push);
                Assert.True(client.PushCommitsToRemote(push));
                Assert.Empty(pushFails);
                Assert.Equal(new[] { "begin", "end" }, pushEvents);
                // git runs inside the remote folder itself, so this reads the remote's master as
                // it is after the push.
                Assert.Equal("from ws", Git(remote, "log", "-1", "--format=%s", "master"));
            }
        }

        [Fact]
        public void Remotes_PushHeadToNestedBranch()
        {
            // HEAD pushed to "topic/x" lands there on the remote, whole name kept.
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "a.txt"), "mine\n");
            Git(ws, "commit", "-q", "-am", "from ws");
            using (var client = new SCMClient(ws))
            {
                var push = Opt<SCMPushOption>(ws);
                push.GitPushOption.RemoteName = "origin";
                // The Head source carries no Identity; HEAD is what is pushed.
                push.GitPushOption.Source.Type = eSCMIdentityType.Head;
                push.GitPushOption.Destination.Type = eSCMIdentityType.Branch;
                push.GitPushOption.Destination.Identity = "topic/x";
                var pushFails = Fails(push);
                Assert.True(client.PushCommitsToRemote(push), string.Join(" | ", pushFails));
                Assert.Empty(pushFails);
            }
            // The full ref name checks for a branch named topic/x, not for a branch x under a
            // remote named topic.
            Assert.Equal(Git(ws, "rev-parse", "HEAD"), Git(remote, "rev-parse", "refs/heads/topic/x"));
        }

        [Fact]
        public void Remotes_PullCancelKeepsEdits()
        {
            // A pull cancelled at BeginCheckout leaves the local edit in place.
            string ws = Clone("ws"), other = Clone("other");
            File.WriteAllText(Path.Combine(other, "a.txt"), "pushed\n");
            Git(other, "commit", "-q", "-am", "from other");
            Git(other, "push", "-q", "origin", "master");
            File.WriteAllText(Path.Combine(ws, "dir", "b.txt"), "local edit\n");
            using (var client = new SCMClient(ws))
            {
                var pull = AsTester(Opt<SCMBranchPullOption>(ws));
                // Setting Cancel stops the pull before the checkout, and the call returns false.
                pull.BeginCheckout += (s, e) => e.Cancel = true;
                pull.UserCanceled += (s, e) => { };
                Assert.False(client.PullBranch(pull));
            }
            Assert.Equal("local edit\n", Text(ws, "dir/b.txt"));
        }

        [Fact]
        public void Remotes_PullConflictFails()
        {
            // A pull whose rebase stops in conflict is reported as a failure.
            string ws = Clone("ws"), other = Clone("other");
            File.WriteAllText(Path.Combine(other, "a.txt"), "pushed\n");
            Git(other, "commit", "-q", "-am", "from other");
            Git(other, "push", "-q", "origin", "master");
            // Both sides change the same line of a.txt, so rebasing the local commit onto the
            // pushed one stops in conflict.
            File.WriteAllText(Path.Combine(ws, "a.txt"), "mine\n");
            Git(ws, "commit", "-q", "-am", "from ws");
            using (var client = new SCMClient(ws))
            {
                var pull = AsTester(Opt<SCMBranchPullOption>(ws));
                var pullFails = Fails(pull);
                Assert.False(client.PullBranch(pull));
                // The rebase conflict is reported with code -299.
                Assert.StartsWith("-299:", Assert.Single(pullFails));
            }
        }

        [Fact]
        public void Merge()
        {
            string ws = Clone("ws");
            string first = Git(ws, "rev-parse", "master~2");
            // Builds a branch "other" from the first commit that changes a.txt's second line, then
            // returns to master, so that merging "other" later conflicts.
            Git(ws, "branch", "other", first);
            Git(ws, "checkout", "-q", "other");
            File.WriteAllText(Path.Combine(ws, "a.txt"), "one\nTWO\n");
            Git(ws, "commit", "-q", "-am", "other work");
            Git(ws, "checkout", "-q", "master");
            using (var client = new SCMClient(ws))
            {
                var clean = Opt<SCMStatusOption>(ws);
                // A workspace with no rebase, revert or merge in progress reports false to all
                // three queries.
                Assert.False(client.IsRebaseMerging(clean));
                Assert.False(client.IsCommitReverting(clean));
                Assert.False(client.IsMerging(clean));

                // master is behind origin/feature: the merge fast-forwards it.
                var forward = AsTester(Opt<SCMMergeOption>(ws));
                forward.Branch.Type = eSCMIdentityType.Branch;
                forward.Branch.Identity = "origin/feature";
                var events = new List<string>();
                forward.BeginMergeBranches += (s, e) => events.Add("begin");
                forward.EndMergeBranches += (s, e) => events.Add("end");
                Assert.True(client.MergeBranch(forward));
                Assert.Equal(new[] { "begin", "end" }, events);
                // Fast-forwarding moves master to the feature commit and leaves HEAD on master.
                Assert.Equal(Git(ws, "rev-parse", "origin/feature"), Git(ws, "rev-parse", "HEAD"));
                Assert.Equal("master", Git(ws, "rev-parse", "--abbrev-ref", "HEAD"));

                // "other" changed the same line: the merge stops in conflict, and is aborted.
                Assert.False(client.MergeBranch(ConflictingMerge(ws, out var conflicts)));
                Assert.Equal("a.txt", Assert.Single(conflicts).RelPath);
                Assert.True(client.IsMerging(Opt<SCMStatusOption>(ws)));
                Assert.True(client.IsConflicting(Opt<SCMStatusOption>(ws)));
                Assert.True(client.MergeAbort(Opt<SCMStatusOption>(ws)));
                Assert.False(client.IsMerging(Opt<SCMStatusOption>(ws)));
                // After the abort, a.txt holds master's text again.
                Assert.Equal("one\ntwo\nthree\n", Text(ws, "a.txt"));

                // The same merge again, resolved with their side and continued.
                Assert.False(client.MergeBranch(ConflictingMerge(ws, out _)));
                var resolve = Opt<SCMResolveConflictOption>(ws);
                // ResolveByTheirs takes the text from "other", which is "one\nTWO\n".
                resolve.SetAction(Path.Combine(ws, "a.txt"), eConflictHandleAction.ResolveByTheirs);
                Assert.True(client.ResolveConflicts(resolve));
                Assert.False(client.IsConflicting(Opt<SCMStatusOption>(ws)));
                Assert.Equal("one\nTWO\n", Text(ws, "a.txt"));
                Assert.True(client.MergeContinue(AsTester(Opt<SCMMergeOption>(ws))));
                // "M  " means the result is staged and not committed; MergeContinue does not
                // commit.
                Assert.Equal("M  a.txt", Git(ws, "status", "--porcelain", "a.txt"));

                // The merge is left staged; committing it records both parents.
                var commit = AsTester(Opt<SCMCommitOption>(ws));
                commit.CommitMessage = "merge other";
                Assert.True(client.Commit(commit));
                // %P lists the parent hashes separated by spaces, so two items means a merge
                // commit.
                Assert.Equal(2, Git(ws, "log", "-1", "--format=%P").Split(' ').Length);
                Assert.False(client.IsMerging(Opt<SCMStatusOption>(ws)));
            }
        }

        [Fact]
        public void Merge_CancelKeepsEdits()
        {
            // A rebase merge cancelled at BeginMergeBranches leaves the local edit in place.
            string ws = Clone("ws");
            File.WriteAllText(Path.Combine(ws, "dir", "b.txt"), "local edit\n");
            using (var client = new SCMClient(ws))
            {
                var merge = AsTester(Opt<SCMMergeOption>(ws));
                merge.Branch.Type = eSCMIdentityType.Branch;
                merge.Branch.Identity = "origin/feature";
                // Setting Cancel stops the merge before it changes the worktree, and the call
                // returns false.
                merge.BeginMergeBranches += (s, e) => e.Cancel = true;
                merge.UserCanceled += (s, e) => { };
                Assert.False(client.MergeBranch(merge));
            }
            Assert.Equal("local edit\n", Text(ws, "dir/b.txt"));
        }

        [Fact]
        public void Errors_UnknownNamesFailAndChangeNothing()
        {
            string ws = Clone("ws");
            string head = Git(ws, "rev-parse", "HEAD");
            using (var client = new SCMClient(ws))
            {
                var branch = Opt<SCMBranchSwitchOption>(ws);
                branch.Identity.Type = eSCMIdentityType.Branch;
                branch.Identity.Identity = "no-such-branch";
                var branchFails = Fails(branch);
                Assert.False(client.SwitchToBranch(branch));
                // An unknown branch raises -200, and HEAD stays where it was.
                Assert.StartsWith("-200:", Assert.Single(branchFails));
                Assert.Equal(head, Git(ws, "rev-parse", "HEAD"));

                var log = Opt<SCMLogOption>(ws);
                log.StartRevision.Type = eSCMIdentityType.Revision;
                // A revision that no commit has also raises -200.
                log.StartRevision.Identity = "0123456789abcdef";
                var logFails = Fails(log);
                Assert.False(client.GetLogs(log, out _));
                Assert.StartsWith("-200:", Assert.Single(logFails));

                // The local commit gives the push something to send, so its failure must come from
                // the unknown remote.
                File.WriteAllText(Path.Combine(ws, "a.txt"), "mine\n");
                Git(ws, "commit", "-q", "-am", "unpushed");
                var push = Opt<SCMPushOption>(ws);
                push.GitPushOption.RemoteName = "no-such-remote";
                push.GitPushOption.Source.Type = eSCMIdentityType.Branch;
                push.GitPushOption.Source.Identity = "master";
                var pushFails = Fails(push);
                Assert.False(client.PushCommitsToRemote(push));
                // An unknown remote raises -203, and the remote's master stays at the clone's
                // starting commit.
                Assert.StartsWith("-203:", Assert.Single(pushFails));
                Assert.Equal(head, Git(remote, "rev-parse", "master"));
            }

            // A patch that does not apply is reported (500) and leaves the file as it was.
            string patch = Path.Combine(repos.Root, "stale.patch");
            File.WriteAllText(patch, "diff --git a/a.txt b/a.txt\n--- a/a.txt\n+++ b/a.txt\n@@ -1 +1 @@\n-nothing like this\n+x\n");
            using (var client = new SCMClient(ws))
            {
                var apply = new SCMApplyPatchOption { Workspace = ws, PatchPath = patch };
                var applyFails = Fails(apply);
                // The return value is not checked here; the single Fail and the unchanged file
                // are.
                client.ApplyPatch(apply);
                Assert.StartsWith("500:", Assert.Single(applyFails));
                Assert.Equal("mine\n", Text(ws, "a.txt"));
            }

            // Jobs that need a working copy refuse a folder that is none.
            string plain = repos.NewFolder("plain");
            using (var client = new SCMClient(plain))
            {
                // With no working copy, GetBranches throws instead of raising Fail and returning
                // false.
                Assert.Throws<IXVOTIA.SCM.Client.Exceptions.LocalRepoNotFoundException>(() => client.GetBranches(Opt<SCMBranchListOption>(plain), out _));

                // An export with no URL needs a working copy to export from.
                var export = new SCMExportOption { Workspace = plain, OutputDir = Path.Combine(repos.Root, "out") };
                var exportFails = Fails(export);
                Assert.False(client.ExportRepository(export));
                // The export fails with -300 when there is neither a URL nor a working copy.
                Assert.StartsWith("-300:", Assert.Single(exportFails));
            }
        }

        private static SCMMergeOption ConflictingMerge(string ws, out List<IFileSystemEntry> conflicts)
        {
            // Builds a new option on each call, forcing the Merge strategy with branch "other" as
            // the source. The list is handed out through out and filled only when
            // MergeConflictionOccur fires during MergeBranch, after this method has returned.
            var option = AsTester(Opt<SCMMergeOption>(ws));
            option.GitMergeStrategy.MergeStrategy = eGitMergeStrategy.Merge;
            option.Branch.Type = eSCMIdentityType.Branch;
            option.Branch.Identity = "other";
            var found = new List<IFileSystemEntry>();
            option.MergeConflictionOccur += (s, e) => found.AddRange(e.Entries);
            conflicts = found;
            return option;
        }
    }
}
