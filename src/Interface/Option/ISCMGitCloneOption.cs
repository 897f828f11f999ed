/*
 * Git clone settings: an optional bare flag, plus Progress and TransferProgress events carrying
 * Git checkout progress data, each mirrored by a Delegate property. ISCMGitFetchOption declares
 * the same pair of events.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitCloneOption
    {
        bool? IsBare { get; set; }

        event EventHandler<ISCMGitCheckoutProgressEventArgs> Progress;
        event EventHandler<ISCMGitCheckoutTransferProgressEventArgs> TransferProgress;

        Delegate ProgressDelegate { get; }
        Delegate TransferProgressDelegate { get; }
    }
}
