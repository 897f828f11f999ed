/*
 * Git pull setting held by ISCMBranchPullOption: a pruned branch name string.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitPullOption
    {
        string PrunedBranchName { get; set; }
    }
}
