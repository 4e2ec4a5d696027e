namespace Solnolio.UI.Services;

/// <summary>Holds, a frame at a time, the images that were on the screen in the frame before,
/// so that the scaling layers can keep showing them until their new ones are ready,
/// instead of blinking out in between. After the frame, what was not asked for is dropped.</summary>
public sealed class FrameKeeper<TKey, TValue> where TValue : class
{
    /// <summary>
    /// Two dictionaries swapped each frame: _kept is last frame's set plus arrivals, _drawn fills
    /// up during the current frame.
    /// </summary>
    private Dictionary<TKey, TValue> _kept = [];
    private Dictionary<TKey, TValue> _drawn = [];

    /// <summary>The value to draw for key. What was already drawn in this frame comes first,
    /// then whatever was kept, so that nothing blinks under the scaling; after that,
    /// whatever there is elsewhere (null, if there is nothing), and keep it.</summary>
    public TValue? Find(TKey key, Func<TKey, TValue?> elsewhere)
    {
        if (_drawn.TryGetValue(key, out var drawn))
        {
            return drawn;
        }
        // A kept value is preferred over elsewhere, so a stale image is shown rather than nothing
        // while its replacement is pending.
        var value = _kept.TryGetValue(key, out var kept) ? kept : elsewhere(key);
        // Null is not stored, so a key with no value is asked of elsewhere again on its next Find.
        if (value is not null)
        {
            _drawn[key] = value;
        }
        return value;
    }

    /// <summary>A value has arrived and may be kept into the next frame.</summary>
    public void Arrived(TKey key, TValue value) => _kept[key] = value;

    /// <summary>The frame is drawn: what was drawn is what is held now, and what was not,
    /// is dropped. The buffers are swapped, not dropped one at a time.</summary>
    public void FrameDrawn()
    {
        (_kept, _drawn) = (_drawn, _kept);
        // Clearing the new _drawn drops everything last frame held but this frame did not draw,
        // including arrivals never looked up.
        _drawn.Clear();
    }
}
