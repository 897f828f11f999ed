// A stand-in for a Gerrit / Bitbucket server, for tests: it answers, on 127.0.0.1, the few REST calls that the
// IXVOTIA.Gerrit.API and IXVOTIA.BitBucket.API2 stand-ins make, for one account; HTTP is handed on to HttpListener.
//   review-server --gerrit|--bitbucket --port N (0 = a free port) --user U --password P
// Prints "listening on http://127.0.0.1:N/" once ready; runs until killed, or until its standard input
// (when that is a pipe or a terminal) reaches end of file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace ReviewServer
{
    static class Program
    {
        static bool gerrit;
        static string user, password;

        static int Main(string[] args)
        {
            int port = -1;
            bool? isGerrit = null;
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : null;
                switch (args[i])
                {
                    case "--gerrit": isGerrit = true; break;
                    case "--bitbucket": isGerrit = false; break;
                    case "--port": if (!int.TryParse(Next(), out port)) port = -1; break;
                    case "--user": user = Next(); break;
                    case "--password": password = Next(); break;
                    default: port = -2; break;
                }
            }
            if (isGerrit == null || port < 0 || port > 65535 || string.IsNullOrEmpty(user) || password == null)
            {
                Console.Error.WriteLine("usage: review-server --gerrit|--bitbucket --port N --user U --password P");
                return 2;
            }
            gerrit = isGerrit.Value;
            if (port == 0) { var probe = new TcpListener(IPAddress.Loopback, 0); probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop(); }

            var prefix = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            try { listener.Start(); }
            catch (HttpListenerException e) { Console.Error.WriteLine($"review-server: cannot listen on {prefix}: {e.Message}"); return 1; }
            Console.WriteLine($"listening on {prefix}");
            Console.Out.Flush();

            if (WatchStdin()) new Thread(() => { while (Console.In.ReadLine() != null) { } Environment.Exit(0); }) { IsBackground = true }.Start();
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => { try { Handle(context); } catch { } finally { context.Response.Close(); } });
            }
        }

        /// <summary>End of input closes the server only when stdin is a pipe or a terminal, not /dev/null or a closed handle.</summary>
        static bool WatchStdin()
        {
            if (!OperatingSystem.IsLinux()) return true;
            try { var target = new FileInfo("/proc/self/fd/0").LinkTarget ?? ""; return target.StartsWith("pipe:") || target.StartsWith("/dev/pts") || target.StartsWith("/dev/tty"); }
            catch { return false; }
        }

        static void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var get = request.HttpMethod == "GET";
            if (gerrit)
            {
                // This stub always answers with a fixed version string, where a real Gerrit
                // reports its own version; the ")]}'" line before it is the same prefix Gerrit
                // puts in front of its JSON.
                if (get && path == "/config/server/version") Reply(context, 200, ")]}'\n\"3.9.1\"");
                else if (get && path == "/a/accounts/self")
                {
                    // This stub makes the account up from the user name, with a fixed id and an
                    // email built from that name, where Gerrit returns the stored account.
                    if (Authorized(request)) Reply(context, 200, ")]}'\n" + JsonSerializer.Serialize(new { _account_id = 1000000, name = user, email = user + "@example.com", username = user }));
                    else Unauthorized(context, "Unauthorized");
                }
                else if (get && path == "/accounts/self") Reply(context, 403, "Authentication required", "text/plain");
                else Reply(context, 404, "Not Found", "text/plain");
                return;
            }
            var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (get && segments.Length == 4 && segments[0] == "2.0" && segments[1] == "repositories")
            {
                if (Authorized(request))
                {
                    string workspace = Uri.UnescapeDataString(segments[2]), slug = Uri.UnescapeDataString(segments[3]);
                    // Once the login matches, this stub answers any workspace and slug as an
                    // existing private repository, where Bitbucket answers 404 for a repository
                    // that does not exist.
                    Reply(context, 200, JsonSerializer.Serialize(new { type = "repository", full_name = workspace + "/" + slug, name = slug, slug, is_private = true }));
                }
                else Unauthorized(context, "{\"type\":\"error\",\"error\":{\"message\":\"Unauthorized\"}}");
            }
            else Reply(context, 404, "{\"type\":\"error\",\"error\":{\"message\":\"Resource not found\"}}");
        }

        /// <summary>True when the request carries HTTP Basic credentials equal to the one account.</summary>
        static bool Authorized(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())) == user + ":" + password; }
            catch (FormatException) { return false; }
        }

        static void Unauthorized(HttpListenerContext context, string body)
        {
            context.Response.AddHeader("WWW-Authenticate", gerrit ? "Basic realm=\"Gerrit Code Review\"" : "Basic realm=\"Bitbucket.org HTTP\"");
            Reply(context, 401, body, gerrit ? "text/plain" : "application/json");
        }

        static void Reply(HttpListenerContext context, int status, string body, string type = "application/json")
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
