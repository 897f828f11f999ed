/*
 * Starts a stub review server as a child dotnet process for each test class, reads the URL it
 * prints, and checks that SCMClient detects the server type and handles login against it.
 * ReviewServerFixture owns the process and a temporary workspace, and its two subclasses only
 * choose the server kind. xUnit builds one fixture per test class through IClassFixture and passes
 * it to the sealed test classes. Those classes hand it on to ReviewServerTestsBase and supply the
 * repository path and the expected server type. Each test opens its own SCMClient on the shared
 * workspace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Enum;
using Xunit;

namespace IXVOTIA.SCM.Tests
{
    /// <summary>
    /// Runs stubs/review-server (built beside the tests) as a Gerrit or a Bitbucket server on a free port
    /// of 127.0.0.1, for one account, and gives an empty temp folder as the client's workspace.
    /// </summary>
    public abstract class ReviewServerFixture : IDisposable
    {
        /// <summary>
        /// The server is started with this single account, and the login tests compare the option's
        /// final credentials against it.
        /// </summary>
        public const string User = "alice";
        public const string Secret = "s3cret";

        /// <summary>
        /// The server child process, started in the constructor and killed in Dispose.
        /// </summary>
        private readonly Process process;

        protected ReviewServerFixture(string kind)
        {
            // Eight hex digits of a new GUID keep the folders of concurrent fixtures apart, for
            // example scm-review-3f9a0c1b.
            Workspace = Path.Combine(Path.GetTempPath(), "scm-review-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(Workspace);

            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
            };
            // Port 0 leaves the choice of a free port to the server, which reports the port it
            // took on its first output line.
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "review-server.dll"), kind, "--port", "0", "--user", User, "--password", Secret })
                info.ArgumentList.Add(arg);
            process = Process.Start(info);
            // The empty handler keeps stderr drained, so the server does not stall writing to a
            // full pipe.
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();

            // The first stdout line must start with "listening on ". A 30 second timeout, end of
            // stream (null) or any other text disposes the fixture and throws, quoting the line or
            // "no answer".
            Task<string> line = process.StandardOutput.ReadLineAsync();
            if (!line.Wait(TimeSpan.FromSeconds(30)) || line.Result == null || !line.Result.StartsWith("listening on ", StringComparison.Ordinal))
            {
                Dispose();
                throw new InvalidOperationException("review-server " + kind + " did not start: " + (line.IsCompleted ? line.Result : "no answer"));
            }
            BaseUrl = line.Result.Substring("listening on ".Length).Trim().TrimEnd('/');
        }

        /// <summary><c>http://127.0.0.1:PORT</c>, without a trailing '/'.</summary>
        public string BaseUrl { get; }

        public string Workspace { get; }

        /// <summary>
        /// Kills the server if it is still running and waits up to five seconds, then deletes the
        /// workspace tree. The constructor also calls it when startup fails.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException) { }
            process.Dispose();
            // An IOException, for example from a file still in use, leaves the folder behind
            // instead of failing the run.
            try { Directory.Delete(Workspace, true); } catch (IOException) { }
        }
    }

    public sealed class GerritServerFixture : ReviewServerFixture
    {
        public GerritServerFixture() : base("--gerrit") { }
    }

    public sealed class BitbucketServerFixture : ReviewServerFixture
    {
        public BitbucketServerFixture() : base("--bitbucket") { }
    }

    /// <summary>Server-type detection and login through <see cref="SCMClient"/> against one kind of review server.</summary>
    public abstract class ReviewServerTestsBase
    {
        private readonly ReviewServerFixture server;

        protected ReviewServerTestsBase(ReviewServerFixture server) { this.server = server; }

        /// <summary>The repository URL on the server.</summary>
        protected abstract string RepoPath { get; }

        protected abstract eServerType Kind { get; }

        /// <summary>
        /// Builds a login option for the fixture's account with the given password against BaseUrl
        /// plus RepoPath, for example BaseUrl + "/project" for Gerrit. TryToLogin is set on every
        /// option this method builds.
        /// </summary>
        private SCMGetServerTypeOption NewOption(string password)
        {
            return new SCMGetServerTypeOption { URL = server.BaseUrl + RepoPath, Username = ReviewServerFixture.User, Password = password, TryToLogin = true };
        }

        [Fact]
        public void GetServerTypeDetectsTheServer()
        {
            using (SCMClient client = new SCMClient(server.Workspace))
            {
                // The option carries no credentials: detection alone must recognise the server
                // kind and return true.
                SCMGetServerTypeOption option = new SCMGetServerTypeOption { URL = server.BaseUrl + RepoPath };
                Assert.True(client.GetServerType(option, out eServerType type));
                Assert.Equal(Kind, type);
            }
        }

        [Fact]
        public void LoginWithTheRightAccountKeepsIt()
        {
            using (SCMClient client = new SCMClient(server.Workspace))
            {
                SCMGetServerTypeOption option = NewOption(ReviewServerFixture.Secret);
                List<int> fails = new List<int>();
                // Any Fail raised during the login would land in fails, which must stay empty.
                option.Fail += (s, e) => fails.Add(e.ErrorCode);

                Assert.True(client.Login(option));
                Assert.Empty(fails);
                // After Login returns, the option still holds the account it started with.
                Assert.Equal(ReviewServerFixture.User, option.Username);
                Assert.Equal(ReviewServerFixture.Secret, option.Password);
            }
        }

        [Fact]
        public void LoginWithAWrongPasswordAsksAgain()
        {
            using (SCMClient client = new SCMClient(server.Workspace))
            {
                SCMGetServerTypeOption option = NewOption("wrong");
                int asked = 0;
                // The handler answers the credential query with the right account, and asked
                // counts how often Login queries.
                option.QueryUsernamePassword += (s, e) =>
                {
                    asked++;
                    e.Credential.UrlCredentials = new NetworkCredential(ReviewServerFixture.User, ReviewServerFixture.Secret);
                };

                // Login succeeds after exactly one query, and the credentials from the handler end
                // up in the option's Username and Password.
                Assert.True(client.Login(option));
                Assert.Equal(1, asked);
                Assert.Equal(ReviewServerFixture.User, option.Username);
                Assert.Equal(ReviewServerFixture.Secret, option.Password);
            }
        }

        [Fact]
        public void LoginWithAWrongPasswordAndNoHandlerFails()
        {
            using (SCMClient client = new SCMClient(server.Workspace))
            {
                SCMGetServerTypeOption option = NewOption("wrong");
                List<int> fails = new List<int>();
                option.Fail += (s, e) => fails.Add(e.ErrorCode);

                // With nothing to answer the credential query, Login returns false and raises
                // exactly one Fail, with code -100.
                Assert.False(client.Login(option));
                Assert.Equal(new[] { -100 }, fails);
            }
        }
    }

    /// <summary>
    /// xUnit creates one GerritServerFixture for all tests of this class and passes it in. RepoPath
    /// and Kind give the Gerrit repository URL and the expected detection result.
    /// </summary>
    public sealed class ReviewServerGerritTests : ReviewServerTestsBase, IClassFixture<GerritServerFixture>
    {
        public ReviewServerGerritTests(GerritServerFixture server) : base(server) { }

        protected override string RepoPath => "/project";

        protected override eServerType Kind => eServerType.Gerrit;
    }

    /// <summary>
    /// The same tests run against the Bitbucket stub, with a two-segment repository path.
    /// </summary>
    public sealed class ReviewServerBitbucketTests : ReviewServerTestsBase, IClassFixture<BitbucketServerFixture>
    {
        public ReviewServerBitbucketTests(BitbucketServerFixture server) : base(server) { }

        protected override string RepoPath => "/workspace/repo";

        protected override eServerType Kind => eServerType.BitBucket;
    }
}
