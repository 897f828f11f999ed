/*
 * Conflict resolution options: path settings plus a read-only map from a string key to an
 * eConflictHandleAction.
 */
using IXVOTIA.SCM.Enum;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMResolveConflictOption : ISCMPathOption
    {
        IReadOnlyDictionary<string, eConflictHandleAction> Action { get; }
    }
}
