using Solnolio.Core;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>The Sources section: every source ever entered, where each one is from and what it has been used for. A source is
/// a citation's start (<see cref="SourceRow"/>), and the bottom tabs work backwards from it (<see cref="CitationRow"/>).</summary>
public sealed partial class SourcesViewModel : ViewModelBase, IDisposable, IPagePanels, IListPlaces
{
    /// <summary>
    /// Data changes are gathered for this long before the lists are rebuilt, so a burst of edits
    /// costs one rebuild rather than one per change.
    /// </summary>
    private static readonly TimeSpan DataChangeDelay = TimeSpan.FromMilliseconds(150);

    // The fixed choices of the repository and collection filters: everything, or nothing assigned.
    private static readonly ListFilter AllRepositories = new(ListFilterKind.All, null, Texts.Sources.AllRepositories);
    /// <summary>
    /// Null here stands for no repository at all; the kind, not the value, tells this apart from
    /// the All choice.
    /// </summary>
    private static readonly ListFilter NoRepository = new(ListFilterKind.None, null, Texts.Sources.NoRepository);
    private static readonly ListFilter AllCollections = new(ListFilterKind.All, null, Texts.Sources.AllCollections);
    /// <summary>
    /// Compared with AllCollections, only the kind differs, so matching by kind keeps the two
    /// apart.
    /// </summary>
    private static readonly ListFilter NoCollection = new(ListFilterKind.None, null, Texts.Sources.InNoCollection);

    /// <summary>The text trimmed, or empty when there is nothing but white space in it.</summary>
    internal static string Cleaned(string? text) => string.IsNullOrWhiteSpace(text) ? "" : text.Trim();
}
