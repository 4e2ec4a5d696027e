using Solnolio.Core.Settings;

namespace Solnolio.Core.Records;

/// <summary>
/// A selection over the people records by sex, label, and tag. Each label and tag keeps a
/// tri-state, Off, Has, HasNot, the second for the people that carry it and the third for the
/// people that do not. <see cref="AnyTag"/> and <see cref="NoTags"/> widen the tag dimension, the
/// first to any tag at all and the second to tagless people only. Every change returns a new
/// filter, so the kept one is never altered. A Privacy value other than private counts as not
/// private.
/// </summary>
public sealed partial class PeopleFilter
{
    /// <summary>The sexes to keep; empty keeps every sex.</summary>
    public IReadOnlySet<string> Sexes { get; }

    /// <summary>The labels a kept person must carry; empty constrains nothing.</summary>
    public IReadOnlySet<PeopleLabel> Labels { get; }

    /// <summary>The labels a kept person must not carry.</summary>
    public IReadOnlySet<PeopleLabel> NotLabels { get; }

    /// <summary>The tags a kept person must carry at least one of; empty constrains nothing.</summary>
    public IReadOnlySet<Guid> Tags { get; }

    /// <summary>The tags a kept person must not carry.</summary>
    public IReadOnlySet<Guid> NotTags { get; }

    /// <summary>Whether the OR of <see cref="Tags"/> widens to any tag; meaningful when Tags is empty.</summary>
    public bool AnyTag { get; }

    /// <summary>Whether only people with no tags at all are kept; meaningful when Tags and AnyTag are not set.</summary>
    public bool NoTags { get; }

    private PeopleFilter(IEnumerable<string> sexes, IEnumerable<PeopleLabel> labels, IEnumerable<PeopleLabel> notLabels,
        IEnumerable<Guid> tags, IEnumerable<Guid> notTags, bool anyTag, bool noTags)
    {
        Sexes = sexes.ToHashSet(StringComparer.Ordinal);
        Labels = labels.ToHashSet();
        NotLabels = notLabels.ToHashSet();
        Tags = tags.ToHashSet();
        NotTags = notTags.ToHashSet();
        AnyTag = anyTag;
        NoTags = noTags;
    }

    /// <summary>Whether no sex, label, or tag is kept and the no-tags switch is off.</summary>
    public bool IsEmpty => Count == 0;

    /// <summary>
    /// How many sexes, labels, and tags are kept, the no-tags switch counting as one.
    /// </summary>
    public int Count => Sexes.Count + Labels.Count + NotLabels.Count + Tags.Count + NotTags.Count
                        + (NoTags ? 1 : 0);

    /// <summary>The sex values, in the order they are listed.</summary>
    public static IReadOnlyList<string> SexValues { get; } = ["M", "F", "X", "U"];

    /// <summary>
    /// The ids under which labels are saved and read back. Renaming one would make filters saved
    /// under the old id lose that label when rebuilt, since LabelsOf drops any id it does not find
    /// here.
    /// </summary>
    private static readonly Dictionary<PeopleLabel, string> LabelIds = new()
    {
        [PeopleLabel.Living] = "living",
        [PeopleLabel.Private] = "private",
        [PeopleLabel.Locked] = "locked"
    };

    /// <summary>The filter that keeps everything.</summary>
    public static PeopleFilter None { get; } = new([], [], [], [], [], false, false);

    /// <summary>Whether a person carries a label.</summary>
    public static bool Has(PersonFlags person, bool isLiving, PeopleLabel label) => label switch
    {
        PeopleLabel.Living => isLiving,
        PeopleLabel.Private => person.Privacy == "private",
        PeopleLabel.Locked => person.Locked,
        _ => false
    };

    /// <summary>Whether a person passes every kept sex, label and tag.</summary>
    public bool Matches(PersonFlags person, bool isLiving) =>
        (Sexes.Count == 0 || Sexes.Contains(person.Sex))
        && Labels.All(l => Has(person, isLiving, l)) && !NotLabels.Any(l => Has(person, isLiving, l))
        && !person.Tags.Any(NotTags.Contains)
        && (Tags.Count > 0 ? person.Tags.Any(Tags.Contains)
            : AnyTag ? person.Tags.Count > 0
            : !NoTags || person.Tags.Count == 0);

    /// <summary>Where a label stands against this filter.</summary>
    public PeopleFilterState StateOf(PeopleLabel label) =>
        Labels.Contains(label) ? PeopleFilterState.Has :
        NotLabels.Contains(label) ? PeopleFilterState.HasNot : PeopleFilterState.Off;

