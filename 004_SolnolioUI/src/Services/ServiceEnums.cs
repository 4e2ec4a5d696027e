/*
 * Enums for family and person page sections, kin symbols, section drop sides, and sync pause and
 * state values; declarations only, with no behaviour attached.
 */
namespace Solnolio.UI.Services;

public enum FamilySection
{
    Events,
    Map,
    Notes,
    Children,
    Media,
}

public enum KinSymbol
{
    Line,
    Home,
    MarriedIn,
    DirectLine,
    Blood,
}

public enum PersonSection
{
    Timeline,
    Names,
    Events,
    Sources,
    Notes,
    Tasks,
    Media,
    Map,
    OnlineSearch,
}

public enum SectionDrop
{
    Above,
    Below,
    Left,
    Right,
}

public enum SyncPause
{
    None,
    Restored,
    Forgotten,
}

public enum SyncState
{
    Off,
    NotPairedHere,
    Synced,
    Syncing,
    Offline,
    NeedsUpdate,
    Paused,
    Problem,
}
