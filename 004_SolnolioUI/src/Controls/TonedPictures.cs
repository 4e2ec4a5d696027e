using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Solnolio.Core.Media;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;

namespace Solnolio.UI.Controls;

// Colour treatment for pictures, done on the pixels away from the UI thread. Avalonia holds the
// pixels; Solnolio.Core says what each one does (Media.PictureTones).
public static class TonedPictures
{
    private delegate T PixelReader<out T>(ReadOnlySpan<byte> pixels, int width, int height, int stride);

    // One entry per picture, shared by every use of it. An entry makes each treatment once and keeps
    // the last few it made; the work is done by whichever use wants it first, and the rest wait.
    private static readonly ConditionalWeakTable<Bitmap, Entry> Entries = new();

    private sealed class Entry
    {
        // What has been made — the treatment and what it made, the most recently used last.
        public readonly List<(PictureAdjustment Key, Bitmap? Bitmap)> Made = new();
        public PictureAdjustment? Making;
        public PictureAdjustment? Next;
        public readonly List<Action> Waiting = new();
        public bool? IsColour;
        public bool Checking;

        public void Wait(Action ready)
        {
            // The same callback waiting on several treatments is called once per Done.
            if (!Waiting.Contains(ready)) Waiting.Add(ready);
        }

        public void Done()
        {
            // Copied and cleared first, so a callback that asks again adds to a fresh list.
            var ready = Waiting.ToArray();
            Waiting.Clear();
            foreach (var picture in ready) picture();
        }

        // A treatment asked for again is moved to the back, so it is the last to be thrown out.
        public bool TryGet(PictureAdjustment adjustment, out Bitmap? bitmap)
        {
            var index = Made.FindIndex(m => m.Key == adjustment);
            if (index < 0)
            {
                bitmap = null;
                return false;
            }

            (PictureAdjustment Key, Bitmap? Bitmap) found = Made[index];
            Made.RemoveAt(index);
            Made.Add(found);
            bitmap = found.Bitmap;
            return true;
        }

        public void Keep(PictureAdjustment adjustment, Bitmap? bitmap)
        {
            Made.Add((adjustment, bitmap));
            // At most three treatments are kept per picture; the least recently used goes first.
            if (Made.Count > 3) Made.RemoveAt(0);
        }
    }

    public static Bitmap? Shown(Bitmap source, PictureAdjustment own, PictureTone? look, Action ready)
    {
        var adjustment = own;
        if (look is { } position)
        {
            // Whether the picture is in colour is only asked when a look puts a tone on a picture
            // that has none of its own.
            var drain = position != PictureTone.None && own.Tone == PictureTone.None ? IsColour(source, ready) : null;
            var tone = PictureTones.ForPersonPicture(own.Tone, position, drain);
            // No tone yet (such as while colour is unknown) returns null, the same as still
            // making.
            if (tone is not { } tones) return null;
            adjustment = own with { Tone = tones };
        }

        return Adjusted(source, adjustment, ready);
    }

    public static Bitmap? Adjusted(Bitmap source, PictureAdjustment adjustment, Action ready)
    {
        // No treatment means the source itself, with no entry made for it.
        if (adjustment.IsNone) return source;

        var entry = Entries.GetOrCreateValue(source);
        // A null made bitmap records a failed treatment; the source is shown instead, and it is
        // not retried while it stays among the kept ones.
        if (entry.TryGet(adjustment, out var made)) return made ?? source;

        entry.Wait(ready);
        if (entry.Making is null) Make(source, entry, adjustment);
        // Asked for again while another is being made: the latest wins.
        else entry.Next = entry.Making != adjustment ? adjustment : null;
        return null;
    }

    public static bool? IsColour(Bitmap source, Action ready)
    {
        var entry = Entries.GetOrCreateValue(source);
        if (entry.IsColour is { } is_colour) return is_colour;

        entry.Wait(ready);
        if (!entry.Checking)
        {
            entry.Checking = true;
            Task.Run(() => WithPixels(source, PictureTones.IsColour)).ContinueWith(done =>
                Dispatcher.UIThread.Post(() =>
                {
                    entry.Checking = false;
                    // Not worked: treated as colour.
                    entry.IsColour = !done.IsCompletedSuccessfully || done.Result;
                    entry.Done();
                }),
                TaskScheduler.Default);
        }

        return null;
    }

    // The levels to widen the contrast by, read from the pixels rather than set. Zero where the
    // pixels can't be read.
    public static async Task<(double Shadows, double Highlights)> AutoContrastAsync(Bitmap source, MediaDisplay display)
    {
        try
        {
            return await Task.Run(() => WithPixels(source, (pixels, width, height, stride) =>
                PictureTones.AutoContrast(pixels, width, height, stride, display))).ConfigureAwait(false);
        }
        catch (Exception e) when (e is NotSupportedException or InvalidOperationException or ArgumentException)
        {
            return (0, 0);
        }
    }

    private static void Make(Bitmap source, Entry entry, PictureAdjustment adjustment)
    {
        // Set before the task starts, so further requests in the meantime go to Next.
        entry.Making = adjustment;
        Task.Run(() => MakeAdjusted(source, adjustment)).ContinueWith(done =>
            Dispatcher.UIThread.Post(() =>
            {
                entry.Making = null;
                // Kept even when the task failed, as null, so the same treatment is not made
                // again.
                entry.Keep(adjustment, done.IsCompletedSuccessfully ? done.Result : null);
                var next = entry.Next;
                if (next is { } pending)
                {
                    entry.Next = null;
                    // A pending treatment already kept is not made again.
                    if (!entry.TryGet(pending, out _)) Make(source, entry, pending);
                }

                // Called after any next Make has started, so waiting uses that ask again find
                // Making set and do not start a second one.
                entry.Done();
            }),
            TaskScheduler.Default);
    }

    // Copies the picture's pixels out once and hands them to the reader.
    private static T WithPixels<T>(Bitmap source, PixelReader<T> read)
    {
        using var copy = Copy(source);
        using var locked = copy.Lock();
        var size = locked.Size;
        // Sized by RowBytes, not width times four, so padded rows copy whole; the reader gets the
        // stride.
        var pixels = new byte[locked.RowBytes * size.Height];
        Marshal.Copy(locked.Address, pixels, 0, pixels.Length);
        return read(pixels, size.Width, size.Height, locked.RowBytes);
    }

    internal static Bitmap MakeAdjusted(Bitmap source, PictureAdjustment adjustment)
    {
        var made = Copy(source);
        using var locked = made.Lock();
        var address = locked.Address;
        var stride = locked.RowBytes;
        var width = locked.Size.Width;
        // One row at a time. The buffer is per task, not shared, since rows are worked on in parallel.
        Parallel.For(0, locked.Size.Height, () => new byte[width * 4], (y, _, row) =>
        {
            var at = address + (nint)y * stride;
            Marshal.Copy(at, row, 0, row.Length);
            PictureTones.Apply(row, width, 1, row.Length, adjustment);
            Marshal.Copy(row, 0, at, row.Length);
            return row;
        }, _ => { });
        return made;
    }

    private static WriteableBitmap Copy(Bitmap source)
    {
        // Always Bgra8888 premultiplied, whatever the source's format, so the readers see one
        // layout.
        var copy = new WriteableBitmap(source.PixelSize, source.Dpi, PixelFormat.Bgra8888, AlphaFormat.Premul);
        try
        {
            using var locked = copy.Lock();
            source.CopyPixels(locked);
            return copy;
        }
        catch
        {
            // Disposed only on failure; on success the caller owns the copy.
            copy.Dispose();
            throw;
        }
    }
}
