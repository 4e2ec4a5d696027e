#nullable enable
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using Solnolio.Core.Maps;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Places;
using Solnolio.Core.Statistics;

namespace Solnolio.Core.Records;

public enum EventTypeGroup { Events, FamilyEvents, Facts }

/// <summary>
/// None is 0, so an unset field means no evidence of death.
/// </summary>
public enum LivingEvidence
{
    None,    // the person has no death date, and nothing says they are dead either
    Death,   // from the death date or a death event
    Birth,   // from a birth date too old to be anyone's
    OwnEvent,// from one of the person's own events
    ChildBirth, // from a child's own birth date
}
/// <summary>
/// Members are numbered by position. MarkedLivingButDied is 0.
/// </summary>
public enum LivingIssue
{
    MarkedLivingButDied,    // marked living, has a death event
    MarkedLivingButTooOld,  // marked living, has a birth date too old to be anyone's
    ProbablyDeceased,       // not marked living, too old to be
    Unknown,                // not marked living, and nothing says they are dead
}
/// <summary>
/// Hidden is 0, so an unset form shows no name.
/// </summary>
public enum LivingNameForm { Hidden, Surname, Full }
