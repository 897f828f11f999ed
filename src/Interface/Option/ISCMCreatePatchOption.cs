/*
 * Patch creation options: all diff options plus an untracked-inclusion flag and an array of
 * exclusion rules.
 */
using Newtonsoft.Json;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMCreatePatchOption : ISCMDiffOption
    {
        bool? IncludeUntracked { get; set; }
        string[] ExcludeRules { get; set; }
    }
}
