/*
 * Merge strategy settings inherited by ISCMMergeOption: a Git strategy sub-option and three
 * events. BeginMergeBranches and EndMergeBranches carry merge branch data, and
 * MergeConflictionOccur carries conflict data. Each event is mirrored by a Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMMergeStrategyOption
    {
        ISCMGitMergeStrategyOption GitMergeStrategy { get; }

        event EventHandler<ISCMMergeBranchEventArgs> BeginMergeBranches;
        event EventHandler<ISCMMergeBranchConflictEventArgs> MergeConflictionOccur;
        event EventHandler<ISCMMergeBranchEventArgs> EndMergeBranches;

        Delegate BeginMergeBranchesDelegate { get; }
        Delegate MergeConflictionOccurDelegate { get; }
        Delegate EndMergeBranchesDelegate { get; }
    }
}
