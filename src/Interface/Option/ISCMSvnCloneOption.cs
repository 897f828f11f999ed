/*
 * SVN clone settings; CheckoutRevision is a plain long, so it holds a value even when
 * CheckoutByRevision is unset.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMSvnCloneOption
    {
        bool? AllowObstructions { get; set; }
        bool? CheckoutByRevision { get; set; }
        long CheckoutRevision { get; set; }
    }
}
