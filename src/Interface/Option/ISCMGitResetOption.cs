/*
 * Git reset setting used by reset and revert options: a non-nullable eResetMode.
 */
using IXVOTIA.SCM.Enum;
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitResetOption
    {
        eResetMode ResetMode { get; set; }
    }
}
