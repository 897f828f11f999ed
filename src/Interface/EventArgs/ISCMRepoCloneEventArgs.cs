/*
 * Clone event data: all checkout event data plus a DownloadTemp string, shared by clone and
 * repository-cache clone events.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoCloneEventArgs : ISCMRepoCheckoutEventArgs, ISCMRepoEventArgs
    {
        string DownloadTemp { get; }
    }
}
