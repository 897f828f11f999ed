/*
 * Commit options combining path options with authentication hooks, plus Git and SVN commit
 * sub-options, the commit message, and data-less BeginCommit and EndCommit events with matching
 * Delegate properties.
 */
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMCommitOption : ISCMPathOption, ISCMAuthenticationOption
    {
        ISCMGitCommitOption GitCommitOption { get; }
        ISCMSvnCommitOption SvnCommitOption { get; }

        string CommitMessage { get; set; }

        event EventHandler BeginCommit;
        event EventHandler EndCommit;

        Delegate BeginCommitDelegate { get; }
        Delegate EndCommitDelegate { get; }

    }
}
