/*
 * Clones the repository named by the first argument into the workspace named by the second, then
 * prints that workspace's branches, last five log entries and local status to the console. The
 * clone uses one SCMClient and the queries use a second one; each is disposed when its using block
 * ends. Exit code 2 means wrong arguments and 1 means the clone reported failure. A query that
 * returns false only leaves its heading with no lines under it, and the program still returns 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IXVOTIA.SCM.Client;
using IXVOTIA.SCM.Client.APIs.Options;
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface;
using IXVOTIA.SCM.Interface.Repo;

namespace IXVOTIA.SCM.Example
{
    /// <summary>
    /// Clones a repository into a workspace, then prints its branches, its last five log entries
    /// and its local status.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: example <repository URL or path> <workspace>");
                return 2;
            }
            // A relative path is resolved against the current directory, so the client and every
            // option below get the same absolute workspace.
            string workspace = Path.GetFullPath(args[1]);

            using (SCMClient client = new SCMClient(workspace))
            {
                SCMCloneOption clone = new SCMCloneOption() { Workspace = workspace, URL = args[0] };
                // The Fail handler prints each failure's error code and message to standard error.
                clone.Fail += (s, e) => Console.Error.WriteLine("fail {0}: {1}", e.ErrorCode, e.Message);
                // Returning here still disposes the client, because the return is inside the using
                // block.
                if (!client.CloneRepository(clone))
                    return 1;
            }

            using (SCMClient client = new SCMClient(workspace))
            {
                SCMBranchListOption branchList = new SCMBranchListOption() { Workspace = workspace, ListMode = eBranchListMode.All };
                IReadOnlyCollection<IRepoBranch> branches;
                Console.WriteLine("Branches:");
                // On a false result the loop is skipped, so "Branches:" is printed on its own.
                if (client.GetBranches(branchList, out branches))
                    foreach (IRepoBranch branch in branches)
                        Console.WriteLine("  {0}{1}", branch.IsCurrentRepositoryHead ? "* " : "  ", branch.Name);

                // MaxCount caps the log at five entries.
                SCMLogOption logOption = new SCMLogOption() { Workspace = workspace, MaxCount = 5 };
                IReadOnlyCollection<ICommitLog> logs;
                Console.WriteLine("Log:");
                if (client.GetLogs(logOption, out logs))
                    foreach (ICommitLog log in logs)
                        Console.WriteLine("  {0} {1} {2}: {3}", log.Revision, log.Date, log.Author, log.Message.Trim());

                SCMStatusOption statusOption = new SCMStatusOption() { Workspace = workspace };
                IReadOnlyCollection<IFileSystemEntry> entries;
                Console.WriteLine("Status:");
                if (client.GetLocalStatus(statusOption, out entries))
                    foreach (IFileSystemEntry entry in entries)
                        Console.WriteLine("  {0} {1}", entry.Status, entry.RelPath);
            }
            return 0;
        }
    }
}
