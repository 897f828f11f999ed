/*
 * Git commit flags; unlike the nullable flags elsewhere, these bools cannot be left unset.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMGitCommitOption
    {
        bool AllowEmptyCommit { get; set; }
        bool AmendPreviousCommit { get; set; }
    }
}
