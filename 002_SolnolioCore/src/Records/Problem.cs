/*
 * Immutable records for a person's life dates, events, names, birth parents and optional group
 * roles, plus a Problem record that ties a kind and optional details to a person id and derives a
 * group from that kind.
 */
using Solnolio.Core.Names;

namespace Solnolio.Core.Records;

public sealed record ProblemParent(Guid Id, string Sex, LifeDates Life);
public sealed record ProblemName(Guid Id, NameParts Parts);
public sealed record ProblemRole(
    Guid ParticipantId,
    string EventType,
    string Role,
    string RoleWords,
    string Position,
    Guid? Principal);

public sealed record ProblemPerson(
    Guid Id,
    LifeDates Life,
    IReadOnlyList<ProblemEvent> Events,
    IReadOnlyList<ProblemName> Names,
    IReadOnlyList<ProblemParent> BirthParents,
    IReadOnlyList<ProblemRole> GroupRoles = null
);

public sealed record Problem(
    Guid PersonId,
    ProblemKind Kind,
    Guid? Other = null,
    string EventType = null,
    string Text = null,
    Guid? RecordId = null,
    NameParts Name = null,
    string Position = null)
{
    /// <summary>
    /// Groups are chosen by ranges of ProblemKind values, so the result depends on the enum's
    /// declaration order; a new kind declared outside every listed range falls to Dates.
    /// </summary>
    public ProblemGroup Group => Kind switch
    {
        >= ProblemKind.ParentBornAfterChild and
        <= ProblemKind.ParentDiedLongBeforeBirth => ProblemGroup.Parents,

        >= ProblemKind.PlaceholderName and
        <= ProblemKind.ExtraSpaces => ProblemGroup.Names,

        ProblemKind.RelationshipRoleInGroup => ProblemGroup.Events,

        _ => ProblemGroup.Dates
    };
}
