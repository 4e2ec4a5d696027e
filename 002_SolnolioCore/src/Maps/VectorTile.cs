using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Solnolio.Core.Maps;

/// <summary>A decoded vector tile: its layers, in the order the tile holds them.</summary>
public sealed record VectorTile(IReadOnlyList<VectorTileLayer> Layers);

/// <summary>
/// One layer of a tile. Its features name their properties by index into <see cref="Keys"/> and
/// <see cref="Values"/>, which the layer hands to each feature.
/// </summary>
public sealed class VectorTileLayer
{
    public VectorTileLayer(string name, int extent, string[] keys, VectorTileValue[] values, VectorTileFeature[] features)
    {
        Name = name;
        Extent = extent;
        Keys = keys;
        Values = values;
        Features = features;
        foreach (var feature in features) feature.Values = values;
    }

    public string Name { get; }
    /// <summary>The side of the layer's tile-local coordinates.</summary>
    public int Extent { get; }
    public string[] Keys { get; }
    public VectorTileValue[] Values { get; }
    public VectorTileFeature[] Features { get; }

    /// <summary>The index of a property name, or -1 when no feature of the layer uses it.</summary>
    public int KeyIndex(string key) => Array.IndexOf(Keys, key);
}

/// <summary>
/// One feature: its geometry as parts of x,y pairs in tile units (one ring, line or point each)
/// and its properties as key/value index pairs in <see cref="Tags"/>.
/// </summary>
public sealed record VectorTileFeature(ulong? Id, VectorGeometryKind Kind, uint[] Tags, IReadOnlyList<int[]> Parts)
{
    internal VectorTileValue[] Values { get; set; } = [];

    /// <summary>The value of the property with this key index; false when the feature has none.</summary>
    public bool TryGet(int key, out VectorTileValue value)
    {
        for (var i = 0; key >= 0 && i + 1 < Tags.Length; i += 2)
        {
            if (Tags[i] == key && Tags[i + 1] < Values.Length)
            {
                value = Values[Tags[i + 1]];
                return true;
            }
        }
        value = default;
        return false;
    }
}

/// <summary>A property value: text, a floating number, an integer, or a boolean kept as 0 or 1.</summary>
public readonly record struct VectorTileValue(VectorValueKind Kind, string? Text, double Number, long Integer)
{
    /// <summary>The value as a number; null for text.</summary>
    public double? AsNumber => Kind switch
    {
        VectorValueKind.Number => Number,
        VectorValueKind.Integer or VectorValueKind.Boolean => Integer,
        _ => null,
    };

    public override string ToString() => Kind switch
    {
        VectorValueKind.Number => Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
        VectorValueKind.Integer => Integer.ToString(System.Globalization.CultureInfo.InvariantCulture),
        VectorValueKind.Boolean => Integer != 0 ? "true" : "false",
        _ => Text ?? "",
    };
}

/// <summary>
/// Decodes a Mapbox Vector Tile (MVT) protobuf payload.
/// </summary>
public static class VectorTileReader
{
    /// <summary>
    /// Tags with field 3 and wire type 2 are layers; every other top-level field is skipped, so
    /// unknown additions to the format do not stop the read.
    /// </summary>
    public static VectorTile Read(ReadOnlySpan<byte> data, Func<string, bool>? keepLayer = null)
    {
        var layers = new List<VectorTileLayer>();
        var reader = new ProtoReader(data);
        while (reader.Next(out var field, out var wire))
        {
            if (field == 3 && wire == 2)
            {
                var layer = ReadLayer(reader.Bytes(), keepLayer);
                if (layer is not null) layers.Add(layer);
            }
            else reader.Skip(wire);
        }
        return new VectorTile(layers);
    }

