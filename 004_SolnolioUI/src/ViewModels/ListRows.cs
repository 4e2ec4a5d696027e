using System;
using System.Globalization;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>One source row in the sidebar's Sources tab, pre-formatted for display — the line
/// under the title, the year range, and the citation caption are strings here, not formatting
/// rules in XAML.</summary>
public sealed class SourceRow
{
    public SourceRow(SourceListEntry entry)
    {
        Entry = entry;
        // Blank parts are dropped so no stray separators appear; with all three blank the line is
        // empty and HasSubline is false.
        Subline = string.Join(
            " · ",
            new[] { entry.Abbreviation, entry.Author, entry.CallNumber }.Where(s => !string.IsNullOrWhiteSpace(s)));
        // Both years give "1850–1870", or "1850" when equal; one year gives an open range such as
        // "1850–" or "–1870"; neither gives an empty string.
        Years = entry.FromYear is { } from && entry.ToYear is { } to
            ? from == to ? from.ToString(CultureInfo.CurrentCulture) : $"{from}–{to}"
            : entry.FromYear is { } onlyFrom ? $"{onlyFrom}–"
            : entry.ToYear is { } onlyTo ? $"–{onlyTo}"
            : "";
        // Zero shows as blank rather than "0"; the tooltip still explains the empty cell.
        Citations = entry.Citations is not 0 ? entry.Citations.ToString(CultureInfo.CurrentCulture) : "";
        // One citation gets its own singular text; any other nonzero count goes to the plural
        // form.
        CitationsTip = entry.Citations switch
        {
            0 => Texts.Sources.NotCitedYet,
            1 => Texts.Sources.OneCitationSupporting(entry.Facts),
            var n => Texts.Sources.CitationsSupporting(n, entry.Facts),
        };
    }

    public SourceListEntry Entry { get; }
    public Guid Id => Entry.Id;
    public string Title => Entry.Title;
    /// <summary>Abbreviation · author · call number, joined, skipping the empty ones.</summary>
    public string Subline { get; }
    public bool HasSubline => Subline.Length > 0;
    public string Type => Entry.Type ?? "";
    public string Years { get; }
    public string Repository => Entry.RepositoryName ?? "";
    public string Citations { get; }
    /// <summary>What the citation number above counts.</summary>
    public string CitationsTip { get; }
    public override string ToString() => Title;
}

/// <summary>One citation row — which source, which page in it, the date, and how many facts
/// rest on it.</summary>
/// <remarks><paramref name="date"/> and <paramref name="supports"/> arrive already formatted by
/// the caller.</remarks>
public sealed class CitationRow
{
    public CitationRow(CitationListEntry entry, string? date, string? supports)
    {
        Entry = entry;
        // Supports keeps its null, but Date falls back to empty.
        Date = date ?? "";
        Supports = supports;
    }

    /// <summary>The citation with its joins inside.</summary>
    public CitationListEntry Entry { get; }
    public Guid Id => Entry.Id;
    /// <summary>Which source it cites.</summary>
    public string SourceTitle => Entry.SourceTitle;
    /// <summary>The passage cited, or a placeholder text when none is given.</summary>
    public string Page => string.IsNullOrWhiteSpace(Entry.Page) ? Texts.Sources.NoPageGiven : Entry.Page.Trim();
    public string Date { get; }
    public string? Supports { get; }
    /// <summary>
    /// No facts shows blank, matching the other count columns.
    /// </summary>
    public string Facts => Entry.Facts.Count switch
    {
        0 => "",
        var n => n.ToString(CultureInfo.CurrentCulture),
    };
    public override string ToString() => Texts.Sources.CitationName(SourceTitle, Page);
}

/// <summary>One repository row in the sidebar's Repositories tab, pre-formatted for display.</summary>
public sealed class RepositoryRow
{
    public RepositoryRow(RepositoryRecord record)
    {
        Record = record;
        // Only the address's first line is used, so "Hall\nMain St" gives "Hall"; with no address,
        // the first link's URL is used, else empty.
        Subline = record.Address?.Split('\n').FirstOrDefault() ?? record.Links.FirstOrDefault()?.Url ?? "";
    }

    public RepositoryRecord Record { get; }
    public Guid Id => Record.Id;
    public string Name => Record.Name;
    public string Type => Record.Type ?? "";
    /// <summary>Address's first line, or the first link.</summary>
    public string Subline { get; }
    public bool HasSubline => Subline.Length > 0;
    public string Sources => Record.Sources is not 0 ? Record.Sources.ToString(CultureInfo.CurrentCulture) : "";
    public override string ToString() => Name;
}

/// <summary>One collection row in the sidebar's Collections tab, pre-formatted for display.</summary>
public sealed class CollectionRow
{
    public CollectionRow(CollectionRecord record)
    {
        Record = record;
    }

    public CollectionRecord Record { get; }
    public Guid Id => Record.Id;
    public string Name => Record.Name;
    public string Description => Record.Description ?? "";
    public bool HasDescription => Description.Length > 0;
    /// <summary>
    /// Counts the collection's sources, showing blank for none.
    /// </summary>
    public string Sources => Record.Sources.Count is not 0 ? Record.Sources.Count.ToString(CultureInfo.CurrentCulture) : "";
    public override string ToString() => Name;
}

/// <summary>One row in the Sources tab's type filter.</summary>
public sealed partial class SourceTypeFilter : ViewModelBase
{
    /// <summary>
    /// Key identifies the type for filtering; Name is only the displayed label.
    /// </summary>
    public SourceTypeFilter(string key, string name, int count)
    {
        Key = key;
        Name = name;
        Count = count;
    }

    public string Key { get; }
    public string Name { get; }
    public int Count { get; }
    /// <summary>
    /// The only observable member, so a checkbox can toggle it while Key, Name and Count stay
    /// fixed.
    /// </summary>
    [ObservableProperty] private bool isChecked;
}

/// <summary>
/// One candidate in the list filter's pickers, with the display name to show in the chips and
/// the pickers.
/// </summary>
public sealed record ListFilter(ListFilterKind Kind, Guid? Id, string Name)
{
    /// <summary>
    /// Pickers and chips show this text.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>One source in the list filter's picker, with <see cref="Count"/> of its citations.</summary>
public sealed record SourceFilterChoice(Guid Id, string Title, int Count)
{
    public override string ToString() => Title;
}

/// <summary>One labelled value in the detail pane.</summary>
public sealed record DetailField(string Label, string Value);

/// <summary>One external link in the detail pane, with the accessible name its button carries — an
/// icon-button has no text of its own.</summary>
public sealed record DetailLink(string Url, string Text, string Kind)
{
    /// <summary>
    /// Gives the icon-only button a spoken name built from the link text.
    /// </summary>
    public string OpenName => Texts.Sources.OpenNamed(Text);
}

/// <summary>One of the displayed source's recorded citations: the passage cited, its date, and
/// which facts rest on it.</summary>
public sealed record DetailCitation(Guid Id, string Page, string Date, string Facts)
{
    /// <summary>
    /// Names the edit button after the cited passage, so several edit buttons can be told apart.
    /// </summary>
    public string EditName => Texts.Sources.EditCitationNamed(Page);
}
