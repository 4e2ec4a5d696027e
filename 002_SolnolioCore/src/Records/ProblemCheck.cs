/*
 * Declares the groups of data problems and each specific check, covering dates in impossible
 * order, implausible parent ages, badly formatted names and event issues.
 */
#nullable enable
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum ProblemGroup { Dates, Parents, Names, Events }
public enum ProblemKind
{
    DiedBeforeBirth, EventBeforeBirth, EventAfterDeath, ParentBornAfterChild, ParentTooYoung,
    MotherTooOld, MotherDiedBeforeBirth, ParentDiedLongBeforeBirth, PlaceholderName, SurnameInCapitals,
    GivenNamesInSurname, ExtraSpaces, DateCanBeRead, RelationshipRoleInGroup,
}
