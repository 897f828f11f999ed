/*
 * Revert options: path settings plus a Git reset mode, with begin, per-path and data-less end
 * events. No Delegate properties mirror these events.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRevertLocalChangesOption : ISCMPathOption
    {
        ISCMGitResetOption GitResetOption { get; }

        event EventHandler<ISCMRepoCheckoutEventArgs> BeginRevertLocalChanges;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> RevertingPath;
        event EventHandler EndRevertLocalChanges;
    }
}
