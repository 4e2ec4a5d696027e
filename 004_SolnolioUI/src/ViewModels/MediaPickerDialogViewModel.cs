using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// Picks media items (one, or any number) from the whole collection, as a
/// dialog laid out like the library view and filterable by any word in an
/// item's details (<see cref="SearchText"/>). Tiles fill in as their
/// thumbnails load, the same as the library's.
/// </summary>
public sealed partial class MediaPickerDialogViewModel : DialogViewModel
{
    private List<MediaTile> _tiles = [];
    private readonly HashSet<Guid> _chosen = [];
    private readonly IReadOnlySet<Guid> _exclude;
    private readonly IReadOnlyList<Guid> _first;
    private readonly string? _firstHeading;

    /// <summary>The ids of the tiles of <see cref="_first"/> that are in the collection.</summary>
    private HashSet<Guid> _firstShown = [];

    /// <param name="first">
    /// Items to show first, in rows of their own.
    /// </param>
    /// <param name="firstHeading">
    /// The heading of <paramref name="first"/>; another heading starts on the
    /// row where the rest of the items do.
    /// </param>
    public MediaPickerDialogViewModel(IDatabaseService database, MediaThumbnails? thumbnails,
        Action<Action> onUiThread, IReadOnlySet<Guid> exclude, DateFormatter? dates = null,
        IReadOnlyList<Guid>? first = null, string? firstHeading = null)
    {
        _exclude = exclude;
        _first = first ?? [];
        _firstHeading = firstHeading;
        LoadAsync(database, thumbnails, onUiThread, dates ?? new());
    }

    public override bool IsResizable => true;

    [ObservableProperty]
    public partial bool IsLoading { get; private set; } = true;

    [ObservableProperty]
    private string _searchText = "";

    /// <summary>The rows of the current collection and filter.</summary>
    [ObservableProperty]
    public partial IReadOnlyList<MediaRow> Rows { get; private set; } = [];

    [ObservableProperty]
    public partial string? EmptyText { get; private set; }

    private async Task LoadAsync(IDatabaseService database, MediaThumbnails? thumbnails,
        Action<Action> onUiThread, DateFormatter dates)
    {
        try
        {
            var catalog = await database.ReadMediaAsync().ConfigureAwait(false);
            Func<MediaListEntry, MediaTile> tile = entry
                => new(entry, thumbnails, onUiThread, dates);
            // ToDictionary throws on a repeated id in the catalog; the catch below then shows the
            // message in place of the tiles.
            var byId = (from entry in catalog.Items
                        where !_exclude.Contains(entry.Id)
                        select tile(entry)).ToDictionary(t => t.Id);
            // Ids repeated in first appear once, and ids not in the collection or excluded drop
            // out here, so the first rows hold only tiles that exist.
            var first = _first.Distinct().Select(id => byId.GetValueOrDefault(id)).OfType<MediaTile>().ToList();
            _firstShown = [.. first.Select(t => t.Id)];

            onUiThread(() =>
            {
                // The first tiles lead, then the rest in catalog order with the first ones left
                // out, so each tile appears once; Layout keeps this order when it filters.
                _tiles = [.. first, .. byId.Values.Where(t => !_firstShown.Contains(t.Id))];
                IsLoading = false;
                Layout();
            });
        }
        catch (Exception ex)
        {
            // A failed load leaves the tiles empty and shows the error as the empty text, with the
            // spinner stopped.
            onUiThread(() =>
            {
                IsLoading = false;
                EmptyText = ex.Message;
            });
        }
    }

    private void Layout()
    {
        // Every typed word must appear in some field, in any order; "old mill" matches a title
        // "Mill" with a place "Old Town". Case and accents are ignored, and an empty search keeps
        // all tiles.
        string[] words = SearchText.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var matching = (from t in _tiles
                        where words.All(w => new[] { t.Entry.Title, t.Entry.Description, t.Entry.Place,
                                t.Entry.File?.FileName }
                            .Any(f => f is not null
                                && CultureInfo.CurrentCulture.CompareInfo.IndexOf(f, w,
                                    CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0))
                        select t).ToList();
        // Since the first tiles lead _tiles, the matching first tiles are a prefix of matching,
        // which lets the range below take the rest.
        var shown = matching.Where(t => _firstShown.Contains(t.Id)).ToList();
        var rows = new List<MediaRow>();
        AddRows(rows, shown, _firstHeading);
        // The rest gets its own heading only when first rows are shown above it; otherwise they
        // stand without one.
        AddRows(rows, matching[shown.Count..], shown.Count == 0 ? null : Texts.MediaDialogs.OtherMedia);
        Rows = rows;
        // With no tiles at all, everything was excluded or the collection is empty, which needs
        // other words than a search with no hits.
        EmptyText = matching.Count == 0
            ? _tiles.Count == 0 ? Texts.MediaDialogs.NothingMoreToLink : Texts.MediaDialogs.NothingMatches
            : null;
    }

    /// <summary>
    /// Adds <paramref name="tiles"/> to <paramref name="rows"/> four to a row,
    /// the first new row getting the heading.
    /// </summary>
    private static void AddRows(List<MediaRow> rows, List<MediaTile> tiles, string? heading)
    {
        for (int i = 0; i < tiles.Count; i += 4)
        {
            // Row indexes continue across both calls, since they count the rows already added. Ten
            // tiles give rows of 4, 4 and 2.
            rows.Add(new(rows.Count, tiles.GetRange(i, Math.Min(4, tiles.Count - i)),
                i == 0 ? heading : null));
        }
    }

    partial void OnSearchTextChanged(string value) => Layout();

    /// <summary>The tile was clicked: chooses it, or unchooses it when it was chosen.</summary>
    [RelayCommand]
    private void Toggle(MediaTile? tile)
    {
        if (tile is null) return;
        // Clicking the chosen tile again in single choice skips this and unchooses it below.
        if (IsSingleChoice && !_chosen.Contains(tile.Id))
        {
            // A single choice drops the one chosen before.
            foreach (var chosen in _tiles.Where(t => t.IsSelected))
            {
                chosen.IsSelected = false;
            }
            _chosen.Clear();
        }
        // Add fails only when the id was chosen, and then Remove takes it out, so the tile ends
        // unchosen; either way it flips.
        tile.IsSelected = _chosen.Add(tile.Id) || !_chosen.Remove(tile.Id);
        OnPropertyChanged(nameof(ChosenText));
        OnPropertyChanged(nameof(Chosen));
        ConfirmCommand.NotifyCanExecuteChanged();
    }

    /// <summary>The ids of the chosen items, in the order of the tiles.</summary>
    public IReadOnlyList<Guid> Chosen =>
        [.. ChosenEntries.Select(e => e.Id)];

    /// <summary>The chosen items themselves.</summary>
    public IReadOnlyList<MediaListEntry> ChosenEntries =>
        [.. _tiles.Where(t => _chosen.Contains(t.Id)).Select(t => t.Entry)];

    /// <summary>One item may be chosen, so clicking another changes the choice.</summary>
    public bool IsSingleChoice { get; init; }

    public string ChosenText => _chosen.Count switch
    {
        0 => IsSingleChoice ? Texts.MediaDialogs.ClickItemToChoose
            : Texts.MediaDialogs.ClickItemsToLink,
        int n => Texts.MediaDialogs.ItemsChosen(n),
    };

    /// <summary>
    /// Confirm stays disabled until at least one item is chosen.
    /// </summary>
    protected override bool CanConfirm() => _chosen.Count > 0;
}
