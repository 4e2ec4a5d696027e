namespace Solnolio.Graph;

/// <summary>
/// Which sides of a person's family are known: through a birth mother, through
/// a birth father, and through a union with children.
/// </summary>
public static class ResearchKin
{
    /// <summary>
    /// Two known birth parents open both sides; otherwise the side follows the
    /// sex of the one birth parent known.
    /// </summary>
    public static (bool MaternalKin, bool PaternalKin, bool MarriageKin) Of(
        FamilyGraph graph,
        Guid personId)
    {
        var family = graph.FamilyOf(personId);
        var birthParents = family.Parents
            .Where(p => p.Pedigree == Pedigree.Birth && p.Status != LinkStatus.Disproven)
            .Select(p => p.PersonId)
            .ToList();
        var childOfKnownMarriage = family.Unions.Any(u => u.Children.Count > 0);
        // With two birth parents both sides are open regardless of their recorded sexes.
        if (birthParents.Count >= 2) return (true, true, childOfKnownMarriage);
        // An unknown or other sex leaves both blood sides closed.
        var sexes = birthParents.Select(graph.SexOf).ToList();
        return (
            sexes.Contains(Sex.Female),
            sexes.Contains(Sex.Male),
            childOfKnownMarriage);
    }
}
