using System.Collections.ObjectModel;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// What its words in the editors become for a given kind of record --
/// the picker's links are citations or events. As little as the same editor
/// reused needs of its own.
/// </summary>
public sealed record EditorMediaWords(
    string LinkType,
    string PickerTitle,
    string RemoveTip,
    Func<string, string> RemoveNamed,
    string ImportTip)
{
    /// <summary>
    /// LinkType is the kind name given to the database when links are read, so it has to match the
    /// kind stored for the record.
    /// </summary>
    public string LinkType { get; } = LinkType;

    public string PickerTitle { get; } = PickerTitle;

    public Func<string, string> RemoveNamed { get; } = RemoveNamed;

    /// <summary>
    /// Each read builds a new instance, and the texts are taken from the localized resources at
    /// that moment.
    /// </summary>
    public static EditorMediaWords Citation => new(
        "citation",
        Citations.MediaForCitation,
        Citations.TakeOffCitationTip,
        Citations.TakeOffCitationNamed,
        Citations.ImportFilesTip);

    public static EditorMediaWords Event => new(
        "event",
        Events.MediaForEvent,
        Events.TakeOffEventTip,
        Events.TakeOffEventNamed,
        Events.ImportFilesTip);
}

/// <summary>
/// The media attached to a record, as listed where it is edited. Linked in or
/// taken off, the changes wait as the list itself.
/// </summary>
public sealed partial class EditorMediaViewModel : ViewModelBase
{
    private readonly IDatabaseService _database;
    private readonly MediaThumbnails _thumbnails;
    private readonly Action<Action> _onUiThread;
    private readonly Func<DialogViewModel, Task<bool>> _showNested;
    private readonly Func<IFileDialogs>? _fileDialogs;
    private readonly DateFormatter _dates;
    /// <summary>
    /// It goes up on every restart and marks which load may still fill the list.
    /// </summary>
    private int _version;

    /// <summary>
    /// Set when the stored links of the record being shown could not be read.
    /// </summary>
    private bool _loadFailed;

    public EditorMediaViewModel(
        IDatabaseService database,
        MediaThumbnails thumbnails,
        Action<Action> onUiThread,
        Func<DialogViewModel, Task<bool>> showNested,
        Func<IFileDialogs>? fileDialogs = null,
        DateFormatter? dates = null)
    {
        _database = database;
        _thumbnails = thumbnails;
        _onUiThread = onUiThread;
        _showNested = showNested;
        _fileDialogs = fileDialogs;
        _dates = dates ?? new DateFormatter();
        // The collection raises no notice for IsEmpty itself, so every add, remove or clear raises
        // one for it here.
        Items.CollectionChanged += (_, _) => OnPropertyChanged(nameof(IsEmpty));
    }

    /// <summary>What the links read as.</summary>
    public EditorMediaWords Words { get; init; } = EditorMediaWords.Citation;

    /// <summary>
    /// Who counts as the person the record is about -- asked when the picker opens.
    /// </summary>
    public Func<IReadOnlyList<Guid>>? First { get; init; }

    /// <summary>The heading of that first section.</summary>
    public string? FirstHeading { get; init; }

    public ObservableCollection<MediaTile> Items { get; } = new();

    public bool IsEmpty => Items.Count == 0;

    /// <summary>
    /// Whether the list has been changed since it was last settled -- never while the stored links
    /// could not be read, so saving leaves them as they are.
    /// </summary>
    public bool IsChanged { get => field && !_loadFailed; private set; }

    public bool CanImport => _fileDialogs is not null;

    /// <summary>Each item's entry.</summary>
    public IReadOnlyList<MediaListEntry> Entries => [.. Items.Select(t => t.Entry)];

    /// <summary>
    /// The list as it should stand -- null while untouched.
    /// </summary>
    public IReadOnlyList<Guid>? ToIds() => IsChanged ? [.. Items.Select(t => t.Id)] : null;

    /// <summary>Restart on the entries already held, counted as a change.</summary>
    public void ShowPending(IReadOnlyList<MediaListEntry> entries)
    {
        // ShowPending bumps the version too, so a load started by an earlier Show cannot mix
        // stored links into the pending list.
        _version++;
        _loadFailed = false;
        Items.Clear();
        Add(entries);
        IsChanged = true;
    }

