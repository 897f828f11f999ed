/*
 * Tag checkout data for BeginCheckoutTag: origin, revision, workspace and repository from checkout
 * data, plus the tag.
 */
using IXVOTIA.SCM.Interface.Repo;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMTagSwitchEventArgs : ISCMRepoCheckoutEventArgs, ISCMRepoEventArgs
    {
        IRepoTag Tag { get; }
    }
}