    /// <summary>Where a tag stands against this filter.</summary>
    public PeopleFilterState StateOf(Guid tag) =>
        Tags.Contains(tag) ? PeopleFilterState.Has :
        NotTags.Contains(tag) ? PeopleFilterState.HasNot : PeopleFilterState.Off;

    /// <summary>A filter keeping only the people carrying one tag.</summary>
    public static PeopleFilter ForTag(Guid tag) => None.WithTag(tag, PeopleFilterState.Has);

    /// <summary>A sex kept or dropped.</summary>
    public PeopleFilter WithSex(string sex, bool kept) => Sexes.Contains(sex) == kept
        ? this
        : With(sexes: kept ? Sexes.Append(sex) : Sexes.Where(s => s != sex));

    /// <summary>A label kept as Has, kept as HasNot, or dropped back to Off.</summary>
    public PeopleFilter WithLabel(PeopleLabel label, PeopleFilterState state) => StateOf(label) == state
        ? this
        : With(labels: Labels.Where(l => l != label).Concat(state == PeopleFilterState.Has ? [label] : []),
            notLabels: NotLabels.Where(l => l != label).Concat(
                state == PeopleFilterState.HasNot ? [label] : []));

    /// <summary>A tag kept as Has, kept as HasNot, or dropped back to Off.</summary>
    public PeopleFilter WithTag(Guid tag, PeopleFilterState state) => StateOf(tag) == state
        ? this
        : With(tags: Tags.Where(t => t != tag).Concat(state == PeopleFilterState.Has ? [tag] : []),
            notTags: NotTags.Where(t => t != tag).Concat(
                state == PeopleFilterState.HasNot ? [tag] : []),
            noTags: NoTags && state != PeopleFilterState.Has);

    /// <summary>The Any-tag switch set or cleared.</summary>
    public PeopleFilter WithAnyTag(bool any) => AnyTag == any ? this : With(anyTag: any);

    /// <summary>The Only-people-without-tags switch set or cleared.</summary>
    public PeopleFilter WithNoTags(bool noTags) => NoTags == noTags ? this : With(noTags: noTags);

    /// <summary>The filter with every kept tag missing from the given set left out.</summary>
    public PeopleFilter Keeping(IReadOnlySet<Guid> tags) =>
        Tags.All(tags.Contains) && NotTags.All(tags.Contains)
            ? this : With(
                tags: Tags.Where(tags.Contains),
                notTags: NotTags.Where(tags.Contains));

    /// <summary>
    /// A filter with the given fields, every unnamed one kept as it is.
    /// </summary>
    private PeopleFilter With(
        IEnumerable<string>? sexes = null,
        IEnumerable<PeopleLabel>? labels = null,
        IEnumerable<PeopleLabel>? notLabels = null,
        IEnumerable<Guid>? tags = null,
        IEnumerable<Guid>? notTags = null,
        bool? anyTag = null,
        bool? noTags = null) =>
        new(sexes ?? Sexes, labels ?? Labels, notLabels ?? NotLabels,
            tags ?? Tags, notTags ?? NotTags, anyTag ?? AnyTag, noTags ?? NoTags);

    /// <summary>A filter holding what was saved, or <see cref="None"/> when nothing was.</summary>
    public static PeopleFilter From(SavedPeopleFilter? saved) => saved == null
        ? None
        : new PeopleFilter(saved.Sexes, LabelsOf(saved.Labels), LabelsOf(saved.NotLabels), saved.Tags,
            saved.NotTags, saved.AnyTag, saved.NoTags);

    /// <summary>The filter as <see cref="From"/> reads it back; null when it keeps everyone.</summary>
    public SavedPeopleFilter? Save() => IsEmpty && !AnyTag ? null : new SavedPeopleFilter
    {
        Sexes = [.. Sexes], Labels = [.. Labels.Select(l => LabelIds[l])], NotLabels = [.. NotLabels.Select(l => LabelIds[l])],
        Tags = [.. Tags], NotTags = [.. NotTags], AnyTag = AnyTag, NoTags = NoTags,
    };

    /// <summary>
    /// Turns saved label ids back into labels by ordinal match against the known ids. An unknown
    /// id, or one whose case differs, is dropped without error, and a duplicate id yields its label
    /// only once, since each label is visited once. The result follows the order of LabelIds, not
    /// the saved order.
    /// </summary>
    private static IEnumerable<PeopleLabel> LabelsOf(IEnumerable<string> ids) =>
        LabelIds.Where(p => ids.Contains(p.Value, StringComparer.Ordinal)).Select(p => p.Key);
}
