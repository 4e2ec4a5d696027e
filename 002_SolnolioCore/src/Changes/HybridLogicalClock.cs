namespace Solnolio.Core.Changes;

public sealed class HybridLogicalClock
{
    private readonly Func<long> _wallClockMilliseconds;
    private readonly System.Threading.Lock _gate = new();
    private long _last;

    /// <summary>
    /// Passing the last issued value on restart keeps new stamps above everything issued before.
    /// </summary>
    public HybridLogicalClock(long last = 0, Func<long>? wallClockMilliseconds = null)
    {
        _last = last;
        _wallClockMilliseconds = wallClockMilliseconds
                                 ?? (() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
    }

    // One long so it sorts and compares as a number: milliseconds up top, a counter — enough for any plausible burst — squeezed into 16 bits underneath.
    public long Next()
    {
        using var _ = _gate.EnterScope();
        // Shifting 16 bits leaves room for 65536 ticks per millisecond before the value runs into
        // the next millisecond.
        long wall = _wallClockMilliseconds() << 16;
        // Never goes backwards or repeats: if the wall clock stalls or steps back, the counter in
        // the low 16 bits just increments.
        _last = Math.Max(wall, _last + 1);
        return _last;
    }

    /// <summary>
    /// Drops the counter bits, so 1000 &lt;&lt; 16 | 5 gives 1000.
    /// </summary>
    public static long ToUnixMilliseconds(long hlc) => hlc >> 16;
}
