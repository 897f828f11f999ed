/*
 * Cancelable data for the Zipping event describing the archive: workspace, output directory, file
 * name and the read-only set of paths to include.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.EventArgs
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMZippingEventArgs : ISCMCancelEventArgs
    {
        string Workspace { get; }
        string OutputDir { get; }
        string Filename { get; }
        IReadOnlyCollection<string> ZippingPaths { get; }
    }
}
