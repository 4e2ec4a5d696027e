using Solnolio.Core;

namespace Solnolio.Graph.Layout;

/// <summary>Card and spacing dimensions for one <see cref="TreeSpacing"/> preset.</summary>
public sealed record TreeMetrics(
    double CardWidth,
    double CardHeight,
    double PartnerGap,
    double SiblingGap,
    double FamilyGap,
    double RowGap)
{
    /// <summary>
    /// Compact and Symmetrical share card size and differ only in gaps, so switching spacing never
    /// changes what fits on a card.
    /// </summary>
    public static TreeMetrics Compact { get; } = new(
        CardWidth: 124, CardHeight: 136,
        PartnerGap: 14, SiblingGap: 18, FamilyGap: 40, RowGap: 64);

    public static TreeMetrics Symmetrical { get; } = new(
        CardWidth: 124, CardHeight: 136,
        PartnerGap: 32, SiblingGap: 40, FamilyGap: 80, RowGap: 88);

    /// <summary>
    /// Applies to a preset's metrics, including turned ones; gaps are never changed, only card
    /// size, and None returns the same metrics.
    /// </summary>
    public TreeMetrics WithPictures(TreePictureSize size)
    {
        // Pictures fill the top of the card, so a taller card is needed for
        // the text portrait. Small pictures sit on top of wide rectangular
        // cards, so the rectangular card must grow to make room for them
        // above the caption.
        var textPortraits = CardHeight > CardWidth;
        // Worked values: Compact or Symmetrical with Large becomes 124 x 208 (124 + 84); sideways
        // Compact with Large becomes 236 x 96; sideways with Small grows from 60 to 76 high.
        return size switch
        {
            TreePictureSize.Large when textPortraits => this with { CardHeight = CardWidth + 84 },
            TreePictureSize.Large => this with { CardWidth = CardWidth + 36, CardHeight = CardHeight + 36 },
            TreePictureSize.Small when textPortraits => this with { CardHeight = Math.Max(CardHeight, 156) },
            TreePictureSize.Small => this with { CardHeight = Math.Max(CardHeight, 76) },
            _ => this
        };
    }

    /// <summary>
    /// Distance from one generation row's top edge to the next, e.g. 136 + 64 = 200 for Compact.
    /// </summary>
    public double RowPitch => CardHeight + RowGap;

    /// <summary>Swaps width and height for horizontal orientation cards.</summary>
    public TreeMetrics Turned() => this with { CardWidth = CardHeight, CardHeight = CardWidth };

    /// <summary>
    /// Wide, short cards for time running left to right; these are full presets, not Turned()
    /// copies of the upright ones.
    /// </summary>
    private static readonly TreeMetrics SidewaysCompact = new(
        CardWidth: 200, CardHeight: 60,
        PartnerGap: 14, SiblingGap: 14, FamilyGap: 28, RowGap: 56);

    private static readonly TreeMetrics SidewaysSymmetrical = new(
        CardWidth: 200, CardHeight: 60,
        PartnerGap: 24, SiblingGap: 28, FamilyGap: 56, RowGap: 80);

    /// <summary>
    /// Horizontal uses its own gap values, not the vertical presets turned, so sideways rows keep
    /// tighter gaps; any spacing other than Symmetrical falls back to Compact.
    /// </summary>
    public static TreeMetrics For(TreeSpacing spacing, TreeOrientation orientation = TreeOrientation.Vertical) => orientation == TreeOrientation.Horizontal
        ? spacing == TreeSpacing.Symmetrical ? SidewaysSymmetrical : SidewaysCompact
        : spacing == TreeSpacing.Symmetrical ? Symmetrical : Compact;
}

/// <summary>What a tree extends to and which relationships it shows.</summary>
public sealed record TreeLayoutOptions
{
    /// <summary>
    /// Generation counts above and below the root person; default depth before any Expanded branch.
    /// </summary>
    public int Ancestors { get; init; } = 2;
    public int Descendants { get; init; } = 2;

    public bool ShowPartners { get; init; } = true;
    /// <summary>
    /// Only matters when ShowPartners is on; PartnerChoices then picks which partner is drawn.
    /// </summary>
    public bool OnePartner { get; init; }

    /// <summary>
    /// With OnePartner, whether a hidden partner's children are still drawn
    /// from that partnership. Defaults to on.
    /// </summary>
    public bool ShowChildrenOfHiddenPartners { get; init; } = true;

    /// <summary>Which partner to draw for individuals with more than one.</summary>
    public IReadOnlyDictionary<Guid, Guid?> PartnerChoices { get; init; } = new Dictionary<Guid, Guid?>();

    public bool ShowSiblings { get; init; } = true;
    public bool ShowPartnersOtherChildren { get; init; }
    public bool ShowParentsOtherPartners { get; init; }
    public bool ShowMissingParents { get; init; }

    public TreeSpacing Spacing { get; init; } = TreeSpacing.Compact;
    public TreePictureSize PictureSize { get; init; } = TreePictureSize.None;

    /// <summary>
    /// Whether cards run vertically (time top to bottom) or are turned on
    /// their side (time left to right).
    /// </summary>
    public TreeOrientation Orientation { get; init; } = TreeOrientation.Vertical;

    /// <summary>
    /// Sweep in degrees, default 240.
    /// </summary>
    public int FanAngle { get; init; } = 240;

    /// <summary>Which birth parents to draw for people whose records name more than two.</summary>
    public IReadOnlyDictionary<Guid, Pedigree> ParentLines { get; init; } = new Dictionary<Guid, Pedigree>();

    /// <summary>Branches currently collapsed to a 'show N more' marker.</summary>
    public IReadOnlySet<TreeBranchKey> Collapsed { get; init; } = new HashSet<TreeBranchKey>();

    /// <summary>Branches expanded back past the default depth.</summary>
    public IReadOnlySet<TreeBranchKey> Expanded { get; init; } = new HashSet<TreeBranchKey>();

    /// <summary>Hard ceiling on cards drawn.</summary>
    public int MaxCards { get; init; } = 4000;
}

/// <summary>
/// A display date as the renderer should show it: the phrase exactly as
/// recorded ("ABT 1815", "25 Dec 1700", "Christmas, 1700") or, when the
/// phrase is blank, the canonical Value marked as a substitute.
/// </summary>
public sealed record TreeDate(string? Value, string? Phrase, bool IsSubstitute = false);
