using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    /// <summary>
    /// Git diff settings; it has no members yet.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitDiffOption
    {
    }
}