    /// <summary>Restart on the given record (none for one being newly made).</summary>
    public void Show(Guid? recordId)
    {
        var version = ++_version;
        Items.Clear();
        IsChanged = false;
        _loadFailed = false;
        // Bumping the version first makes any load still running for an earlier record drop its
        // result; an empty Guid counts as a record not yet saved, so nothing is read.
        if (recordId is { } id && id != Guid.Empty) _ = LoadAsync(id, version);
    }

    private async Task LoadAsync(Guid recordId, int version)
    {
        LinkedMediaList linked;
        try
        {
            // The read runs off the UI thread, so the tiles are added back through the UI-thread
            // callback.
            linked = await _database.ReadLinkedMediaAsync([new MediaLinkTarget(Words.LinkType, recordId)])
                .ConfigureAwait(false);

            _onUiThread(() =>
            {
                // Only the latest Show or ShowPending may fill the list; a load that finishes
                // after the user has moved on is thrown away.
                if (version == _version)
                    Add(linked.Items.Select(i => i.Item).DistinctBy(i => i.Id));
            });
        }
        catch (Exception e) when (e is IOException or InvalidOperationException)
        {
            // A damaged list of links leaves what is being edited reading plainly.
            _onUiThread(() =>
            {
                if (version == _version) _loadFailed = true;
            });
        }
    }

    [RelayCommand]
    private async Task LinkExisting()
    {
        // Ids already shown go to the picker so it can tell what is linked already; First is asked
        // for only now, when the picker opens.
        var picker = new MediaPickerDialogViewModel(
            _database, _thumbnails, _onUiThread, Items.Select(t => t.Id).ToHashSet(),
            _dates, First?.Invoke(), FirstHeading)
        {
            Title = Words.PickerTitle,
            ConfirmText = Common.Add,
        };

        if (await _showNested(picker)) Change(picker.ChosenEntries);
    }

    /// <summary>Copies new files into the tree and lists them here; a file the tree holds already is listed as it is.</summary>
    [RelayCommand]
    private async Task ImportFiles()
    {
        if (_fileDialogs?.Invoke() is not { } dialogs) return;
        var paths = await dialogs.PickMediaAsync();
        if (paths.Count == 0) return;
        try
        {
            var result = await _database.ImportMediaAsync(paths, new Progress<double>(), CancellationToken.None);
            var ids = result.Added.Concat(result.Duplicates.Select(d => d.ExistingId)).ToHashSet();
            var catalog = await _database.ReadMediaAsync();
            _onUiThread(() => Change(catalog.Items.Where(e => ids.Contains(e.Id))));
            if (result.Failed.Count > 0)
                await ShowErrorAsync(Media.FilesNotImported, string.Join(Environment.NewLine, result.Failed.Select(f => $"{Path.GetFileName(f.Path)}: {f.Reason}")));
        }
        catch (Exception e) when (e is IOException or InvalidOperationException)
        {
            await ShowErrorAsync(Media.FilesNotImported, e.Message);
        }
    }

    [RelayCommand]
    private void Remove(MediaTile? item)
    {
        // A tile that is not in the list, or a null one, leaves IsChanged as it was.
        if (item is not null && Items.Remove(item)) IsChanged = true;
    }

    private void Change(IEnumerable<MediaListEntry> entries)
    {
        // Picking only media that is already listed adds nothing and leaves the list counted as
        // unchanged.
        if (Add(entries) > 0) IsChanged = true;
    }

    private int Add(IEnumerable<MediaListEntry> entries)
    {
        var shown = Items.Select(t => t.Id).ToHashSet();
        var added = 0;
        // HashSet.Add returns false for an id already present, so duplicates, whether already
        // shown or repeated within the entries, are skipped and not counted.
        foreach (var entry in entries.Where(e => shown.Add(e.Id)))
        {
            Items.Add(new MediaTile(entry, _thumbnails, _onUiThread, _dates)
            {
                RemoveName = Words.RemoveNamed(MediaText.Title(entry.Title, entry.File?.FileName)),
            });
            added++;
        }
        return added;
    }

    private Task ShowErrorAsync(string title, string message)
        => _showNested(new MessageDialogViewModel
        {
            Title = title,
            Message = message,
            ConfirmText = Common.Ok,
            CancelText = "",
        });
}
