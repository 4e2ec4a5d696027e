/*
 * Records and clears "not the same person" marks between two people, each pair kept as one row
 * with person_id and other_id put in a fixed order by Ordered. Marking requires both people to
 * exist, be live and have kind "person"; clearing and bulk deletion do not check this, so marks on
 * retired people can still be removed.
 */
namespace Solnolio.Data.Records;

using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Data.Changes;

/// <summary>
/// Bookkeeping around possible-duplicate candidates: the not-the-same list is per pair and
/// order-free (adding the reverse is a no-op whichever way round), and a person's marks can be
/// deleted together when that person is retired.
/// </summary>
public static class DuplicateEditor
{
    /// <summary>
    /// Both people are recorded as subjects before the duplicate check, so they are recorded even
    /// when the mark already exists and nothing is inserted.
    /// </summary>
    public static void MarkNotSame(ChangeBuilder b, Guid personId, Guid otherId)
    {
        (Guid first, Guid second) = Ordered(personId, otherId);
        RequirePerson(b, first);
        RequirePerson(b, second);
        b.AddSubject("person", first);
        b.AddSubject("person", second);
        if (Find(b, first, second).Count > 0)
        {
            return;
        }
        b.Insert(
            "person_not_same",
            new Dictionary<string, object?> { ["person_id"] = first, ["other_id"] = second }
        );
    }

    /// <summary>
    /// Deletes every live row for the pair, so duplicate rows are cleared too.
    /// </summary>
    public static void ClearNotSame(ChangeBuilder b, Guid personId, Guid otherId)
    {
        (Guid first, Guid second) = Ordered(personId, otherId);
        b.AddSubject("person", first);
        b.AddSubject("person", second);
        foreach (IReadOnlyDictionary<string, object?> row in Find(b, first, second))
        {
            b.Delete("person_not_same", row["id"]);
        }
    }

    internal static void DeleteMarksOf(ChangeBuilder b, Guid personId)
    {
        // A person can sit in either column, so both are searched and each row found is deleted if
        // still live.
        foreach (
            IReadOnlyDictionary<string, object?> row in b.FindLive("person_not_same", "person_id", personId)
                .Concat(b.FindLive("person_not_same", "other_id", personId))
        )
        {
            RecordDeletion.DeleteIfLive(b, "person_not_same", row["id"]);
        }
    }

    /// <summary>
    /// Orders the two ids by comparing their Ids.ToBytes bytes, so (a, b) and (b, a) give the same
    /// pair; passing the same id twice throws.
    /// </summary>
    public static (Guid First, Guid Second) Ordered(Guid a, Guid b)
    {
        if (a == b)
        {
            throw new InvalidOperationException(Texts.Duplicates.CompareSelf);
        }
        return Ids.ToBytes(a).AsSpan().SequenceCompareTo(Ids.ToBytes(b)) < 0 ? (a, b) : (b, a);
    }

    private static IReadOnlyList<IReadOnlyDictionary<string, object?>> Find(ChangeBuilder b, Guid first, Guid second) =>
        b.FindLive("person_not_same", ("person_id", first), ("other_id", second));

    private static void RequirePerson(ChangeBuilder b, Guid personId)
    {
        IReadOnlyDictionary<string, object?>? person = b.Get("person", personId);
        // A live row whose kind is not "person" is refused as well as a missing or deleted one.
        if (person is null || person["deleted_at"] is not null || person["kind"] as string != "person")
        {
            throw new InvalidOperationException(Texts.Duplicates.NotInDatabase);
        }
    }
}
