/*
 * Backs a viewer that shows one media tile's picture, steps between neighbouring tiles, zooms, and
 * offers an edit mode that adjusts how the picture is displayed. The constructor stores its
 * callbacks and calls Load, which shows a cached small thumbnail at once and then fetches the
 * large picture in the background. A version counter drops results from loads that a later step
 * has replaced. Editing copies the file's saved display into the editable Display, the property
 * setters clamp each value, and ApplyEdit saves through the database before CancelEdit resets the
 * state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Solnolio.UI.Controls;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Solnolio.Core.Media;

namespace Solnolio.UI.ViewModels;

public sealed partial class MediaViewerViewModel : ViewModelBase
{
    private readonly IDatabaseService _database;
    private readonly MediaThumbnails _thumbnails;
    /// <summary>
    /// Runs the large-picture result back on the UI thread, because LoadAsync continues off it.
    /// </summary>
    private readonly Action<Action> _onUiThread;
    /// <summary>
    /// Given a tile and a step of -1 or 1, returns the adjacent tile or null. It is used both to
    /// enable Previous and Next and to perform the move.
    /// </summary>
    private readonly Func<MediaTile, int, MediaTile> _neighbour;
    private readonly Action<MediaTile> _shown;
    private readonly Action _close;
    private readonly Func<string, string, Task>? _showError;

    /// <summary>
    /// Load increments this counter, and a finished load applies only if its captured number still
    /// matches. Quick stepping therefore cannot show an earlier tile's picture.
    /// </summary>
    private int _version;

    public bool HasSteps { get; init; } = true;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(File), nameof(Title), nameof(CanShowPicture), nameof(ShowsIcon), nameof(ShowsCopy), nameof(ShowsOpenInPlayer))]
    [NotifyCanExecuteChangedFor(nameof(PreviousCommand), nameof(NextCommand), nameof(EditCommand), nameof(UsePictureCommand))]
    public partial MediaTile Tile { get; private set; }

    public Core.Records.MediaFileRecord? File => Tile.Entry.File;
    public string Title => Tile.Title;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsIcon)), NotifyCanExecuteChangedFor(nameof(EditCommand), nameof(AutoContrastCommand))]
    public partial Bitmap? Picture { get; private set; }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowsIcon))]
    public partial bool IsLoading { get; private set; }

    public bool CanShowPicture => File is not null && File.CanPreview;
    /// <summary>
    /// The icon shows only when there is no picture and no load is running.
    /// </summary>
    public bool ShowsIcon => Picture is null && !IsLoading;

    public bool IsPopup { get; init; }

    public bool ShowsSteps => HasSteps && !IsEditing;
    public bool ShowsEdit => !IsPopup && !IsEditing;

    [ObservableProperty, NotifyPropertyChangedFor(nameof(EffectiveZoom), nameof(ZoomText))]
    private double fitZoom = 1;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(EffectiveZoom), nameof(ZoomText))]
    public partial double? Zoom { get; private set; }

    public Func<Bitmap, MediaDisplay, Task<(double, double)>> AutoContrastOf { get; } = TonedPictures.AutoContrastAsync;
    public IReadOnlyList<ToneOption> Tones { get; } = [new(PictureTone.None), new(PictureTone.Sepia), new(PictureTone.Gray)];

    public MediaCopies? Copies { get; init; }
    public bool ShowsCopy => Copies is not null && !IsEditing && File is not null;

    public MediaCopyItem? CopyItem
    {
        get
        {
            // With ShowOriginal set, the copy drops crop, tone, brightness and contrast but keeps
            // every other display field.
            if (!ShowsCopy || File is not { } file)
                return null;

            return new MediaCopyItem(Tile.Entry.Title, file,
                ShowOriginal ? file.Display with { Crop = null, Tone = PictureTone.None, Brightness = 0, Contrast = 0 } : file.Display);
        }
    }

    private readonly Func<MediaTile, Task>? _usePicture;
    public bool ShowsOpenInPlayer => _openInPlayer is not null && File is not null && MediaTypes.IsRecording(Tile.Type);

    private readonly Func<MediaTile, Task>? _openInPlayer;

    [RelayCommand]
    private Task OpenInPlayer() => ShowsOpenInPlayer ? _openInPlayer!(Tile) : Task.CompletedTask;

    public MediaViewerViewModel(MediaTile tile, IDatabaseService database, MediaThumbnails thumbnails, Action<Action> onUiThread,
        Func<MediaTile, int, MediaTile> neighbour, Action<MediaTile> shown, Action close, Func<string, string, Task>? showError = null,
        Func<MediaTile, Task>? usePicture = null, Func<MediaTile, Task>? openInPlayer = null)
    {
        _usePicture = usePicture;
        _openInPlayer = openInPlayer;
        _database = database;
        _thumbnails = thumbnails;
        _onUiThread = onUiThread;
        _neighbour = neighbour;
        _shown = shown;
        _close = close;
        _showError = showError;
        Tile = tile;
        Load();
    }

    public double EffectiveZoom => Zoom ?? FitZoom;
    /// <summary>
    /// For example, an effective zoom of 1.25 gives "125 %".
    /// </summary>
    public string ZoomText => $"{EffectiveZoom * 100:0} %";

    /// <summary>
    /// Each step multiplies or divides by 1.25, so a fit zoom of 0.8 becomes 1.0, and every step
    /// passes through SetZoom's clamp.
    /// </summary>
    [RelayCommand] private void ZoomIn() => SetZoom(EffectiveZoom * 1.25);
    [RelayCommand] private void ZoomOut() => SetZoom(EffectiveZoom / 1.25);
    [RelayCommand] private void Fit() => Zoom = null;
    [RelayCommand] private void ActualSize() => SetZoom(1);

    /// <summary>
    /// Limits zoom to 2% through 800%. For example, 8 × 1.25 = 10 is held at 8.
    /// </summary>
    public void SetZoom(double zoom) => Zoom = Math.Clamp(zoom, 0.02, 8);

    /// <summary>
    /// The neighbour is queried on each CanExecute check, and stepping is disabled while editing.
    /// </summary>
    private bool CanGoPrevious() => !IsEditing && _neighbour(Tile, -1) is not null;
    private bool CanGoNext() => !IsEditing && _neighbour(Tile, 1) is not null;

    [RelayCommand(CanExecute = nameof(CanGoPrevious))] private void Previous() => Go(-1);
    [RelayCommand(CanExecute = nameof(CanGoNext))] private void Next() => Go(1);

    /// <summary>
    /// Tile is set first so that File changes, then zoom and the original toggle are reset. Load
    /// runs last so it reads the new File.
    /// </summary>
    private void Go(int step)
    {
        if (_neighbour(Tile, step) is not { } next)
            return;

        Tile = next;
        Zoom = null;
        ShowOriginal = false;
        _shown(next);
        Load();
    }

    /// <summary>
    /// A null tile closes the viewer. Otherwise the picture reloads only when the content hash
    /// differs, so metadata-only updates keep the current picture.
    /// </summary>
    public void Refresh(MediaTile? tile)
    {
        if (tile is null)
        {
            _close();
            return;
        }

        var changed = tile.Entry.File?.ContentHash != Tile.Entry.File?.ContentHash;
        Tile = tile;
        // Clears ShowOriginal once the new display no longer differs from neutral, so a hidden
        // toggle is not left on.
        if (!ShowsOriginalToggle) ShowOriginal = false;
        if (changed)
            Load();
    }

    [RelayCommand]
    private void Close()
    {
        // Leaving through Close resets any edit state before the close callback runs.
        if (IsEditing)
            CancelEdit();

        _close();
    }

    private void Load()
    {
        var version = ++_version;
        var file = File;
        // Shows the cached 320-size thumbnail immediately, or null if there is none.
        Picture = file is null || _thumbnails is null ? null : _thumbnails.TryGet(file.ContentHash, 320);

        // Without a thumbnail no large load starts, and clearing IsLoading lets the icon show.
        if (file is null || !file.HasThumbnail || _thumbnails is null)
        {
            IsLoading = false;
            return;
        }

        IsLoading = true;
        // Not awaited, so the constructor and Go return at once; the result arrives through
        // _onUiThread.
        LoadAsync(file, version);
    }

    private async Task LoadAsync(Core.Records.MediaFileRecord file, int version)
    {
        var picture = await _thumbnails.GetLargeAsync(file).ConfigureAwait(false);

        _onUiThread(() =>
        {
            if (version == _version)
            {
                IsLoading = false;
                // A null large result keeps the small thumbnail already shown.
                Picture = picture ?? Picture;
            }
        });
    }

    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShownDisplay))]
    private bool showOriginal;
    /// <summary>
    /// Offered only when the saved display differs from its neutral form in crop, tone, brightness
    /// or contrast.
    /// </summary>
    public bool ShowsOriginalToggle => !IsEditing && File?.Display is { } display
        && display != display with { Crop = null, Tone = PictureTone.None, Brightness = 0, Contrast = 0 };

    /// <summary>
    /// A missing display falls back to Upright. ShowOriginal here removes only the crop, unlike
    /// CopyItem, which also resets tone and levels.
    /// </summary>
    public MediaDisplay ShownDisplay => File?.Display is not { } display ? MediaDisplay.Upright : ShowOriginal ? display with { Crop = null } : display;

    /// <summary>
    /// Tile's generated notifications do not cover these two, so they are raised here.
    /// </summary>
    partial void OnTileChanged(MediaTile value)
    {
        OnPropertyChanged(nameof(ShowsOriginalToggle));
        OnPropertyChanged(nameof(ShownDisplay));
    }

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(PreviousCommand), nameof(NextCommand), nameof(EditCommand), nameof(UsePictureCommand), nameof(AutoContrastCommand)),
        NotifyPropertyChangedFor(nameof(ShowsUsePicture), nameof(ShowsSteps), nameof(ShowsEdit), nameof(ShowsOriginalToggle), nameof(ShowsCopy))]
    public partial bool IsEditing { get; private set; }

    /// <summary>
    /// This is the editable copy, and it returns to Upright whenever editing ends.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasChanges), nameof(FineRotationText), nameof(SelectedTone), nameof(Brightness), nameof(Contrast), nameof(BrightnessText), nameof(ContrastText))]
    public partial MediaDisplay Display { get; private set; } = MediaDisplay.Upright;

    /// <summary>
    /// Exposed as a percentage from -100 to 100 but stored as a fraction from -1 to 1.
    /// </summary>
    public double Brightness
    {
        get => Display.Brightness * 100;
        set { var d = Level(value); if (d != Display.Brightness) Display = Display with { Brightness = d }; }
    }
    public double Contrast
    {
        get => Display.Contrast * 100;
        set { var d = Level(value); if (d != Display.Contrast) Display = Display with { Contrast = d }; }
    }

    /// <summary>
    /// The percent format multiplies by 100 and then the sign is dropped. For example, 0.38 gives
    /// "+38", a negative value uses the minus sign, and zero gives "0".
    /// </summary>
    public string BrightnessText => Display.Brightness.ToString("+0%;−0%;0", CultureInfo.CurrentCulture).Replace("%", "", StringComparison.Ordinal);
    public string ContrastText => Display.Contrast.ToString("+0%;−0%;0", CultureInfo.CurrentCulture).Replace("%", "", StringComparison.Ordinal);

    /// <summary>
    /// Non-finite input becomes 0. For example, 37.6 rounds to 38 and is stored as 0.38, and 150 is
    /// clamped to 100 and stored as 1.
    /// </summary>
    private static double Level(double value)
        => double.IsFinite(value) ? Math.Round(Math.Clamp(value, -100, 100)) / 100 : 0;

    private bool CanAutoContrast() => IsEditing && Picture is not null;

    [RelayCommand(CanExecute = nameof(CanAutoContrast))]
    private async Task AutoContrast()
    {
        if (Picture is not { } picture)
            return;

        // If editing was applied or cancelled while the computation ran, the result is discarded.
        var (brightness, contrast) = await AutoContrastOf(picture, Display);
        if (!IsEditing)
            return;

        Display = Display with { Brightness = brightness, Contrast = contrast };
        Changed();
    }

    public ToneOption SelectedTone
    {
        // First needs Display.Tone to be one of the three listed tones.
        get => Tones.First(t => t.Tone == Display.Tone);
        set { if (value is not null && value.Tone != Display.Tone) { Display = Display with { Tone = value.Tone }; Changed(); } }
    }

    public double FineRotation
    {
        get => Display.FineRotation;
        set
        {
            // Limited to ±45 degrees and rounded to one decimal, so 12.34 becomes 12.3 and 60
            // becomes 45.
            var clamped = Math.Round(Math.Clamp(value, -45, 45), 1);
            if (clamped != Display.FineRotation)
            {
                Display = Display with { FineRotation = clamped };
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// For example, 12.3 is shown as "+12.3°".
    /// </summary>
    public string FineRotationText => $"{Display.FineRotation.ToString("+0.0;−0.0;0.0", CultureInfo.CurrentCulture)}°";

    public MediaCrop Crop
    {
        // A null crop means the full frame.
        get => Display.Crop ?? MediaCrop.Full;
        set
        {
            // The value is clamped before comparison, and a full crop is stored through
            // OrNullWhenFull.
            var clamped = value.Clamped();
            if (clamped != Crop)
            {
                Display = Display with { Crop = clamped.OrNullWhenFull() };
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Compares normalized forms so that equivalent displays do not count as a change.
    /// </summary>
    public bool HasChanges => IsEditing && File is { } file && Display.Normalized() != file.Display.Normalized();

    private bool CanEdit() => !IsPopup && !IsEditing && CanShowPicture;
    public bool ShowsUsePicture => _usePicture is not null && !IsEditing;
    private bool CanUsePicture() => _usePicture is not null && !IsEditing && CanShowPicture;

    [RelayCommand(CanExecute = nameof(CanUsePicture))]
    private Task UsePicture() => _usePicture?.Invoke(Tile) ?? Task.CompletedTask;

    [RelayCommand(CanExecute = nameof(CanEdit))]
    private void Edit()
    {
        if (File is not { } file)
            return;

        // Editing starts from the file's saved display, with the original toggle off and zoom back
        // to fit.
        Display = file.Display;
        ShowOriginal = false;
        IsEditing = true;
        Zoom = null;
        Changed();
    }

    [RelayCommand] private void RotateLeft() => Turn(false);
    [RelayCommand] private void RotateRight() => Turn(true);

    private void Turn(bool clockwise)
    {
        Display = Display.Turned(clockwise);
        Changed();
    }

    /// <summary>
    /// Stays in edit mode; HasChanges becomes true if the file had a non-neutral display.
    /// </summary>
    [RelayCommand] private void ResetEdit() { Display = MediaDisplay.Upright; Changed(); }

    /// <summary>Keeps how the picture is shown, and leaves editing; the file itself is never changed.</summary>
    [RelayCommand]
    private async Task ApplyEdit()
    {
        // Writes only when HasChanges. If saving throws InvalidOperationException or IOException,
        // the error is shown when a callback exists and editing stays open.
        if (File is not { } file)
            return;

        if (HasChanges)
        {
            try
            {
                // The history entry is labelled with the tile title.
                await _database.SetMediaDisplayAsync(new Core.Records.MediaDisplayInput(file.Id, Display),
                    Texts.MediaHistory.EditedPicture(Title ?? ""));
            }
            catch (Exception e) when (e is InvalidOperationException or System.IO.IOException)
            {
                if (_showError is not null)
                    await _showError(Texts.Viewer.PictureNotSaved, e.Message);
                return;
            }
        }
        CancelEdit();
    }

    [RelayCommand]
    private void CancelEdit()
    {
        // IsEditing is cleared first, so HasChanges evaluates false for the reset Display.
        IsEditing = false;
        Display = MediaDisplay.Upright;
        Changed();
    }

    /// <summary>
    /// FineRotation and Crop are not in Display's notification list, so every Display edit must
    /// call this afterwards to refresh bound controls.
    /// </summary>
    private void Changed()
    {
        OnPropertyChanged(nameof(FineRotation));
        OnPropertyChanged(nameof(Crop));
        OnPropertyChanged(nameof(HasChanges));
    }
}
