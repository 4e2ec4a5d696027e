using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>One event participant as the setup shows them.</summary>
public sealed record ParticipantPerson(
    System.Guid Id, string Name, string? Life, string? Sex,
    NameParts? Parts = null, PersonInput? New = null, string? Age = null)
{
    /// <summary>The person's partnerships, for a couple event to be one of.</summary>
    public IReadOnlyList<PartnerChoice> Partners { get; init; } = [];
}

/// <summary>A non-self participant with how they relate to the event.</summary>
public sealed record OtherParticipant(
    ParticipantPerson Person, string Role, string? Position = null);

/// <summary>One event role as the picker presents it.</summary>
public sealed record RoleChoice(string Code, string Name)
{
    /// <summary>
    /// The picker shows this text for each choice, so a choice displays as its name rather than the
    /// record's full printed form.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>Everything the participants section starts from.</summary>
/// <param name="Self">The current user.</param>
/// <param name="Roles">The event's roles.</param>
/// <param name="Others">The non-self participants.</param>
/// <param name="Search">Builds the search box for adding a participant.</param>
/// <param name="NameSexes">First names mapped to their sexes, for the add-person form.</param>
public sealed record EventParticipants(
    ParticipantPerson Self,
    System.Collections.Generic.IReadOnlyList<RoleTypeRecord> Roles,
    System.Collections.Generic.IReadOnlyList<OtherParticipant> Others,
    System.Func<System.Action<PersonOption>, PersonSearchViewModel>? Search = null,
    System.Func<System.Threading.Tasks.Task<GivenNameSexes>>? NameSexes = null);
