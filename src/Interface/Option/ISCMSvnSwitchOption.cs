/*
 * SVN switch setting held by ISCMSwitchOption: a specified-path identity.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSvnSwitchOption
    {
        ISCMIdentity SpecifiedPath { get; }
    }
}
