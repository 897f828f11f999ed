/*
 * Git push settings: a settable remote name, read-only source and destination identities, and an
 * optional set-upstream-on-success flag.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitPushOption
    {
        string RemoteName { get; set; }
        ISCMIdentity Source { get; }
        ISCMIdentity Destination { get; }
        bool? SetUpstreamWhenSuccess { get; set; }
    }
}
