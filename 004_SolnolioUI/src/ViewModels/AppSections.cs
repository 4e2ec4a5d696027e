/*
 * Maps each workspace section to a lowercase persisted id and back, sorts sections into ordinary
 * views and tools by their enum value, and looks up each section's localized label and tool
 * description. Id and FromId form a round trip: an id written by Id parses back to the same
 * section because FromId ignores case.
 */
using Solnolio.Core.Localization;

namespace Solnolio.UI.ViewModels;

/// <summary>The sections of the single-person workspace, by persisted id.</summary>
public static class AppSections
{
    /// <summary>
    /// Lowercases the enum name, so RelationshipCalculator is stored as "relationshipcalculator";
    /// renaming an enum member changes its stored id and old ids then fall back to Person.
    /// </summary>
    public static string Id(this AppSection section)
        => section.ToString().ToLowerInvariant();

    /// <summary>
    /// Enum.TryParse also accepts numeric strings, so "99" parses to an undefined value; the
    /// IsDefined check rejects it. Null, empty, unknown and undefined ids all fall back to Person.
    /// </summary>
    public static AppSection FromId(string id)
        => Enum.TryParse(id, ignoreCase: true, out AppSection section)
            && Enum.IsDefined(section) ? section : AppSection.Person;

    /// <summary>
    /// Compares underlying enum values, so every section declared with a value above Statistics
    /// counts as a tool; this depends on the enum's member order.
    /// </summary>
    public static bool IsTool(this AppSection section) => section > AppSection.Statistics;

    /// <summary>
    /// Sections without a case here show their raw enum name instead of a localized label.
    /// </summary>
    public static string Label(this AppSection section) => section switch
    {
        AppSection.Person => Texts.ShellSections.Person,
        AppSection.Family => Texts.ShellSections.Family,
        AppSection.Research => Texts.ShellSections.Research,
        AppSection.Tree => Texts.ShellSections.Tree,
        AppSection.Places => Texts.ShellSections.Places,
        AppSection.Sources => Texts.ShellSections.Sources,
        AppSection.Media => Texts.ShellSections.Media,
        AppSection.Statistics => Texts.ShellSections.Statistics,
        AppSection.Duplicates => Texts.ShellSections.Duplicates,
        AppSection.Islands => Texts.ShellSections.Islands,
        AppSection.RelationshipCalculator => Texts.ShellSections.RelationshipCalculator,
        AppSection.BrickWalls => Texts.ShellSections.BrickWalls,
        AppSection.LivingStatus => Texts.ShellSections.LivingStatus,
        AppSection.Problems => Texts.ShellSections.Problems,
        AppSection.UnusedRecords => Texts.ShellSections.UnusedRecords,
        AppSection.CheckDatabase => Texts.ShellSections.CheckDatabase,
        AppSection.PedigreeCollapse => Texts.ShellSections.PedigreeCollapse,
        AppSection.CensusGrid => Texts.ShellSections.CensusGrid,
        AppSection.DateCalculator => Texts.ShellSections.DateCalculator,
        AppSection.SurnameVariants => Texts.ShellSections.SurnameVariants,
        AppSection.CleanUpStorage => Texts.ShellSections.CleanUpStorage,
        AppSection.HistoricalEvents => Texts.ShellSections.HistoricalEvents,
        AppSection.Tags => Texts.ShellSections.Tags,
        AppSection.OnlineSearches => Texts.ShellSections.OnlineSearches,
        _ => section.ToString(),
    };

    /// <summary>What a tool does, for the chooser.</summary>
    public static string About(this AppSection section) => section switch
    {
        AppSection.Duplicates => Texts.ShellSections.DuplicatesAbout,
        AppSection.Islands => Texts.ShellSections.IslandsAbout,
        AppSection.RelationshipCalculator => Texts.ShellSections.RelationshipCalculatorAbout,
        AppSection.BrickWalls => Texts.ShellSections.BrickWallsAbout,
        AppSection.LivingStatus => Texts.ShellSections.LivingStatusAbout,
        AppSection.Problems => Texts.ShellSections.ProblemsAbout,
        AppSection.UnusedRecords => Texts.ShellSections.UnusedRecordsAbout,
        AppSection.CheckDatabase => Texts.ShellSections.CheckDatabaseAbout,
        AppSection.PedigreeCollapse => Texts.ShellSections.PedigreeCollapseAbout,
        AppSection.CensusGrid => Texts.ShellSections.CensusGridAbout,
        AppSection.DateCalculator => Texts.ShellSections.DateCalculatorAbout,
        AppSection.SurnameVariants => Texts.ShellSections.SurnameVariantsAbout,
        AppSection.CleanUpStorage => Texts.ShellSections.CleanUpStorageAbout,
        AppSection.HistoricalEvents => Texts.ShellSections.HistoricalEventsAbout,
        AppSection.Tags => Texts.ShellSections.TagsAbout,
        AppSection.OnlineSearches => Texts.ShellSections.OnlineSearchesAbout,
        _ => "",
    };
}
