/*
 * Diff content settings held by ISCMDiffOption.Content: a settable path collection and
 * ListDiffContents, which delivers file-entry diff data and is mirrored by
 * ListDiffContentsDelegate.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMDiffContentOption
    {
        ICollection<string> Paths { get; set; }

        event EventHandler<ISCMFileSystenEntryDiffEventArgs> ListDiffContents;

        Delegate ListDiffContentsDelegate { get; }
    }
}
