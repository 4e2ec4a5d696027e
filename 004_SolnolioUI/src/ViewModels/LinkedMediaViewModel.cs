using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using Avalonia;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// A media list for one record: thumbnails grouped by item (so an item linked
/// twice shows once), with one per-link description (using the names read from
/// the record's own list), plus — on a Name — the pictures attached to the
/// Name-Event citations, shown with a "from a citation" caption.
/// </summary>
public sealed partial class LinkedMediaViewModel : ViewModelBase
{
    private readonly IDatabaseService _database;
    private readonly MediaThumbnails _thumbnails;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>>? _showDialog;
    private readonly DatePreferences _dates;
    private readonly Func<IFileDialogs>? _fileDialogs;
    private readonly Action<Guid>? _open;
    private Dictionary<string, string> _eventTypes = new();
    private MediaLinkTarget? _target;
    private IReadOnlyList<MediaLinkTarget> _also = Array.Empty<MediaLinkTarget>();
    private bool _isShown;
    private bool _markCitations;
    private int _version;

    public IReadOnlyList<MediaListEntry> AllEntries { get; private set; } = Array.Empty<MediaListEntry>();

    public string RecordName { get; private set; } = "";

    public LinkedMediaViewModel(
        IDatabaseService database,
        MediaThumbnails thumbnails,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>>? showDialog = null,
        DatePreferences? dates = null,
        Func<IFileDialogs>? fileDialogs = null,
        Action<Guid>? open = null)
    {
        _database = database;
        _thumbnails = thumbnails;
        _onUiThread = onUiThread;
        _showDialog = showDialog;
        _dates = dates ?? new DatePreferences(new Core.Settings.DateSettings());
        _fileDialogs = fileDialogs;
        _open = open;
    }

    /// <summary>
    /// Show the media linked to a record. <paramref name="also"/> adds other
    /// linked sets in the same list.
    /// </summary>
    public void Show(MediaLinkTarget? target, string name,
        IReadOnlyList<MediaLinkTarget>? also = null, bool canEdit = true,
        bool markCitations = false)
    {
        _target = target;
        _also = also ?? Array.Empty<MediaLinkTarget>();
        _isShown = true;
        _markCitations = markCitations;
        RecordName = name;
        // Editing needs a record to link to and a way to show dialogs, whatever the caller asks
        // for.
        CanEdit = canEdit && target != null && _showDialog != null;
        // The load is started without awaiting; its result is applied on the UI thread only if the
        // version still matches.
        _ = LoadAsync(++_version);
    }

    public void Clear()
    {
        _target = null;
        _isShown = false;
        // Bumping the version makes any load still running discard its result.
        _version++;
        Items = Array.Empty<LinkedMediaTile>();
        AllEntries = Array.Empty<MediaListEntry>();
        Count = 0;
        CanEdit = false;
    }

