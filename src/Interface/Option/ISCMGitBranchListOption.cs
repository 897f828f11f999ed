/*
 * Git-specific branch listing setting held by ISCMBranchListOption: a remote name.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitBranchListOption
    {
        string RemoteName { get; set; }
    }
}
