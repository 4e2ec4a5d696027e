using System;
using System.Collections.Generic;

namespace Solnolio.Core.Records;

/// <summary>
/// One parent ↔ child link as written in a sheet: the other person's id,
/// their role, and the child↔parent pedigree.
/// </summary>
/// <remarks>
/// Pedigree is meaningful for parent roles and for Child (the child's own parentage);
/// it is ignored for spouse roles. Defaults to biological.
/// </remarks>
public sealed record RelationInput(RelationKind Kind, Guid PersonId, string Pedigree = "BIRTH")
{
    /// <summary>Whether this is one of the three parent roles.</summary>
    public bool IsParent => Kind is RelationKind.Father or RelationKind.Mother or RelationKind.Parent;

    /// <summary>Whether this link carries a meaningful pedigree.</summary>
    public bool HasPedigree => IsParent || Kind == RelationKind.Child;

    /// <summary>Whether this is a biological parent/child link.</summary>
    public bool IsBirthLink => HasPedigree && Pedigree == "BIRTH";
}

/// <summary>
/// A person as written with the relations recorded beside them.
/// </summary>
/// <param name="Relations">Every relation row for this person, in sheet order.</param>
/// <param name="CompletesCouple">If this read closes a couple that was seen only across
/// two sheets, the other partner; otherwise none.</param>
public sealed record RelativesLink(
    Guid PersonId,
    IReadOnlyList<RelationInput> Relations,
    Guid? CompletesCouple = null);

/// <summary>
/// A person's life dates as the reconstruction needs them: birth as a window,
/// death as an upper bound only.
/// </summary>
public sealed record LifeDates(int? BirthMin, int? BirthMax, int? DeathMax)
{
    /// <summary>
    /// Dates for a person read with birth and death years, dropping the lower birth bound
    /// when the birth is a declared substitution.
    /// </summary>
    public static LifeDates From(int? birthMin, int? birthMax, bool birthIsSubstitute, int? deathMax) =>
        new(birthIsSubstitute ? null : birthMin, birthMax, deathMax);
}

/// <summary>A parent's identity and life bounds, as the context supplies them.</summary>
public sealed record RelativeParent(Guid Id, string? Sex, LifeDates Life);

/// <summary>A person as the context supplies them to complete an import.</summary>
/// <remarks>
/// Birth parents and their life bounds only — the relatives the pedigree verifications
/// judge.
/// </remarks>
public sealed record RelativeFacts(
    Guid Id,
    string? Sex,
    LifeDates Life,
    IReadOnlyList<RelativeParent> BirthParents);

/// <summary>
/// One relation proposed for a supplied person: the kind and child↔parent pedigree as
/// written, and the existing person.
/// </summary>
public sealed record ProposedRelation(RelationKind Kind, string Pedigree, RelativeFacts Person)
{
    /// <summary>The relation as a validator sees it, for the existing endpoint.</summary>
    public RelationInput Input => new(Kind, Person.Id, Pedigree);
}

/// <summary>One problem with one relation row, named by where it sits in the sheet.</summary>
/// <param name="Row">The relation-sheet row.</param>
/// <param name="Parent">Which parent a per-parent problem concerns; null otherwise.</param>
public sealed record RelationIssue(int Row, RelationProblem Problem, Guid? Parent = null)
{
    /// <summary>Whether this problem is an error rather than a warning.</summary>
    public bool IsError => RelationRules.IsError(Problem);
}