    /// <summary>
    /// Returns null when keepLayer rejects the layer's name, so a rejected layer costs only one
    /// pass over its own fields.
    /// </summary>
    private static VectorTileLayer? ReadLayer(ReadOnlySpan<byte> data, Func<string, bool>? keepLayer)
    {
        // A layer with no name field gets the empty name, and that is what keepLayer is asked
        // about.
        var name = "";
        int extent = 4096;
        var reader = new ProtoReader(data);
        // The first pass only finds the name and extent, because the filter must run before keys,
        // values and features are decoded.
        while (reader.Next(out var field, out var wire))
        {
            // Extent is clamped to at least 1, so a zero or huge varint cannot reach callers as
            // zero or a negative int.
            if (field == 1 && wire == 2) name = Encoding.UTF8.GetString(reader.Bytes());
            else if (field == 5 && wire == 0) extent = (int)Math.Clamp(reader.Varint(), 1, int.MaxValue);
            else reader.Skip(wire);
        }
        if (keepLayer is not null && !keepLayer(name)) return null;

        var keys = new List<string>();
        var values = new List<VectorTileValue>();
        var features = new List<VectorTileFeature>();
        // The second pass starts again from the layer's first byte; the name and extent fields are
        // skipped this time.
        reader = new ProtoReader(data);
        while (reader.Next(out var field, out var wire))
        {
            switch (field, wire)
            {
                case (3, 2): keys.Add(Encoding.UTF8.GetString(reader.Bytes())); break;
                case (4, 2): values.Add(ReadValue(reader.Bytes())); break;
                case (2, 2): features.Add(ReadFeature(reader.Bytes())); break;
                default: reader.Skip(wire); break;
            }
        }
        return new VectorTileLayer(name, extent, keys.ToArray(), values.ToArray(), features.ToArray());
    }

    private static VectorTileFeature ReadFeature(ReadOnlySpan<byte> data)
    {
        ulong? id = null;
        var kind = VectorGeometryKind.Unknown;
        var tags = new List<uint>();
        var geometry = new List<uint>();
        var reader = new ProtoReader(data);
        while (reader.Next(out var field, out var wire))
        {
            switch (field, wire)
            {
                case (1, 0): id = reader.Varint(); break;
                // Tags and geometry accept any wire type and leave it to Packed, which receives
                // the wire so it can take a packed or an unpacked encoding.
                case (2, _): reader.Packed(wire, tags); break;
                case (3, 0):
                    var rawKind = reader.Varint();
                    // Geometry types above 3 become Unknown rather than a value with no enum name.
                    kind = rawKind > 3 ? VectorGeometryKind.Unknown : (VectorGeometryKind)(byte)rawKind;
                    break;
                case (4, _): reader.Packed(wire, geometry); break;
                default: reader.Skip(wire); break;
            }
        }
        // Geometry is decoded only after every field is read, because the geometry type can follow
        // the commands in the stream.
        return new VectorTileFeature(id, kind, tags.ToArray(), ReadGeometry(geometry, kind));
    }

    private static VectorTileValue ReadValue(ReadOnlySpan<byte> data)
    {
        // A value message with no known field decodes as empty text; when several known fields
        // appear, the last one wins.
        var value = new VectorTileValue(VectorValueKind.Text, "", 0, 0);
        var reader = new ProtoReader(data);
        while (reader.Next(out var field, out var wire))
        {
            value = (field, wire) switch
            {
                (1, 2) => new VectorTileValue(VectorValueKind.Text, Encoding.UTF8.GetString(reader.Bytes()), 0, 0),
                (2, 5) => new VectorTileValue(VectorValueKind.Number,
                    null, BitConverter.Int32BitsToSingle((int)reader.Fixed32()), 0),
                (3, 1) => new VectorTileValue(VectorValueKind.Number,
                    null, BitConverter.Int64BitsToDouble((long)reader.Fixed64()), 0),
                (4, 0) => new VectorTileValue(VectorValueKind.Integer, null, 0, (long)reader.Varint()),
                (5, 0) => new VectorTileValue(VectorValueKind.Integer, null, 0, (long)reader.Varint()),
                (6, 0) => new VectorTileValue(VectorValueKind.Integer, null, 0, ProtoReader.Unzig(reader.Varint())),
                (7, 0) => new VectorTileValue(VectorValueKind.Boolean, null, 0, reader.Varint() != 0 ? 1 : 0),
                _ => Skipped(ref reader, wire, value),
            };
        }
        return value;
    }

    private static VectorTileValue Skipped(ref ProtoReader reader, int wire, VectorTileValue value)
    {
        reader.Skip(wire);
        return value;
    }

