/*
 * Merge options: authentication hooks and merge strategy events, plus a branch identity and an
 * optional TargetIsMaster flag.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMMergeOption : ISCMAuthenticationOption,ISCMMergeStrategyOption
    {
        ISCMIdentity Branch { get; }
        bool? TargetIsMaster { get; set; }
    }
}
