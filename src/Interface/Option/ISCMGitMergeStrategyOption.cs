/*
 * Git merge strategy setting held by ISCMMergeStrategyOption; null leaves the strategy unset.
 */
using IXVOTIA.SCM.Enum;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitMergeStrategyOption
    {
        eGitMergeStrategy? MergeStrategy { get; set; }
    }
}
