/*
 * Path-scoped operation settings: a path collection, an optional keep-local flag,
 * TotalPathActions, whose handlers receive a plain int instead of EventArgs, and PathAction with
 * per-path data. Both events are mirrored by Delegate properties.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMPathOption : ISCMOption
    {
        ICollection<string> Paths { get; set; }
        bool? KeepLocal { get; set; }

        event EventHandler<int> TotalPathActions;
        event EventHandler<ISCMPathActionEventArgs> PathAction;

        Delegate PathActionDelegate { get; }
        Delegate TotalPathActionsDelegate { get; }
    }
}