    /// <summary>
    /// The MVT geometry command stream: MoveTo/LineTo/ClosePath over a cursor, coordinates
    /// zigzag-relative to the previous point. Multipoints come out as one "ring" per point.
    /// </summary>
    private static List<int[]> ReadGeometry(List<uint> commands, VectorGeometryKind kind)
    {
        var rings = new List<int[]>();
        var current = new List<int>();
        int x = 0, y = 0;
        for (var i = 0; i < commands.Count;)
        {
            var c = commands[i++];
            var id = c & 7u;
            var count = (int)(c >> 3);
            // ClosePath is command 7; the ring's first point is not repeated, so the stored ring
            // stays open.
            if (id == 7) continue;                                  // ClosePath carries no coordinates
            // The 2L keeps the bounds check from overflowing int when count is near 2^29; a short
            // stream throws instead of reading past the end.
            if (id is not (1 or 2) || i + 2L * count > commands.Count)
                throw new InvalidDataException("A vector tile has a geometry it cannot read.");
            for (int n = 0; n < count; n++)
            {
                x += ProtoReader.Unzig32(commands[i++]);
                y += ProtoReader.Unzig32(commands[i++]);
                // Each MoveTo starts a new ring, so a MoveTo with count 3 gives three one-point
                // rings.
                if (id == 1 && current.Count > 0) { rings.Add(current.ToArray()); current.Clear(); }
                current.Add(x); current.Add(y);
                // A point feature closes a ring after each pair. For example, a MoveTo with count
                // 2 and zigzag pairs (4,6),(2,1) gives [2,3] and [3,2], because the cursor carries
                // between points.
                if (kind == VectorGeometryKind.Point) { rings.Add(current.ToArray()); current.Clear(); }
            }
        }
        if (current.Count > 0) rings.Add(current.ToArray());
        return rings;
    }
}

/// <summary>Minimal reader over a protobuf message: field/wire iteration, varints, fixed and packed.</summary>
internal ref partial struct ProtoReader(ReadOnlySpan<byte> data)
{
    private readonly ReadOnlySpan<byte> _data = data;
    private int _at = 0;

    /// <summary>The next field's number and wire type; false at the end of the message.</summary>
    public bool Next(out int field, out int wire)
    {
        field = wire = 0;
        if (_at >= _data.Length) return false;
        var key = Varint();
        field = (int)(key >> 3);
        wire = (int)(key & 7);
        return true;
    }

    public ulong Varint()
    {
        ulong value = 0;
        for (var shift = 0; shift < 64; shift += 7)
        {
            var b = Take(1)[0];
            value |= (ulong)(b & 0x7F) << shift;
            if (b < 0x80) return value;
        }
        throw new InvalidDataException("A vector tile has a number it cannot read.");
    }

    /// <summary>A length-delimited field's bytes.</summary>
    public ReadOnlySpan<byte> Bytes()
    {
        var length = Varint();
        if (length > int.MaxValue) throw new InvalidDataException("A vector tile has a field longer than itself.");
        return Take((int)length);
    }

    /// <summary>Varints, packed in one length-delimited field (wire 2) or given one at a time (wire 0).</summary>
    public void Packed(int wire, List<uint> into)
    {
        if (wire == 0) { into.Add((uint)Varint()); return; }
        if (wire != 2) throw new InvalidDataException("A vector tile has a field it cannot read.");
        var packed = new ProtoReader(Bytes());
        while (packed._at < packed._data.Length) into.Add((uint)packed.Varint());
    }

    private ReadOnlySpan<byte> Take(int count)
    {
        if (count < 0 || count > _data.Length - _at) throw new InvalidDataException("A vector tile ends too soon.");
        var taken = _data.Slice(_at, count);
        _at += count;
        return taken;
    }

    public uint Fixed32() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
    public ulong Fixed64() => BinaryPrimitives.ReadUInt64LittleEndian(Take(8));

    public void Skip(int wire)
    {
        switch (wire)
        {
            case 0: Varint(); break;
            case 1: Take(8); break;
            case 2: Bytes(); break;
            case 5: Take(4); break;
            default: throw new InvalidDataException("A vector tile has a field it cannot read.");
        }
    }

    /// <summary>
    /// Zigzag decoding maps 0,1,2,3 to 0,-1,1,-2; for example, 5 becomes -3.
    /// </summary>
    public static long Unzig(ulong value) => (long)(value >> 1) ^ -((long)value & 1);
    public static int Unzig32(uint value) => (int)(value >> 1) ^ -((int)value & 1);
}
