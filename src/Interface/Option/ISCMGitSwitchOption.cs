/*
 * Git switch setting held by ISCMSwitchOption: a read-only canonical-name identity.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitSwitchOption
    {
        ISCMIdentity CanonicalName { get; }
    }
}
