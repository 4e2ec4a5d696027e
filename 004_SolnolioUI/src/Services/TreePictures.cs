using Solnolio.Core.Records;
using Avalonia.Media.Imaging;
using Solnolio.UI.Controls;

namespace Solnolio.UI.Services;

/// <summary>
/// Serves tree portraits at the thumbnail size a drawing asks for, loading missing
/// ones in the background. A picture already seen at the other size is served
/// while the wanted one comes, so a page never blinks a portrait out.
/// </summary>
public sealed class TreePictures : ITreePictureSource
{
    private MediaThumbnails _thumbnails;
    private Action<Action> _onUiThread;
    private readonly HashSet<(string Hash, int Size)> _pending = new();
    private readonly HashSet<(string Hash, int Size)> _failed = new();
    private readonly FrameKeeper<(string Hash, int Size), Bitmap> _held = new();

    public TreePictures(MediaThumbnails thumbnails, Action<Action> onUiThread)
    {
        _thumbnails = thumbnails;
        _onUiThread = onUiThread;
    }
    public event EventHandler? Loaded;

    public Bitmap? Get(PersonPicture picture, int pixels)
    {
        var file = picture.File;
        if (!file.CanPreview)
        {
            return null;
        }
        // CanPreview is taken to guarantee a content hash, which keys every cache here.
        var hash = file.ContentHash!;
        var wanted = MediaThumbnails.SizeFor(picture, pixels);
        var fallback = wanted == 320 ? 1024 : 320;
        if (_failed.Contains((hash, wanted)))
        {
            (wanted, fallback) = (fallback, wanted);
        }
        if (Find(hash, wanted) is { } held)
        {
            return held;
        }
        // The pending set stops repeated draws from starting a second load of the same thumbnail.
        if (!_failed.Contains((hash, wanted)) && _pending.Add((hash, wanted)))
        {
            _ = LoadAsync(file, wanted);
        }
        return Find(hash, fallback);
    }

    public void FrameDrawn() => _held.FrameDrawn();

    private Bitmap? Find(string hash, int size)
        => _held.Find((hash, size), key => _thumbnails.TryGet(key.Hash, key.Size));

    private async Task LoadAsync(MediaFileRecord file, int size)
    {
        var loaded = await _thumbnails.GetAsync(file, size).ConfigureAwait(false);
        // The sets and the keeper are only touched on the UI thread, so the result is handed there
        // before any bookkeeping.
        _onUiThread(() =>
        {
            var key = (file.ContentHash!, size);
            _pending.Remove(key);
            // Nothing loaded is not retried: every request for the hash would otherwise
            // queue the same doomed load again, once per owner per frame.
            if (loaded == null)
            {
                _failed.Add(key);
            }
            else
            {
                _held.Arrived(key, loaded);
            }
            // Raised on failure as well, so a drawing can redraw with the fallback size.
            Loaded?.Invoke(this, EventArgs.Empty);
        });
    }
}
