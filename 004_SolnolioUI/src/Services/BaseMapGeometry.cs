using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Solnolio.Core.Maps;
using Avalonia;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;

namespace Solnolio.UI.Services;

/// <summary>One shape's geometry with the bounds its children are culled against.</summary>
public sealed record BaseMapPart(Geometry Geometry, WorldRect Bounds);

/// <summary>
/// The built world, one group per style so each keeps its own brush.
/// </summary>
public sealed record BaseMapGeometry(
    IReadOnlyList<BaseMapPart> Land, IReadOnlyList<BaseMapPart> Lakes, IReadOnlyList<BaseMapPart> Borders);

/// <summary>
/// The one built copy of the world, shared by every map. The asset is read at most once and off
/// the UI thread; the first caller starts the load and the rest wait on the same result.
/// <see cref="Current"/> is null until it lands, and the caller's callback runs once it does so the
/// renderers can redraw.
/// </summary>
public static class BaseMapSource
{
    private static readonly Uri Asset = new("avares://Solnolio.UI/Assets/Maps/basemap.bin");
    private static readonly object Lock = new();
    private static readonly List<Action> Waiting = new();
    private static Task? _loading;

    /// <summary>Null until the world has been built; then callers should read <see cref="Current"/>.</summary>
    public static BaseMapGeometry? Get(Action loaded)
    {
        // The check and the registration share one lock with Built, so a callback is either
        // answered here or queued before the list is drained, never lost.
        lock (Lock)
        {
            if (Current is { } ready)
            {
                return ready;
            }

            Waiting.Add(loaded);
            // Only the first caller starts the read; later callers just queue their callback
            // behind the same task.
            _loading ??= Task.Run(Load);
            return null;
        }
    }

    /// <summary>The built world, or null while it is still loading.</summary>
    public static BaseMapGeometry? Current { get; private set; }

    private static void Load()
    {
        BaseMap map;
        try
        {
            using var stream = AssetLoader.Open(Asset);
            map = BaseMap.Read(stream);
        }
        catch (Exception error) when (error is IOException or InvalidDataException)
        {
            // A broken asset should leave the maps plain rather than unusable.
            map = BaseMap.Empty;
        }

        // Geometry is built on the UI thread, so the result is posted there; Background priority
        // keeps it behind input and layout.
        Dispatcher.UIThread.Post(() => Built(map), DispatcherPriority.Background);
    }

    private static void Built(BaseMap map)
    {
        var geometry = new BaseMapGeometry(
            Build(map.Land, filled: true), Build(map.Lakes, filled: true), Build(map.Borders, filled: false));

        // Callbacks are copied and run outside the lock, so one that calls Get again finds Current
        // set instead of blocking.
        List<Action> notify;
        lock (Lock)
        {
            Current = geometry;
            notify = Waiting.ToList();
            Waiting.Clear();
        }

        foreach (var callback in notify)
        {
            callback();
        }
    }

    private static List<BaseMapPart> Build(IReadOnlyList<BaseMapShape> shapes, bool filled)
    {
        var parts = new List<BaseMapPart>(shapes.Count);
        foreach (var shape in shapes)
        {
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // Even-odd, because only that rule draws a lake hole out of the body it sits in.
                context.SetFillRule(FillRule.EvenOdd);
                foreach (var ring in shape.Rings)
                {
                    // Ring values are scaled by 4096, so a stored 0.5 lands at 2048 in map space.
                    context.BeginFigure(new Point(ring[0] * 4096d, ring[1] * 4096d), filled);
                    // A ring is a flat x,y list: the first pair opens the figure and each later
                    // pair adds one line.
                    for (var i = 2; i < ring.Length; i += 2)
                    {
                        context.LineTo(new Point(ring[i] * 4096d, ring[i + 1] * 4096d));
                    }

                    // Borders are left open so a line is not drawn back to the first point.
                    context.EndFigure(filled);
                }
            }

            parts.Add(new BaseMapPart(geometry, shape.Bounds));
        }

        return parts;
    }
}
