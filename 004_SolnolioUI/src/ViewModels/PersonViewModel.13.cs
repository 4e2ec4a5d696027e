using System;
using Solnolio.Core.Places;

namespace Solnolio.UI.ViewModels;

public partial class PersonViewModel : ViewModelBase, IDisposable, IPagePanels
{
}

public sealed record PersonCounts(
    int Events,
    int Sources = 0,
    int Notes = 0,
    int Tasks = 0,
    int Names = 0,
    int Parents = 0,
    int Siblings = 0,
    int PartnersAndChildren = 0)
{
    /// <summary>
    /// Shared all-zero tallies; every count defaults to zero, so passing only Events as zero fills
    /// the rest.
    /// </summary>
    public static PersonCounts None { get; } = new(0);
}

public sealed record PlaceChoice(PlaceReading Reading, string Text, string? Hint)
{
    /// <summary>
    /// Null alone means no hint; an empty string still counts as a hint.
    /// </summary>
    public bool HasHint => Hint is not null;
}

public sealed record PlaceCompletionRow(PlaceCompletion Suggestion, string Text, string? Hint)
{
    public bool HasHint => Hint is not null;
}
