using Solnolio.Core.Dates;
using Solnolio.Core.Maps;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

/// <summary>One participant in an event. <see cref="Role"/> is free text.</summary>
/// <param name="PersonId">The person already in the tree, or <see cref="Guid.Empty"/> when <see cref="NewPerson"/> is set.</param>
/// <param name="NewPerson">Someone named on this page who is not on Solnolio yet.</param>
/// <param name="Age">The age recorded against this one event.</param>
/// <param name="Position">The participant's form position within the source, when the import records it.</param>
public sealed record EventParticipantInput(Guid PersonId, string Role, PersonInput? NewPerson = null, string? Age = null, string? Position = null)
{
    /// <summary>A participant who is not in the tree yet, given as <paramref name="person"/>, with their <paramref name="position"/> on the page and their <paramref name="age"/> at this event.</summary>
    public static EventParticipantInput New(PersonInput person, string role, string? age = null, string? position = null) =>
        new(Guid.Empty, role, person, age, position);
}

/// <summary>One participant as stored against an event: a person or a couple, with their role.</summary>
public sealed record EventParticipantRecord(Guid Id, Guid? PersonId, Guid? CoupleId, string Role, string? Position = null);

/// <summary>One event to write under a person. <see cref="Age"/> is the one for the main person, saved against this event alone.</summary>
/// <param name="Type">The format's EventType tag.</param>
/// <param name="CoupleId">The couple this event belongs to, for a marriage hung off an individual.</param>
/// <param name="Occurred">False writes a negative assertion ("no marriage"), which GEDCOM allows even where DATE and PLAC would be meaningless.</param>
/// <param name="Value">A free-text value (a religion, a name, an occupation), written on the event's VAL line.</param>
/// <param name="Descriptor">The short label a register gives an event whose TYPE is generic, such as "illegitimate" or "workhouse".</param>
/// <param name="Description">The longer wording an event takes when no standard TYPE truly fits.</param>
/// <param name="Date">The event's date.</param>
/// <param name="SetPlace">Write <see cref="Place"/> on the event at all, empty included.</param>
/// <param name="Place">The event's place in full.</param>
/// <param name="PlaceDetail">The text below the county, when <paramref name="Place"/> was written that way.</param>
/// <param name="PlaceReading">The parish and every level above it, given the exact names a register cited (see <see cref="Places.PlaceReading"/>).</param>
/// <param name="PlaceCoordinates">Where the place was pinned on the map.</param>
/// <param name="Position">The person's form position within the source, when the import records it.</param>
public sealed record EventInput(
    string Type,
    Guid? CoupleId = null,
    bool Occurred = true,
    string? Value = null,
    string? Descriptor = null,
    string? Description = null,
    DateColumns? Date = null,
    bool SetPlace = false,
    string? Place = null,
    string? PlaceDetail = null,
    string? Age = null,
    string? Cause = null,
    Guid? PartnerId = null,
    IReadOnlyList<EventParticipantInput>? Others = null,
    IReadOnlyList<FactCitationInput>? Citations = null,
    PlaceReading? PlaceReading = null,
    GeoPoint? PlaceCoordinates = null,
    IReadOnlyList<Guid>? Media = null,
    PersonInput? NewPartner = null,
    string? Position = null);
