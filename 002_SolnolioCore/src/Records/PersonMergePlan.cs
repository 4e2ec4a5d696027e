/*
 * Holds the defaults and conflict flags worked out for folding one person (Other) into another
 * (Keep), and turns them into a starting set of user choices. Code in this assembly constructs it
 * from two sides, fills the internally settable properties, and DefaultChoices then reads those
 * properties.
 */
namespace Solnolio.Core.Records;

public sealed class PersonMergePlan
{
    public string? DefaultSex { get; internal set; } = "U";
    public string DefaultPrivacy { get; internal set; } = "default";
    public IReadOnlyList<(PersonNameRecord Keep, PersonNameRecord Other)> SameNames { get; internal set; } = Array.Empty<(PersonNameRecord, PersonNameRecord)>();
    public IReadOnlyList<PersonNameRecord> Names { get; internal set; } = [];
    public IReadOnlyList<MergeEventRow> Events { get; internal set; } = [];
    public IReadOnlyList<(MergeCouple Keep, MergeCouple Other)> SameCouples { get; internal set; } = Array.Empty<(MergeCouple, MergeCouple)>();
    public IReadOnlyList<MergeLinkConflict> LinkConflicts { get; internal set; } = [];
    public IReadOnlyList<MergeBirthParentConflict> BirthParentConflicts { get; internal set; } = [];
    public IReadOnlyList<MergeRelativePair> Relatives { get; internal set; } = [];

    /// <summary>
    /// Only code in this assembly can create a plan, so the defaults are always set by the planner
    /// rather than by callers.
    /// </summary>
    internal PersonMergePlan(MergeSide keep, MergeSide other)
    {
        Keep = keep;
        Other = other;
    }

    public MergeSide Keep { get; }
    public MergeSide Other { get; }
    public Guid KeepId => Keep.Id;
    public Guid OtherId => Other.Id;

    public MergeRefusal? Refusal { get; internal set; }
    public bool SexConflicts { get; internal set; }
    public bool? DefaultLiving { get; internal set; }
    public bool LivingConflicts { get; internal set; }
    public bool PrivacyConflicts { get; internal set; }
    public Guid? DefaultPreferredName { get; internal set; }
    public bool PictureConflicts { get; internal set; }

    /// <summary>
    /// Each same-name pair becomes a combine entry, only paired events get a choice with their
    /// default action, conflicts defaulting to the other side add that relative's key, and every
    /// birth-parent conflict disproves the other link; the portrait prefers Keep's media, so Keep
    /// null and Other M gives M.
    /// </summary>
    public PersonMergeChoices DefaultChoices() =>
        new(KeepId, OtherId, DefaultSex, DefaultLiving, DefaultPrivacy, DefaultPreferredName)
        {
            CombineNames = SameNames.Select(n => (n.Keep.Id, n.Other.Id)).ToList(),
            Events = Events.Where(e => e.IsPair)
                .Select(e => new MergeEventChoice(e.Keep.Id, e.Other.Id, e.Default)).ToList(),
            UseOtherLinkFor = LinkConflicts.Where(c => c.DefaultUseOther).Select(c => c.RelativeId).ToHashSet(),
            DisproveLinks = [.. BirthParentConflicts.Select(c => c.Other.LinkId)],
            PictureMediaId = Keep.PictureMediaId ?? Other.PictureMediaId
        };
}
