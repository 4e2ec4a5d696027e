using System.Text;

namespace Solnolio.Core.Maps;

/// <summary>
/// One shape of the world map drawn under every map: its rings as flat x,y lists in the 0 to 1
/// world space, and the rectangle around them.
/// </summary>
public sealed record BaseMapShape(IReadOnlyList<float[]> Rings, WorldRect Bounds);

/// <summary>
/// The small world map shipped with the program: land, lakes and country borders. Read from a
/// plain binary file: the tag "SBMP", a version (1), then land, lakes and borders, each a count
/// of shapes, each shape a count of rings, each ring a count of points and that many x,y pairs
/// of 32-bit floats, all little-endian.
/// </summary>
public sealed record BaseMap(IReadOnlyList<BaseMapShape> Land, IReadOnlyList<BaseMapShape> Lakes, IReadOnlyList<BaseMapShape> Borders)
{
    public static BaseMap Empty { get; } = new([], [], []);

    public static BaseMap Read(Stream stream)
    {
        using BinaryReader reader = new(stream, Encoding.ASCII, leaveOpen: true);
        if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "SBMP" || reader.ReadUInt16() != 1)
            throw new InvalidDataException("Not a base map.");
        return new BaseMap(Shapes(reader), Shapes(reader), Shapes(reader));
    }

    private static List<BaseMapShape> Shapes(BinaryReader reader)
    {
        var shapes = new List<BaseMapShape>();
        for (int count = reader.ReadInt32(), i = 0; i < count; i++)
        {
            var rings = new List<float[]>();
            for (int ringCount = reader.ReadInt32(), j = 0; j < ringCount; j++)
            {
                var points = reader.ReadInt32();
                if (points < 2 || points > 10_000_000) throw new InvalidDataException("A base map ring cannot be read.");
                var ring = new float[points * 2];
                for (var k = 0; k < ring.Length; k++) ring[k] = reader.ReadSingle();
                rings.Add(ring);
            }
            // A shape with no rings has nothing to draw and is left out.
            var corners = rings.SelectMany(r => Enumerable.Range(0, r.Length / 2).Select(k => new WorldPoint(r[2 * k], r[2 * k + 1])));
            if (WorldRect.Around(corners) is { } bounds) shapes.Add(new BaseMapShape(rings, bounds));
        }
        return shapes;
    }
}
