using Solnolio.Graph.Layout;

namespace Solnolio.Graph;

/// <summary>
/// Orders a family's children: those with a recorded place first, in that order, then the rest by
/// birth, name and id, so the order is the same on every visit.
/// </summary>
public static class ChildOrdering
{
    /// <summary>The children in order, their recorded places read from their links with <paramref name="parents"/>.</summary>
    public static List<T> Sort<T>(IEnumerable<T> items, Func<T, Guid> id, IEnumerable<Guid> parents,
        TreeDetails? details, Func<Guid, string>? sortName = null)
    {
        var with = parents.ToArray();
        return Sort(items, id, item => Recorded(details, id(item), with), details, sortName);
    }

    /// <summary>The children in order, each child's recorded place given by <paramref name="recorded"/>.</summary>
    public static List<T> Sort<T>(IEnumerable<T> items, Func<T, Guid> id, Func<T, int?> recorded,
        TreeDetails? details, Func<Guid, string>? sortName = null)
    {
        return items
            .Select(item => (item, Id: id(item), Recorded: recorded(item)))
            .OrderBy(c => c.Recorded is null ? 1 : 0)
            .ThenBy(c => c.Recorded ?? 0)
            .ThenBy(c => BirthSort(details, c.Id) ?? int.MaxValue)
            .ThenBy(c => sortName?.Invoke(c.Id) ?? "", StringComparer.CurrentCultureIgnoreCase)
            .ThenBy(c => c.Id)
            .Select(c => c.item)
            .ToList();
    }

    /// <summary>
    /// A child's recorded place in the family of <paramref name="parents"/>: the lowest place written on
    /// its links with them, or null when none carries one.
    /// </summary>
    public static int? Recorded(TreeDetails? details, Guid child, IEnumerable<Guid> parents)
    {
        if (details is null)
            return null;
        int? place = null;
        foreach (var parent in parents)
        {
            if (details.ChildOrder.TryGetValue((parent, child), out var order) && (place is null || order < place))
                place = order;
        }
        return place;
    }

    /// <summary>Whether any of the children has a recorded place in this family.</summary>
    public static bool IsRecorded(TreeDetails? details, IEnumerable<Guid> children, IEnumerable<Guid> parents)
    {
        var with = parents.ToArray();
        return children.Any(child => Recorded(details, child, with) is not null);
    }

    /// <summary>Whether the children, in the order given, put a later-born child before an earlier-born one.</summary>
    public static bool ContradictsBirths(IEnumerable<Guid> children, TreeDetails? details)
    {
        int? latest = null;
        foreach (var child in children)
        {
            if (BirthSort(details, child) is not { } birth)
                continue;
            if (birth < latest)
                return true;
            latest = birth;
        }
        return false;
    }

    private static int? BirthSort(TreeDetails? details, Guid person) => details?.Person(person).BirthSort;
}
