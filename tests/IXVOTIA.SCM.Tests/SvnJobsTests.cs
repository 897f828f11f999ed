using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVOTIA.Environment.Extension.Struct;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Client.APIs.VersionControl.Ability;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.EventArgs;
using IXVOTIA.SCM.Interface.Repo;
using Xunit;

namespace IXVOTIA.SCM.Tests
{
    /// <summary>
    /// The Subversion jobs through SCMClient, on a file:// repository made by Repos.MakeSvnRepo:
    /// r1 layout, r2 "first" (a.txt, dir/b.txt), r3 "second" (a.txt), r4 Branch/feature, r5 Tag/v1.0.
    /// </summary>
    public sealed class SvnJobsTests : IDisposable
    {
        private readonly Repos repos = new Repos();
        private readonly string url;
        /// <summary>
        /// Collects each Fail raised by a watched option, in order. Because the list spans the
        /// whole test, a later Single or exact code list also proves that the earlier calls raised
        /// nothing.
        /// </summary>
        private readonly List<ISCMFailEventArgs> fails = new List<ISCMFailEventArgs>();

        public SvnJobsTests()
        {
            url = repos.MakeSvnRepo();
        }

        public void Dispose() => repos.Dispose();

        #region helpers
        /// <summary>
        /// Returns the same option after subscribing, so the call can wrap an object initializer
        /// inline.
        /// </summary>
        private T Watch<T>(T option) where T : ISCMOption
        {
            option.Fail += (s, e) => fails.Add(e);
            return option;
        }

        /// <summary>Checks the trunk out into a new folder through CloneRepository.</summary>
        private string Checkout(string name = "wc")
        {
            // The path goes both to SCMClient and to the clone option. Given only the repository
            // root as URL, the working copy tracks Trunk, as CheckoutRepository checks.
            string ws = Path.Combine(repos.Root, name);
            using (var client = new SCMClient(ws))
                Ok(client.CloneRepository(Watch(new SCMCloneOption { Workspace = ws, URL = url })));
            return ws;
        }

        /// <summary>Asserts that the call succeeded and raised no Fail (listed on failure).</summary>
        private void Ok(bool result)
        {
            // Fails are checked before the result, so a failing call shows its codes and messages
            // in the assertion output instead of a bare false.
            Assert.Empty(fails.Select(f => f.ErrorCode + ": " + f.Message));
            Assert.True(result);
        }

        /// <summary>
        /// Runs the svn command line in cwd through Repos.Run, and the tests search or compare the
        /// text it returns.
        /// </summary>
        private static string Svn(string cwd, params string[] args) => Repos.Run(cwd, "svn", args);

        private static string Read(string folder, string rel) => File.ReadAllText(Path.Combine(folder, rel));
        #endregion

