/*
 * Export options that extend clone options with zip settings, a path collection and an output
 * directory. Besides the inherited CheckoutEntry, they add CheckingOutEntry and CheckedOutEntry,
 * both carrying checkout entry data and each paired with a Delegate property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMExportOption : ISCMCloneOption
    {
        ISCMZipExportOption Zip { get; }
        ICollection<string> Paths { get; set; }
        string OutputDir { get; set; }


        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckingOutEntry;
        event EventHandler<ISCMRepoCheckoutEntryEventArgs> CheckedOutEntry;

        Delegate CheckingOutEntryDelegate { get; }
        Delegate CheckedOutEntryDelegate { get; }
    }
}
