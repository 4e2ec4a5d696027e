using Solnolio.Core.Localization;
using Solnolio.Core.Settings;

namespace Solnolio.UI.ViewModels;

/// <summary>A quick swap between the ready-made split layouts, shown in the tool-strip gallery: the
/// template to set, its name, whether it is saved with the data set, and its two sides as a legend.</summary>
/// <param name="Template">The template this pick switches the view to.</param>
/// <param name="Name">Its display name - the saved name, or the built-in's.</param>
/// <param name="IsOwn">Whether it is saved with the data set rather than built-in.</param>
public sealed record SplitTemplateChoice(SplitTemplate Template, string Name, bool IsOwn)
{
    /// <summary>The template's two sides as a short string, left then right.</summary>
    public string Sections => Texts.Workspace.TemplateSections(AppSections.Label(AppSections.FromId(Template.Left.Section)), AppSections.Label(AppSections.FromId(Template.Right.Section)));
}

// One tile in the dialog's strip of headline numbers.
public sealed record StatTile(string Label, string Value, string? Detail = null, AppSection? Section = null)
{
    /// <summary>The tile's glyph: the entry it opens, or Statistics for a tile that opens nothing.</summary>
    public AppSection Icon => Section ?? AppSection.Statistics;
}

/// <summary>A labelled figure in the dialog, with an optional tooltip.</summary>
/// <param name="Label">What is being counted.</param>
/// <param name="Value">The figure shown for it.</param>
/// <param name="Tip">Its tooltip, the overlap caveat where one applies.</param>
public sealed record StatFact(string Label, string Value, string? Tip = null);

// A labelled share-of-the-whole row: a togglable bar and a percent column - the full count is a tooltip away.
public sealed record ShareRow(string Label, string Value, double Share, string? Tip = null, string Kind = "")
{
    // The gender-coded colour is spent on the gender rows themselves, and an unknown sex gets a kind of its own.
    public bool IsMale => Kind == "male";
    /// <summary>
    /// Kind is matched exactly and case-sensitively, so a row sets at most one of the three flags.
    /// The default empty Kind, or any other string, sets none, and that row takes no sex-coded
    /// colour.
    /// </summary>
    public bool IsFemale => Kind == "female";
    /// <summary>
    /// Unknown sex is matched as a kind of its own rather than as neither male nor female.
    /// </summary>
    public bool IsSexUnknown => Kind == "sex-unknown";

    /// <summary>
    /// With no tip the tooltip is just the label; with one, the label and tip are joined through
    /// the localized format, so the overlap caveat always reads alongside what it qualifies.
    /// </summary>
    public string ToolTip => Tip is null ? Label : Texts.Statistics.LabelTip(Label, Tip);
}

// A proportion of the shown people with its count and percent, for the bars that read as a meter.
public sealed record MeterRow(string Label, string Percent, double Share, string Detail);

// One recent change in the history: what changed, when, the exact time as a tip, and its kind.
public sealed record RecentChangeRow(string Description, string When, string WhenTip, string Kind)
{
    /// <summary>
    /// An empty Kind means the change has no kind to show. Length is read directly, so Kind must
    /// not be null.
    /// </summary>
    public bool HasKind => Kind.Length > 0;
}
