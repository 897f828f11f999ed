/*
 * Log query options in which every member declared here is get-only, so callers cannot assign them
 * through this interface. They cover a path, a reference, start and end revisions, an optional
 * count, Since and Until DateTime bounds, and author and message filters. Entries arrive through
 * ListLogHandlers, whose matching delegate property is ListLogDelegate.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMLogOption : ISCMGetServerTypeOption
    {
        string Path { get; }
        ISCMIdentity ReferenceName { get; }
        ISCMIdentity StartRevision { get; }
        ISCMIdentity EndRevision { get; }
        int? MaxCount { get; }
        bool? GetChanges { get; }
        bool? IncludeStartRevision { get; }
        DateTime? SinceUTC { get; }
        DateTime? UntilUTC { get; }
        string GrepAuthor { get; }
        string GrepMessage { get; }

        event EventHandler<ISCMLogEventArgs> ListLogHandlers;

        Delegate ListLogDelegate { get; }
    }
}
