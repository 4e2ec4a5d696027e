using System;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Dates;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One media item in a library or picker view. <see cref="Thumbnail"/> is
/// created on demand and notifies when it is ready, so the tiles fill in as
/// the images load instead of delaying the whole view.
/// </summary>
public sealed partial class MediaTile : ViewModelBase
{
    private readonly MediaThumbnails? _thumbnails;
    private readonly Action<Action> _onUiThread;
    private bool _requested;
    private bool _failed;

    public MediaTile(MediaListEntry entry, MediaThumbnails? thumbnails, Action<Action> onUiThread,
        DateFormatter? dates = null)
    {
        Entry = entry;
        _thumbnails = thumbnails;
        _onUiThread = onUiThread;
        // The year is worked out once, as the entry does not change.
        Year = (dates ?? new()).FormatYear(entry.DateValue, entry.DatePhrase);
    }

    public MediaListEntry Entry { get; }

    public Guid Id => Entry.Id;

    /// <summary>
    /// The title; when the item has none, its file's name, so the picker has
    /// something to show and to name the item by.
    /// </summary>
    public string? Title => MediaText.Title(Entry.Title, Entry.File?.FileName);

    /// <summary>What the owner removes, when it is not the item's name.</summary>
    public string? RemoveName { get; init; }

    public string? Year { get; }

    public string Type => Entry.Type;

    public bool IsDocument => Entry.Type == "document";

    public bool IsAudio => Entry.Type == "audio";

    public bool IsVideo => Entry.Type == "video";

    public bool HasNoFile => Entry.File is null;

    /// <summary>
    /// How many files the item keeps, when there are several of them.
    /// </summary>
    public string? FilesText =>
        Entry.Files <= 1 ? null : Texts.Media.FileCount(Entry.Files);

    public Bitmap? Thumbnail
    {
        get
        {
            var file = Entry.File;
            // Items with no file or no thumbnail never start a load and show the type's icon.
            if (_thumbnails is null || file is not { HasThumbnail: true })
            {
                return null;
            }
            var bitmap = _thumbnails.TryGet(file.ContentHash, 320);
            // _requested keeps repeated reads from starting a second load; _failed keeps a missing
            // thumbnail from being asked for again on every read.
            if (bitmap is null && !_requested && !_failed)
            {
                _requested = true;
                _ = LoadAsync(file);
            }
            return bitmap;
        }
    }

    private async Task LoadAsync(MediaFileRecord file)
    {
        var bitmap = await _thumbnails!.GetAsync(file, 320).ConfigureAwait(false);
        // The flags and notifications change on the UI thread, where the view reads them; the
        // notification makes the view read Thumbnail again and find the cached image.
        _onUiThread(() =>
        {
            _requested = false;
            // A failed load flips the tile to its icon, and the video mark goes with it.
            _failed = bitmap is null;
            OnPropertyChanged(nameof(Thumbnail));
            OnPropertyChanged(nameof(ShowsIcon));
            OnPropertyChanged(nameof(ShowsVideoMark));
        });
    }

    /// <summary>
    /// One line for the whole tile: the title, the year and the type's name.
    /// </summary>
    public string Description =>
        string.Join(", ", new[] { Title, Year, MediaTypes.Name(Entry.Type) }
            .Where(t => t is not null));

    /// <summary>True when there is no thumbnail and the type's icon is shown.</summary>
    public bool ShowsIcon =>
        Entry.File is not { HasThumbnail: true } || _failed;

    /// <summary>True when a video shows its thumbnail, so a play mark goes over it.</summary>
    public bool ShowsVideoMark => IsVideo && !ShowsIcon;

    [ObservableProperty]
    public partial bool IsSelected { get; set; }
}
