using System.Runtime.CompilerServices;
using Avalonia.Media.Imaging;
using Solnolio.Core.Records;
using Solnolio.Graph;
using Solnolio.UI.Services;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One person's picture as the person cards draw it: the thumbnail loads on the
/// background and everyone else keeps the initials underneath until it lands,
/// so a long list costs nothing to open — and a person without one of his own
/// shows his sex's silhouette rather than what the rest of the world agrees is
/// the word's meaning.
/// </summary>
public sealed class PersonAvatar : ViewModelBase
{
    private readonly MediaThumbnails? thumbnails;
    private readonly Action<Action> onUiThread;
    private readonly Sex sex;
    private readonly int _size;
    private Bitmap? _bitmap;
    private bool _requested, _failed;
    private readonly string initials;

    public PersonAvatar(
        string initials, PersonPicture? picture, MediaThumbnails? thumbnails,
        Action<Action> onUiThread, int pixels, Sex sex = Sex.Unknown)
    {
        this.thumbnails = thumbnails;
        this.onUiThread = onUiThread;
        this.sex = sex;
        // With no picture the size stays zero and is never used, since HasPicture is then false.
        _size = picture is null ? 0 : MediaThumbnails.SizeFor(picture, pixels);
        this.initials = initials;
        Picture = picture;
    }

    /// <summary>A person his record marks male — from the records.</summary>
    public bool IsMale => sex == Sex.Male;

    public bool IsFemale => sex == Sex.Female;

    /// <summary>
    /// Any value but male or female, not only Unknown, gets the neutral silhouette.
    /// </summary>
    public bool IsSexUnknown => sex is not (Sex.Male or Sex.Female);

    public PersonPicture? Picture { get; }

    public MediaFileRecord? File => Picture?.File;

    public Core.Media.MediaDisplay? Display => Picture?.Display;

    /// <summary>Only a file the client has a drawing for — a video that couldn't
    /// open is the silhouette with its indicator, not an error where it was.</summary>
    public bool HasPicture => thumbnails is not null && Picture?.File is { CanPreview: true } && !_failed;

    public Bitmap? Bitmap
    {
        get
        {
            if (!HasPicture || Picture is not { } picture) return null;
            // The cache is asked on every read until a bitmap is found, so a thumbnail cached
            // elsewhere appears without a load of its own.
            _bitmap ??= thumbnails!.TryGet(picture.File.ContentHash, _size);
            // One background load per avatar at most: a failed load sets the failure flag and is
            // not retried.
            if (_bitmap is null && !_requested)
            {
                _requested = true;
                _ = LoadAsync(picture.File);
            }

            return _bitmap;
        }
    }

    private async Task LoadAsync(MediaFileRecord file)
    {
        // The await resumes off the UI thread, so the fields are set and change notices raised
        // only through onUiThread.
        var bitmap = await thumbnails!.GetAsync(file, _size).ConfigureAwait(false);
        onUiThread(() =>
        {
            _bitmap = bitmap;
            // A null result turns HasPicture false, and the card falls back to the initials or
            // silhouette instead of an empty image.
            _failed = bitmap is null;
            OnPropertyChanged(nameof(Bitmap));
            OnPropertyChanged(nameof(HasPicture));
        });
    }
}
