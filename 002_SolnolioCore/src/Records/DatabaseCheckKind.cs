#nullable enable
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>
/// Members are numbered by position, so new checks belong at the end.
/// </summary>
public enum DatabaseCheckKind
{
    Integrity,     // the file itself is damaged
    ForeignKeys,   // some row points at one that does not exist
    Registry,      // a value outside the list the register gives
    LinksToDeleted,// a link to a record that is gone
    /// <summary>
    /// Sits between the link and sibling checks, so it takes value 4.
    /// </summary>
    NameOrder,
    SiblingGroupsOfOne, // a child that is nobody's sibling
    MediaMissing,  // a file a record points at is gone
    MediaChanged,  // still there, but not the one recorded
}
