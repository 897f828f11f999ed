using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    /// <summary>
    /// Subversion diff settings; it has no members yet.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSvnDiffOption
    {
    }
}
