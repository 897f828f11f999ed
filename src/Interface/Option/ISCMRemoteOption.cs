/*
 * Remote settings: a settable name and URL, with no login fields or events.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRemoteOption : ISCMOption
    {
        string RemoteName { get; set; }
        string URL { get; set; }
    }
}
