/*
 * Row types pair a sync device or conflict with display strings and derive flags a view can bind
 * to, deciding whether a device can be removed or a conflict's other side used.
 */
using Solnolio.Core.Changes;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public sealed class SyncDeviceRow : ObservableObject
{
    public SyncDeviceRow(SyncDeviceInfo info, string name, string detail)
    {
        Info = info;
        Name = name;
        Detail = detail;
    }

    public SyncDeviceInfo Info { get; }
    public string Name { get; }
    public string Detail { get; }
    /// <summary>
    /// Is false only for the entry whose info is marked as this device.
    /// </summary>
    public bool CanRemove => !Info.IsThisDevice;
}

public sealed class SyncConflictRow
{
    public SyncConflictRow(SyncConflict conflict, string kept, string keptChange, string other, string otherChange)
    {
        Conflict = conflict;
        Kept = kept;
        KeptChange = keptChange;
        Other = other;
        OtherChange = otherChange;
    }

    public SyncConflict Conflict { get; }
    public string Kept { get; }
    public string KeptChange { get; }
    public string Other { get; }
    public string OtherChange { get; }
    /// <summary>
    /// Turns false once the wrapped conflict reports IsGone.
    /// </summary>
    public bool CanUseOther => !Conflict.IsGone;
}
