/*
 * Plain enums for view-model choices such as app sections, list filters, sort keys, layouts and
 * tree display. None sets explicit values, so each member's number is its position from zero;
 * TreeViewMode.Fan, for example, is 2.
 */
namespace Solnolio.UI.ViewModels;

/// <summary>
/// Members number from 0 to 23 here, so inserting one shifts every later number, which matters
/// wherever these values are saved or compared as integers.
/// </summary>
public enum AppSection
{
    Person,
    Family,
    Research,
    Tree,
    Places,
    Sources,
    Media,
    Statistics,
    Duplicates,
    Islands,
    RelationshipCalculator,
    BrickWalls,
    LivingStatus,
    Problems,
    UnusedRecords,
    CheckDatabase,
    PedigreeCollapse,
    CensusGrid,
    DateCalculator,
    SurnameVariants,
    CleanUpStorage,
    HistoricalEvents,
    Tags,
    OnlineSearches,
}

public enum BornAs
{
    Date,
    Age,
}

public enum HomeRelationKind
{
    None,
    Home,
    Related,
    PartnerOf,
    RelativeOfPartner,
    InLaw,
}

/// <summary>
/// None is an ordinary member with value 1; an unset ListFilterKind defaults to All, not None.
/// </summary>
public enum ListFilterKind
{
    All,
    None,
    One,
}

public enum LivingChoice
{
    Automatic,
    Living,
    Deceased,
}

public enum MapItems
{
    Events,
    Places,
}

public enum PagePanel
{
    Left,
    Right,
}

public enum ParticipantKind
{
    Self,
    Partner,
    Other,
}

public enum PersonEventView
{
    Table,
    Timeline,
}

public enum PersonMergeEnd
{
    Merged,
    Skipped,
    Cancelled,
    MergeFirst,
}

public enum PersonTab
{
    Overview,
    Events,
    Sources,
    Notes,
    Research,
    Media,
}

public enum PlaceListFilter
{
    All,
    ToLink,
    SameName,
    Unused,
}

public enum QuickActionKind
{
    Father,
    Mother,
    Partner,
    Child,
    Sibling,
    Link,
}

public enum ResearchLayout
{
    List,
    Board,
}

public enum ResearchSort
{
    Title,
    About,
    Priority,
    Status,
    Updated,
}

public enum SourceSort
{
    Title,
    Type,
    Years,
    Repository,
    Citations,
}

public enum SourceView
{
    Sources,
    Repositories,
    Collections,
    Citations,
}

public enum TaskLinkAdding
{
    None,
    Person,
    Source,
}

/// <summary>
/// An unset TreeDirection is Both.
/// </summary>
public enum TreeDirection
{
    Both,
    Ancestors,
    Descendants,
}

public enum TreeViewMode
{
    Chart,
    Outline,
    Fan,
}

public enum WelcomeChoice
{
    Create,
    ImportGedcom,
    OpenExisting,
    OpenTreePackage,
    Skip,
}