    /// <summary>
    /// The whole linked set — thumbnails, their own link rows, and every
    /// one's names and per-link texts — is read in one call.
    /// </summary>
    private async Task LoadAsync(int version)
    {
        if (!_isShown)
        {
            return;
        }

        // Captured before the awaits so grouping and the own-link match use the target this load
        // was started for, even if Show changes _target meanwhile.
        var target = _target;
        try
        {
            // Event type names are read once per view model and then reused; an empty result is
            // read again on the next load.
            if (_eventTypes.Count == 0)
            {
                var types = await _database.ReadEventTypesAsync().ConfigureAwait(false);
                _eventTypes = types.ToDictionary(t => t.Code, t => t.Name, StringComparer.Ordinal);
            }
            // The record's own target goes first, followed by the extra sets; with no target only
            // the extra sets are read.
            var linked = await _database.ReadLinkedMediaAsync(
                    target == null ? _also : [target, .. _also])
                .ConfigureAwait(false);
            _onUiThread(() =>
            {
                // Show and Clear both bump _version, so a load that finishes after a newer Show or
                // a Clear is dropped here and never overwrites the current list.
                if (version != _version)
                {
                    return;
                }
                var dates = _dates.Formatter;
                var all = new List<LinkedMediaTile>();
                foreach (var group in linked.Items.GroupBy(i => i.Item.Id))
                {
                    // The own link is the one whose entity type and id match this record; every
                    // other link of the same item becomes a description instead.
                    var own = target == null ? null
                        : group.FirstOrDefault(i => i.Link.EntityType == target.EntityType
                            && i.Link.EntityId == target.EntityId);
                    var descriptions = group.Where(i => i != own)
                        .Select(i => MediaText.Link(i.Link, linked.Names,
                            code => _eventTypes.GetValueOrDefault(code), dates))
                        .ToList();
                    // With no own link, the first link of the group stands in for the tile, so
                    // LinkId then belongs to another record and Unlink refuses it through IsOwn.
                    var shown = own ?? group.First();
                    // The citation caption is used only when the item has no own link and every
                    // link in its group is a citation link.
                    var fromCitation = _markCitations && own == null
                        && group.All(i => i.Link.EntityType == "citation");
                    all.Add(new LinkedMediaTile(new MediaTile(shown.Item, _thumbnails, _onUiThread, dates),
                        shown.Link.Id,
                        isOwn: own != null,
                        via: descriptions.Count == 0 ? null : string.Join("; ", descriptions),
                        isFromCitation: fromCitation));
                }
                // This record's own media first, then the citations'.
                var list = all.OrderBy(t => !t.IsOwn).ThenBy(t => t.IsFromCitation).ToList();
                // AllEntries keeps every entry, not only the 100 shown.
                AllEntries = [.. list.Select(t => t.Tile.Entry)];
                // Count is the full number of grouped items, while Items keeps only the first 100;
                // MoreText reports the gap, e.g. 130 items give "100 of 130".
                Count = all.Count;
                Items = [.. list.Take(100)];
            });
        }
        catch (InvalidOperationException)
        {
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Open the fullscreen viewer on one linked tile — the record's own, or
    /// one from another linked set.
    /// </summary>
    [RelayCommand]
    private void Open(LinkedMediaTile? item)
    {
        if (item != null)
            _open?.Invoke(item.Tile.Id);
    }

    /// <summary>
    /// Attach existing media to this record, pictured and multi-select.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanEdit))]
    private async Task LinkExisting()
    {
        if (_target is not { } target || _showDialog == null)
        {
            return;
        }
        // Only the own items in the first 100 shown are passed as already linked; own items beyond
        // that limit are not in this set.
        var picker = new MediaPickerDialogViewModel(_database, _thumbnails, _onUiThread,
            Items.Where(i => i.IsOwn).Select(i => i.Tile.Id).ToHashSet(), _dates.Formatter)
        {
            Title = Texts.Media.LinkMediaTo(RecordName),
            ConfirmText = Texts.Media.Link
        };
        if (!await _showDialog(picker))
        {
            return;
        }
        // Chosen is read only after the dialog confirms; a cancelled dialog links nothing.
        var ids = picker.Chosen;
        try
        {
            await _database.LinkMediaAsync(ids, new[] { target },
                Texts.MediaHistory.LinkedMediaTo(RecordName, ids.Count));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Media.MediaNotLinked, ex.Message);
        }
    }

    /// <summary>
    /// Copy new files into the tree and link them to this record in the same change; a file the
    /// tree already holds is linked as it is.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanEdit))]
    private async Task Import()
    {
        if (_target is not { } target || _showDialog == null || _fileDialogs?.Invoke() is not { } dialogs)
        {
            return;
        }
        var paths = await dialogs.PickMediaAsync();
        if (paths.Count == 0)
        {
            return;
        }
        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Media.ImportingMedia,
            Message = Texts.Media.CopyingFilesFor(RecordName),
            ConfirmText = ""
        };
        // The progress dialog stays up while the files are copied; its cancel stops the import.
        var shown = _showDialog(progress);
        MediaImportResult? result = null;
        string? error = null;
        try
        {
            result = await _database.ImportMediaAsync(paths, new Progress<double>(p => progress.Progress = p),
                progress.CancellationToken, linkTo: target);
            var existing = result.Duplicates.Select(d => d.ExistingId).Distinct().ToList();
            if (existing.Count > 0)
            {
                await _database.LinkMediaAsync(existing, new[] { target },
                    Texts.MediaHistory.LinkedMediaTo(RecordName, existing.Count));
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            error = ex.Message;
        }
        finally
        {
            progress.Finish();
            await shown;
        }
        if (error is null && result is { Failed.Count: > 0 })
        {
            error = string.Join(Environment.NewLine, result.Failed.Select(f => $"{Path.GetFileName(f.Path)}: {f.Reason}"));
        }
        if (error is not null)
        {
            await ShowErrorAsync(Texts.Media.FilesNotImported, error);
        }
    }

    /// <summary>
    /// Remove this record's own link after confirmation. The media itself is
    /// untouched. The pictures of a name's citations are not this record's
    /// links, so only its own items unlink.
    /// </summary>
    [RelayCommand]
    private async Task Unlink(LinkedMediaTile? item)
    {
        // Tiles shown through another record's link carry that record's link id, so only own tiles
        // may be unlinked.
        if (item == null || !item.IsOwn)
        {
            return;
        }
        try
        {
            await _database.UnlinkMediaAsync(item.LinkId,
                Texts.MediaHistory.UnlinkedFrom(item.Tile.Title, RecordName));
        }
        catch (Exception ex) when (ex is InvalidOperationException or IOException)
        {
            await ShowErrorAsync(Texts.Media.MediaNotUnlinked, ex.Message);
        }
    }

    /// <summary>
    /// Without a dialog callback the error is dropped and a completed task is returned.
    /// </summary>
    private Task ShowErrorAsync(string title, string message) =>
        _showDialog?.Invoke(new MessageDialogViewModel
        {
            Title = title,
            Message = message,
            ConfirmText = Texts.Common.Ok,
            CancelText = ""
        }) ?? Task.CompletedTask;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsEmpty), nameof(MoreText), nameof(HasMore))]
    public partial IReadOnlyList<LinkedMediaTile> Items { get; private set; } = Array.Empty<LinkedMediaTile>();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(MoreText), nameof(HasMore), nameof(CountHeading))]
    public partial int Count { get; private set; }

    public bool IsEmpty => Count == 0;

    public string CountHeading => Texts.Sources.Heading(Texts.Common.Media, Count);

    public string? MoreText => Count <= Items.Count ? null : Texts.Media.ShowingOf(Items.Count, Count);

    public bool HasMore => MoreText is not null;

    /// <summary>
    /// False when the list is read-only — linking and importing are greyed
    /// out too.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LinkExistingCommand), nameof(ImportCommand))]
    public partial bool CanEdit { get; private set; }
}
