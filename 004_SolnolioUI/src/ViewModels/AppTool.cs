/*
 * Lists the tools shown in the Tools chooser, each wrapping a section whose title and description
 * come from AppSections.
 */
namespace Solnolio.UI.ViewModels;

/// <summary>One tool in the Tools chooser.</summary>
public sealed record AppTool(AppSection Section)
{
    /// <summary>
    /// Both properties call the lookup again on every read rather than storing the text.
    /// </summary>
    public string Title => Section.Label();
    public string Description => Section.About();
}

/// <summary>Everything the Tools section offers, in reading order.</summary>
public static class AppTools
{
    /// <summary>
    /// The order of this list is the display order and differs from the enum order; its 16 sections
    /// are the same ones About describes.
    /// </summary>
    public static IReadOnlyList<AppTool> All { get; } =
    [
        new(AppSection.RelationshipCalculator),
        new(AppSection.BrickWalls),
        new(AppSection.CensusGrid),
        new(AppSection.PedigreeCollapse),
        new(AppSection.DateCalculator),
        new(AppSection.HistoricalEvents),
        new(AppSection.OnlineSearches),
        new(AppSection.Tags),
        new(AppSection.Duplicates),
        new(AppSection.Islands),
        new(AppSection.Problems),
        new(AppSection.LivingStatus),
        new(AppSection.SurnameVariants),
        new(AppSection.UnusedRecords),
        new(AppSection.CheckDatabase),
        new(AppSection.CleanUpStorage),
    ];
}
