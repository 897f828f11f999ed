using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    /// <summary>
    /// Subversion pull settings; it has no members yet.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSvnPullOption
    {
    }
}
