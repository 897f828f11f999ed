/*
 * Zip export settings held by ISCMExportOption.Zip: an optional zip flag, an archive file name,
 * and the cancelable Zipping and non-cancelable Zipped events, each mirrored by a Delegate
 * property.
 */
using IXVOTIA.SCM.Interface.EventArgs;
using Newtonsoft.Json;
using System;

namespace IXVOTIA.SCM.Interface.Option
{
    [JsonObject(MemberSerialization.OptIn)]
    public interface ISCMZipExportOption
    {
        bool? Zip { get; set; }
        string Filename { get; set; }

        event EventHandler<ISCMZippingEventArgs> Zipping;
        event EventHandler<ISCMZippedEventArgs> Zipped;

        Delegate ZippingDelegate { get; }
        Delegate ZippedDelegate { get; }
    }
}
