/*
 * Status options that extend diff options with a path collection, an optional depth, and flags for
 * retrieving all, ignored and untracked entries. Results come through ListStatus with file-entry
 * data, mirrored by ListStatusDelegate, separately from the inherited ListChanges.
 */
using IXVOTIA.SCM.Enum;
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMStatusOption : ISCMDiffOption
    {
        ICollection<string> Paths { get; set; }
        eFileEntryDepth? Depth { get; set; }
        bool? RetrieveAllEntries { get; set; }
        bool? RetrieveIgnoredEntries { get; set; }
        bool? RetrieveUnTrackedEntries { get; set; }

        event EventHandler<ISCMFileSystenEntryEventArgs> ListStatus;

        Delegate ListStatusDelegate { get; }
    }
}