        [Fact]
        public void RootAndAbility()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                // A file two levels down resolves to the working copy root.
                Assert.Equal(ws, client.GetVersionControlRoot(Path.Combine(ws, "dir", "b.txt")));
                Assert.IsType<SvnAbility>(client.GetVersionControlAbility());
                // For a file path the edit, status and diff jobs are allowed but switching
                // revision is not. For the root folder switching is allowed.
                IPathAbility file = client.GetVersionControlAbility(Path.Combine(ws, "dir", "b.txt")).Path;
                Assert.True(file.AddToIndex && file.CreateNewCommit && file.GetDiffChanges && file.GetLocalStatus && file.RevertLocalChanges);
                Assert.False(file.SwitchToSpecifiedRevision);
                Assert.True(client.GetVersionControlAbility(ws).Path.SwitchToSpecifiedRevision);
            }
        }

        [Fact]
        public void ServerTypeAndLogin()
        {
            // An empty folder is enough here, because detection and login are given only the URL.
            string ws = repos.NewFolder("empty");
            using (var client = new SCMClient(ws))
            {
                Ok(client.GetServerType(Watch(new SCMGetServerTypeOption { URL = url }), out eServerType type));
                Assert.Equal(eServerType.SVN, type);
                Assert.True(client.Login(Watch(new SCMGetServerTypeOption { URL = url, TryToLogin = true })));
                Assert.Empty(fails);

                string none = new Uri(repos.NewFolder("no-repo")).AbsoluteUri;
                // Detection of a non-repository returns false without raising a Fail. Only the
                // login below adds one, so fails then holds exactly the -101.
                Assert.False(client.GetServerType(Watch(new SCMGetServerTypeOption { URL = none }), out type));
                Assert.NotEqual(eServerType.SVN, type);
                Assert.False(client.Login(Watch(new SCMGetServerTypeOption { URL = none, TryToLogin = true })));
                Assert.Equal(-101, fails.Single().ErrorCode);
            }
        }

        [Fact]
        public void CheckoutRepository()
        {
            string ws = Path.Combine(repos.Root, "wc");
            var option = Watch(new SCMCloneOption { Workspace = ws, URL = url });
            var entries = new List<string>();
            bool complete = false;
            // CheckoutEntry paths are relative to the workspace and use '/' separators, for
            // example dir/b.txt.
            option.CheckoutEntry += (s, e) => entries.Add(e.Entry.RelPath);
            option.Complete += (s, e) => complete = true;
            using (var client = new SCMClient(ws))
                Ok(client.CloneRepository(option));
            Assert.True(complete);
            Assert.Contains("dir/b.txt", entries);
            Assert.Equal("one\ntwo\n", Read(ws, "a.txt"));
            Assert.Equal("bee\n", Read(ws, "dir/b.txt"));
            // The option named the repository root, yet the working copy's URL points under Trunk.
            Assert.Contains(url + "/Trunk", Svn(ws, "info", "--show-item", "url"));
            using (var client = new SCMClient(ws))
                Assert.IsType<SvnAbility>(client.GetVersionControlAbility());

            // A listener's Cancel stops the checkout though nothing listens to UserCanceled.
            string stopped = Path.Combine(repos.Root, "stopped");
            var cancel = Watch(new SCMCloneOption { Workspace = stopped, URL = url });
            // A cancel raises no Fail: the only entry in fails at the end is the -500 below.
            cancel.BeginClone += (s, e) => e.Cancel = true;
            using (var client = new SCMClient(stopped))
                Assert.False(client.CloneRepository(cancel));
            Assert.False(File.Exists(Path.Combine(stopped, "a.txt")));

            // A revision that is not on the target is reported and nothing is checked out.
            string pinned = Path.Combine(repos.Root, "pinned");
            var byRevision = Watch(new SCMCloneOption { Workspace = pinned, URL = url });
            // Revision 99 lies past the newest revision, five, so the checkout fails with -500 and
            // no a.txt appears.
            byRevision.SvnCloneOption.CheckoutByRevision = true;
            byRevision.SvnCloneOption.CheckoutRevision = 99;
            using (var client = new SCMClient(pinned))
                Assert.False(client.CloneRepository(byRevision));
            Assert.Equal(-500, fails.Single().ErrorCode);
            Assert.False(File.Exists(Path.Combine(pinned, "a.txt")));
        }

        [Fact]
        public void CheckoutFromFeatureServers()
        {
            string none = new Uri(repos.NewFolder("no-repo")).AbsoluteUri;
            // A feature server whose single feature, f, points at the server's own URL. Priority
            // and the active flag vary per case.
            FeatureListCache.FeatureServer Server(string serverUrl, int priority, bool active) => new FeatureListCache.FeatureServer
            {
                URL = serverUrl, Priority = priority, Active = active,
                Features = new[] { new FeatureListCache.FeatureRepository { Name = "f", URL = serverUrl } }
            };
            // Counts BeginLoginServer events across both Clone calls, and the handler cancels
            // exactly the second one.
            int begun = 0;
            bool Clone(params FeatureListCache.FeatureServer[] servers)
            {
                string ws = repos.NewFolder("features");
                var option = Watch(new SCMCloneOption { Workspace = ws, URL = url });
                option.QueryFeatureListCache += (s, e) => e.FeatureListCache = new FeatureListCache { Servers = servers };
                // Starting from 0, the first offer sets begun to 1 and goes on, and the second
                // sets it to 2 and cancels.
                option.BeginLoginServer += (s, e) => e.Cancel = ++begun == 2;
                using (var client = new SCMClient(ws))
                    return client.CloneRepository(option);
            }

            // The last server is inactive and the only active one cannot log in.
            Assert.False(Clone(Server(none, 1, true), Server(url, 2, false)));
            Assert.Equal(new[] { -101, -103 }, fails.Select(f => f.ErrorCode));

            // The first server cannot log in: its features are skipped and the next server is
            // offered, where the user stops.
            begun = 0;
            Assert.False(Clone(Server(none, 1, true), Server(url, 2, true)));
            // Login was offered for both active servers, and the second offer was cancelled. That
            // cancel adds no Fail, so only one more -101 joins the list.
            Assert.Equal(2, begun);
            Assert.Equal(new[] { -101, -103, -101 }, fails.Select(f => f.ErrorCode));
        }

        [Fact]
        public void ExportRepository()
        {
            string ws = repos.NewFolder("exportws");
            string outDir = repos.NewFolder("out");
            using (var client = new SCMClient(ws))
            {
                // A plain export writes the files into OutputDir without svn metadata.
                Ok(client.ExportRepository(Watch(new SCMExportOption { Workspace = ws, URL = url, OutputDir = outDir })));
                Assert.Equal("one\ntwo\n", Read(outDir, "a.txt"));
                Assert.False(Directory.Exists(Path.Combine(outDir, ".svn")));

                var zip = Watch(new SCMExportOption { Workspace = ws, URL = url, OutputDir = outDir });
                // In zip mode one archive named by Filename is written into OutputDir. Entries are
                // matched by suffix, so a leading folder in their names still counts.
                zip.Zip.Zip = true;
                zip.Zip.Filename = "trunk.zip";
                Ok(client.ExportRepository(zip));
                using (var archive = System.IO.Compression.ZipFile.OpenRead(Path.Combine(outDir, "trunk.zip")))
                    Assert.Contains(archive.Entries, e => e.FullName.EndsWith("dir/b.txt", StringComparison.Ordinal));

                // With Paths set, the archive holds exactly those two files, compared after an
                // ordinal sort.
                var listed = Watch(new SCMExportOption { Workspace = ws, URL = url, OutputDir = outDir, Paths = new List<string> { "a.txt", "dir/b.txt" } });
                listed.Zip.Zip = true;
                listed.Zip.Filename = "listed.zip";
                Ok(client.ExportRepository(listed));
                using (var archive = System.IO.Compression.ZipFile.OpenRead(Path.Combine(outDir, "listed.zip")))
                    Assert.Equal(new[] { "a.txt", "dir/b.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));

                // A revision that is not on the target is reported and nothing is exported.
                string pinnedDir = repos.NewFolder("pinned");
                // Nothing may be written to pinnedDir, and the single Fail is the -500 from this
                // call.
                var byRevision = Watch(new SCMExportOption { Workspace = ws, URL = url, OutputDir = pinnedDir });
                byRevision.SvnCloneOption.CheckoutByRevision = true;
                byRevision.SvnCloneOption.CheckoutRevision = 99;
                Assert.False(client.ExportRepository(byRevision));
                Assert.Equal(-500, fails.Single().ErrorCode);
                Assert.Empty(Directory.EnumerateFileSystemEntries(pinnedDir));
            }
        }

        [Fact]
        public void LocalStatus()
        {
            string ws = Checkout();
            // These four edits give one entry of each status: modified, scheduled for addition,
            // removed from disk without svn delete, and never added.
            File.AppendAllText(Path.Combine(ws, "a.txt"), "three\n");
            Repos.Write(ws, "new.txt", "new\n");
            Svn(ws, "add", "-q", "new.txt");
            File.Delete(Path.Combine(ws, "dir", "b.txt"));
            Repos.Write(ws, "loose.txt", "loose\n");

            using (var client = new SCMClient(ws))
            {
                var option = Watch(new SCMStatusOption { Workspace = ws });
                int listed = 0;
                option.ListStatus += (s, e) => listed++;
                Ok(client.GetLocalStatus(option, out IReadOnlyCollection<IFileSystemEntry> entries));
                // Single also requires each path to appear once in the result.
                IFileSystemEntry Entry(string rel) => entries.Single(e => e.RelPath == rel);
                Assert.True(Entry("a.txt").IsModified);
                Assert.True(Entry("new.txt").IsAdded);
                Assert.True(Entry("dir/b.txt").IsDeleted);
                Assert.True(Entry("loose.txt").IsUntracked);
                // ListStatus fires once per returned entry.
                Assert.Equal(entries.Count, listed);
            }
        }

        [Fact]
        public void AddToIndexAndRevert()
        {
            string ws = Checkout();
            Repos.Write(ws, "sub/new.txt", "new\n");
            File.AppendAllText(Path.Combine(ws, "a.txt"), "three\n");
            using (var client = new SCMClient(ws))
            {
                // Adding a file inside an unversioned folder adds the folder as well, so
                // PathAction reports both sub and sub/new.txt.
                var add = Watch(new SCMPathOption { Workspace = ws, Paths = new List<string> { "sub/new.txt" } });
                var added = new List<string>();
                add.PathAction += (s, e) => added.Add(e.Entry.RelPath);
                Ok(client.AddToIndex(add));
                Assert.Equal(new[] { "sub", "sub/new.txt" }, added.OrderBy(p => p));
                // svn status marks the file as scheduled for addition.
                Assert.Contains("A       sub/new.txt", Svn(ws, "status"));

                // Reverting the folder sub also covers its child. TotalPathActions reports 3, and
                // PathAction names a.txt, sub and sub/new.txt.
                var revert = Watch(new SCMPathOption { Workspace = ws, Paths = new List<string> { "a.txt", "sub" } });
                int total = -1;
                var reverted = new List<string>();
                revert.TotalPathActions += (s, n) => total = n;
                revert.PathAction += (s, e) => reverted.Add(e.Entry.RelPath);
                Ok(client.RevertLocalChanges(revert));
                Assert.Equal(3, total);
                Assert.Equal(new[] { "a.txt", "sub", "sub/new.txt" }, reverted.OrderBy(p => p));
                Assert.Equal("one\ntwo\n", Read(ws, "a.txt"));
                // a.txt is back to its checked-out text, and sub is unversioned again, so status
                // lists only sub.
                Assert.Equal("?       sub\n", Svn(ws, "status"));
            }
        }

        [Fact]
        public void Commit()
        {
            string ws = Checkout();
            File.AppendAllText(Path.Combine(ws, "a.txt"), "three\n");
            Repos.Write(ws, "new.txt", "new\n");
            using (var client = new SCMClient(ws))
            {
                // The new file must be scheduled first so the commit includes it along with the
                // modified a.txt.
                Assert.True(client.AddToIndex(Watch(new SCMPathOption { Workspace = ws, Paths = new List<string> { "new.txt" } })));
                var commit = Watch(new SCMCommitOption { Workspace = ws, CommitMessage = "third" });
                bool begun = false, ended = false;
                commit.BeginCommit += (s, e) => begun = true;
                commit.EndCommit += (s, e) => ended = true;
                Ok(client.Commit(commit));
                Assert.True(begun && ended);
            }
            // The repository log, read outside the client, shows the new revision r6 with both
            // changes under /Trunk.
            string log = Svn(repos.Root, "log", "-v", "-l", "1", url);
            Assert.Contains("r6 |", log);
            Assert.Contains("third", log);
            Assert.Contains("A /Trunk/new.txt", log);
            Assert.Contains("M /Trunk/a.txt", log);

            // A fresh checkout sees the commit, and GetLogs puts the newest entry first.
            string fresh = Checkout("wc2");
            using (var client = new SCMClient(fresh))
            {
                Assert.True(client.GetLogs(Watch(new SCMLogOption { Workspace = fresh }), out IReadOnlyCollection<ICommitLog> logs));
                Assert.Equal("6", logs.First().Revision);
                Assert.Equal("third", logs.First().Message);
            }
        }

        [Fact]
        public void LogsDiffAndChanges()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                // Limited to a.txt, the log lists only the revisions that touched it, newest
                // first, leaving out r1, r4 and r5.
                Assert.True(client.GetLogs(Watch(new SCMLogOption { Workspace = ws, Path = "a.txt", GetChanges = true }), out IReadOnlyCollection<ICommitLog> logs));
                Assert.Equal(new[] { "3", "2" }, logs.Select(l => l.Revision));
                Assert.Equal(new[] { "second", "first" }, logs.Select(l => l.Message));
                // Subversion log entries carry no Git parent hashes.
                Assert.Null(logs.First().Git.ParentsHash);

                var diff = Watch(new SCMDiffOption { Workspace = ws });
                // Diff from r2 to r3 limited to a.txt, so the text of dir/b.txt must not appear.
                diff.StartIdentity.Type = diff.EndIdentity.Type = eSCMIdentityType.Revision;
                diff.StartIdentity.Identity = "2";
                diff.EndIdentity.Identity = "3";
                diff.Content.Paths.Add("a.txt");
                Assert.True(client.GetDiff(diff, out StreamReader sr));
                string text = sr.ReadToEnd();
                Assert.Contains("+two", text);
                Assert.DoesNotContain("bee", text);

                var changes = Watch(new SCMDiffOption { Workspace = ws });
                changes.StartIdentity.Type = changes.EndIdentity.Type = eSCMIdentityType.Revision;
                changes.StartIdentity.Identity = "2";
                changes.EndIdentity.Identity = "3";
                int listed = 0;
                changes.ListChanges += (s, e) => listed++;
                // Only a.txt changed between r2 and r3, and ListChanges fires once for it.
                Ok(client.GetDiffChanges(changes, out IReadOnlyCollection<IFileSystemEntry> entries));
                Assert.True(entries.Single().RelPath == "a.txt" && entries.Single().IsModified);
                Assert.Equal(1, listed);

                var added = Watch(new SCMDiffOption { Workspace = ws });
                // With only the end set, the changes up to r2 list a.txt, dir and dir/b.txt as
                // added.
                added.EndIdentity.Type = eSCMIdentityType.Revision;
                added.EndIdentity.Identity = "2";
                Ok(client.GetDiffChanges(added, out entries));
                Assert.Equal(new[] { "a.txt", "dir", "dir/b.txt" }, entries.Where(e => e.IsAdded).Select(e => e.RelPath).OrderBy(p => p));

                File.AppendAllText(Path.Combine(ws, "dir", "b.txt"), "more\n");
                var working = Watch(new SCMDiffOption { Workspace = ws });
                // Working as the start compares the working copy, where the appended line makes
                // dir/b.txt the only change.
                working.StartIdentity.Type = eSCMIdentityType.Working;
                Ok(client.GetDiffChanges(working, out entries));
                Assert.True(entries.Single().RelPath == "dir/b.txt" && entries.Single().IsModified);

                // With no identity set, the diff includes the local edit, and its text reaches
                // both the ListDiffContents event and the returned reader.
                var content = Watch(new SCMDiffOption { Workspace = ws });
                string listedDiff = null;
                content.Content.ListDiffContents += (s, e) => listedDiff = e.DiffContent.ReadToEnd();
                Ok(client.GetDiff(content, out sr));
                Assert.Contains("+more", listedDiff);
                Assert.Contains("+more", sr.ReadToEnd());

                // A working copy diff whose workspace is no working copy, and a range without an end.
                Assert.False(client.GetDiff(Watch(new SCMDiffOption { Workspace = repos.NewFolder("plain") }), out sr));
                var noEnd = Watch(new SCMDiffOption { Workspace = ws });
                noEnd.StartIdentity.Type = noEnd.EndIdentity.Type = eSCMIdentityType.Revision;
                noEnd.StartIdentity.Identity = "2";
                Assert.False(client.GetDiff(noEnd, out sr));
                // Both failures report 598, and no other Fail was raised after the last Ok.
                Assert.Equal(new[] { 598, 598 }, fails.Select(f => f.ErrorCode));
            }
        }

        [Fact]
        public void PatchAndApply()
        {
            string ws = Checkout();
            string other = Checkout("wc2");
            File.AppendAllText(Path.Combine(ws, "a.txt"), "three\n");
            Repos.Write(ws, "new.txt", "new\n");
            Svn(ws, "add", "-q", "new.txt");
            string patches = repos.NewFolder("patches");
            using (var client = new SCMClient(ws))
            {
                var option = Watch(new SCMCreatePatchOption { Workspace = ws });
                // A Working start takes the local changes into the patch, including the scheduled
                // new.txt.
                option.StartIdentity.Type = eSCMIdentityType.Working;
                option.Patch.OutputDir = patches;
                option.Patch.Filename = "local";
                Ok(client.CreatePatch(option, out string patch));
                // A bare filename gets .patch appended, so local becomes local.patch in OutputDir.
                Assert.Equal(Path.Combine(patches, "local.patch"), patch);

                using (var target = new SCMClient(other))
                    Assert.True(target.ApplyPatch(Watch(new SCMApplyPatchOption { Workspace = other, PatchPath = patch })));
                Assert.Equal("one\ntwo\nthree\n", Read(other, "a.txt"));
                Assert.Equal("new\n", Read(other, "new.txt"));

                // What revision 2 added, applied to a working copy checked out at revision 1.
                var added = Watch(new SCMCreatePatchOption { Workspace = ws, TryToLogin = true });
                added.EndIdentity.Type = eSCMIdentityType.Revision;
                added.EndIdentity.Identity = "2";
                added.Patch.OutputDir = patches;
                // A name that already ends in .patch is kept as it is, which the apply below
                // relies on when it reads patches/r2.patch.
                added.Patch.Filename = "r2.patch";
                Ok(client.CreatePatch(added, out patch));
            }
            string r1 = Path.Combine(repos.Root, "r1");
            using (var client = new SCMClient(r1))
            {
                var clone = Watch(new SCMCloneOption { Workspace = r1, URL = url });
                // The checkout is pinned to r1, the bare layout, so the patch has to create both
                // files.
                clone.SvnCloneOption.CheckoutByRevision = true;
                clone.SvnCloneOption.CheckoutRevision = 1;
                Assert.True(client.CloneRepository(clone));
            }
            using (var target = new SCMClient(r1))
                Assert.True(target.ApplyPatch(Watch(new SCMApplyPatchOption { Workspace = r1, PatchPath = Path.Combine(patches, "r2.patch") })));
            Assert.Equal("one\n", Read(r1, "a.txt"));
            Assert.Equal("bee\n", Read(r1, "dir/b.txt"));
            // This also covers the calls checked only with Assert.True: none of them raised a
            // Fail.
            Assert.Empty(fails);
        }

        [Fact]
        public void BranchesAndRevision()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                Assert.True(client.GetBranches(Watch(new SCMBranchListOption { Workspace = ws }), out IReadOnlyCollection<IRepoBranch> branches));
                // Names are matched by suffix, so names with a leading path still count.
                Assert.Contains(branches, b => b.Name.EndsWith("feature", StringComparison.Ordinal));
                Assert.Contains(branches, b => b.Name.EndsWith("Trunk", StringComparison.Ordinal));

                var revision = Watch(new SCMSwitchOption { Workspace = ws });
                revision.Identity.Type = eSCMIdentityType.Revision;
                revision.Identity.Identity = "2";
                // Back at r2, before a.txt had its second line.
                Ok(client.SwitchToSpecifiedRevision(revision));
                Assert.Equal("one\n", Read(ws, "a.txt"));
                Assert.Equal("2", Svn(ws, "info", "--show-item", "revision").Trim());

                var branch = Watch(new SCMBranchSwitchOption { Workspace = ws });
                branch.Identity.Type = eSCMIdentityType.Branch;
                branch.Identity.Identity = "feature";
                bool ended = false;
                branch.EndCheckoutBranch += (s, e) => ended = true;
                Ok(client.SwitchToBranch(branch));
                Assert.True(ended);
                // Switching moves the working copy from r2 of Trunk to the branch head, where
                // a.txt has both lines.
                Assert.Equal(url + "/Branch/feature", Svn(ws, "info", "--show-item", "url").Trim());
                Assert.Equal("one\ntwo\n", Read(ws, "a.txt"));
            }
        }

        [Fact]
        public void Tags()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                Assert.True(client.GetTags(Watch(new SCMTagListOption { Workspace = ws }), out IReadOnlyCollection<IRepoTag> tags));
                // The repository has exactly one tag, v1.0.
                Assert.Equal("v1.0", tags.Single().Name);

                var option = Watch(new SCMTagSwitchOption { Workspace = ws });
                option.Identity.Type = eSCMIdentityType.Tag;
                option.Identity.Identity = "v1.0";
                Ok(client.SwitchToTag(option));
                Assert.Equal(url + "/Tag/v1.0", Svn(ws, "info", "--show-item", "url").Trim());
            }
        }

        [Fact]
        public void Remotes()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                Assert.True(client.GetRemotes(Watch(new SCMRemoteListOption { Workspace = ws }), out IReadOnlyCollection<IRepoRemote> remotes));
                // The remote is the repository root URL, not the Trunk URL the working copy points
                // at.
                Assert.Equal(url, remotes.Single().URL);
            }
        }

        [Fact]
        public void Error_CommitWithNothingChanged()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
                Assert.False(client.Commit(Watch(new SCMCommitOption { Workspace = ws, CommitMessage = "nothing" })));
            // -599 is the only Fail raised.
            Assert.Equal(-599, fails.Single().ErrorCode);
            // The message comes from the embedded language resource, not the bare token id.
            Assert.StartsWith("Failed to commit to Subversion.", fails.Single().Message);
            // The newest revision is still r5, so nothing was committed.
            Assert.Contains("r5 |", Svn(repos.Root, "log", "-l", "1", url));
        }

        [Fact]
        public void Error_SwitchToUnknownBranchOrRevision()
        {
            string ws = Checkout();
            using (var client = new SCMClient(ws))
            {
                var branch = Watch(new SCMBranchSwitchOption { Workspace = ws });
                branch.Identity.Type = eSCMIdentityType.Branch;
                branch.Identity.Identity = "nosuch";
                Assert.False(client.SwitchToBranch(branch));

                var revision = Watch(new SCMSwitchOption { Workspace = ws });
                revision.Identity.Type = eSCMIdentityType.Revision;
                revision.Identity.Identity = "99";
                Assert.False(client.SwitchToSpecifiedRevision(revision));
            }
            // Each failed switch raises -500 once, and afterwards the working copy is still on
            // Trunk at revision 5.
            Assert.Equal(new[] { -500, -500 }, fails.Select(f => f.ErrorCode));
            Assert.Equal(url + "/Trunk", Svn(ws, "info", "--show-item", "url").Trim());
            Assert.Equal("5", Svn(ws, "info", "--show-item", "revision").Trim());
        }
    }
}
