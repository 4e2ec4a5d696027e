using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.Graph.Layout;

/// <summary>Details for a tree node — just what the box renders directly.</summary>
/// <param name="BirthSort">A single birth sort key, where one is known. Distinct from
/// <see cref="BirthMin"/> and <see cref="BirthMax"/>, which carry the bounds of a birth
/// timespan.</param>
/// <param name="BirthMin">The earlier end of a birth timespan. Null when the birth is not a
/// span.</param>
/// <param name="BirthMax">The later end of a birth timespan. Null when the birth is not a
/// span.</param>
/// <param name="DeathSort">A single death sort key, as <see cref="BirthSort"/>. Null when
/// unknown.</param>
public sealed record TreePersonInfo(NameParts Name, int? BirthSort = null, TreeDate? Birth = null, TreeDate? Death = null,
    bool IsDeceased = false, int? BirthMin = null, int? BirthMax = null, int? DeathSort = null)
{
    /// <summary>Stands in where a person referenced by a couple/child couldn't be found in the
    /// loaded tree details — it renders the box's <c>?</c> placeholder.</summary>
    public static TreePersonInfo Unknown { get; } = new(new NameParts(null, null, null, null, null, null), null, null, null, false);
}

/// <summary>Details for a tree couple box.</summary>
/// <param name="FirstChildBirth">Sort key of the earliest birth among this couple's children.
/// Set (via <see langword="with"/>) on a copy of the TreeCoupleInfo.</param>
public sealed record TreeCoupleInfo(
    CoupleKind Kind,
    Guid? Partner1Id,
    int Partner1Order = 0,
    int Partner2Order = 0,
    int? DateSort = null,
    TreeDate? Date = null,
    string? EventType = null,
    Guid? Partner2Id = null,
    string? Status = null,
    IReadOnlyList<CoupleStatusEvent>? StatusEvents = null,
    int? FirstChildBirth = null)
{
    /// <summary>
    /// The earlier of the couple's own date and its first child's birth, so a couple with children
    /// before its recorded date still starts early enough. Example: DateSort 1802 and
    /// FirstChildBirth 1798 give 1798; with only one known, that one is used; with neither, null.
    /// </summary>
    public int? StartSort => DateSort is int d
        ? (FirstChildBirth is int c ? Math.Min(d, c) : d)
        : FirstChildBirth;

    /// <summary>
    /// These lowercase strings are the couple type handed to CoupleStatuses.Derive; any kind not
    /// listed becomes "unknown".
    /// </summary>
    public string CoupleType => Kind switch
    {
        CoupleKind.Married => "married",
        CoupleKind.Partners => "partners",
        CoupleKind.Unmarried => "unmarried",
        _ => "unknown",
    };
}

/// <summary>Additional details for the nodes of a tree.</summary>
public sealed class TreeDetails
{
    /// <summary>
    /// One shared instance; anything added to its dictionaries is seen by every user of Empty.
    /// </summary>
    public static TreeDetails Empty { get; } = new();

    public Dictionary<Guid, TreePersonInfo> Persons { get; } = new();

    public Dictionary<Guid, TreeCoupleInfo> Couples { get; } = new();

    /// <summary>Order of each child among a couple's children.</summary>
    public Dictionary<(Guid Couple, Guid Child), int> ChildOrder { get; } = new();

    public Dictionary<Guid, PersonPicture> Pictures { get; } = new();

    /// <summary>Flags per person.</summary>
    public Dictionary<Guid, PersonFlags> Flags { get; } = new();

    /// <summary>The resolved details for a person. An unknown id resolves to
    /// <see cref="TreePersonInfo.Unknown"/> — the box's <c>?</c> placeholder — rather than
    /// to null.</summary>
    public TreePersonInfo Person(Guid id) => Persons.GetValueOrDefault(id) ?? TreePersonInfo.Unknown;

    public PersonPicture? Picture(Guid id) => Pictures.GetValueOrDefault(id);

    /// <summary>The couple's state, derived from its type, status, status events and the deaths
    /// of its deceased partners. Unknown couples are ongoing.</summary>
    public CoupleState CoupleState(Guid coupleId)
    {
        // A couple not loaded into these details is treated as ongoing rather than failing, so it
        // draws with no mark.
        if (!Couples.TryGetValue(coupleId, out TreeCoupleInfo? couple))
            return Solnolio.Core.Records.CoupleState.Ongoing;

        // Only partners that are present in Persons and marked deceased count; a missing partner
        // id or a partner not loaded here adds no death, so the state is derived as if that
        // partner were alive.
        var deceasedPartners = new[] { couple.Partner1Id, couple.Partner2Id }
            .OfType<Guid>()
            .Select(id => (id, person: Persons.GetValueOrDefault(id)))
            .Where(p => p.person is { IsDeceased: true })
            .Select(p => new PartnerDeath(
                p.id, p.person!.Death?.Value, p.person.Death?.Phrase, p.person.DeathSort));

        // A null StatusEvents is passed as an empty list, so a couple with no event history still
        // derives its state from type, status and deaths.
        return CoupleStatuses.Derive(
            couple.CoupleType, couple.Status, couple.StatusEvents ?? [], deceasedPartners);
    }

    /// <summary>The divorce or separation mark a couple's box shows, if any.</summary>
    public TreeCoupleMark CoupleMark(Guid? coupleId)
    {
        // A child with no parent couple has a null id and shows no mark.
        if (coupleId is not Guid id)
            return TreeCoupleMark.None;
        // Annulment shares the divorce mark and a filed divorce shares the separation mark, so the
        // box has only these two marks besides none.
        return CoupleState(id).Status switch
        {
            CoupleStatus.Divorced or CoupleStatus.Annulled => TreeCoupleMark.Divorced,
            CoupleStatus.Separated or CoupleStatus.DivorceFiled => TreeCoupleMark.Separated,
            _ => TreeCoupleMark.None,
        };
    }
}

/// <summary>Which persons and couples to load details for.</summary>
public sealed record TreeDetailsRequest(
    IReadOnlyCollection<Guid> Persons,
    IReadOnlyCollection<Guid> Couples);
