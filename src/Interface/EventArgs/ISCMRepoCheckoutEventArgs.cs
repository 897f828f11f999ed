/*
 * Checkout event data: repository and cancel members plus origin and revision identities and a
 * workspace string.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMRepoCheckoutEventArgs : ISCMRepoEventArgs
    {
        ISCMIdentity Origin { get; }
        ISCMIdentity Revision { get; }
        string Workspace { get; }
    }
}
