using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    /// <summary>
    /// Git remote-list settings; it has no members yet.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitRemoteListOption
    {
    }
}
