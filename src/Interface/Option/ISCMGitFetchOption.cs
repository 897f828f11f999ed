/*
 * Git fetch settings: a remote name, optional tag-fetching and origin-first flags, and the same
 * Progress and TransferProgress events as the Git clone settings, each with a Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitFetchOption
    {
        string RemoteName { get; set; }
        bool? FetchTags { get; set; }
        bool? OriginFirst { get; set; }

        event EventHandler<ISCMGitCheckoutProgressEventArgs> Progress;
        event EventHandler<ISCMGitCheckoutTransferProgressEventArgs> TransferProgress;

        Delegate ProgressDelegate { get; }
        Delegate TransferProgressDelegate { get; }
    }
}
