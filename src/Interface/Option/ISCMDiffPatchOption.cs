/*
 * Patch output settings held by ISCMDiffOption.Patch: output directory, file name, and a Patched
 * event with file-entry data, mirrored by PatchedDelegate.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMDiffPatchOption
    {
        string OutputDir { get; set; }

        string Filename { get; set; }

        event EventHandler<ISCMFileSystenEntryEventArgs> Patched;

        Delegate PatchedDelegate { get; }
    }
}
