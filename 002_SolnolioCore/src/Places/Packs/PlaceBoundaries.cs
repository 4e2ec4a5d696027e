/*
 * Decodes a compact binary format of division boundary shapes into BoundarySet objects, and loads
 * each such file embedded in the assembly. Read walks nested counts: sets, then areas per set,
 * polygons per area, rings per polygon and points per ring. Text and Varint are the low-level
 * decoders it calls, and ReadBuiltIn hands each matching resource stream to Read.
 */
namespace Solnolio.Core.Places.Packs;

using Solnolio.Core.Maps;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

public static class PlaceBoundaries
{
    public static IReadOnlyList<BoundarySet> Read(Stream stream)
    {
        using BinaryReader reader = new(stream, Encoding.UTF8, leaveOpen: true);

        // The stream must start with a four-byte ASCII signature and then a version of exactly 1,
        // or it is rejected before any set is read.
        if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "AETB")
        {
            throw new InvalidDataException("Not a boundary file.");
        }

        ushort version = reader.ReadUInt16();

        if (version != 1)
        {
            throw new InvalidDataException($"Boundary file version {version} is not known.");
        }

        List<BoundarySet> sets = new();

        // The set count is one byte, so a file holds at most 255 sets; strings read by Text are
        // likewise limited to 255 UTF-8 bytes.
        for (int setCount = reader.ReadByte(), i = 0; i < setCount; i++)
        {
            string packId = Text(reader);
            int version2 = reader.ReadInt32();
            Dictionary<string, DivisionArea> areas = new(StringComparer.Ordinal);

            for (uint areaCount = reader.ReadUInt32(), j = 0; j < areaCount; j++)
            {
                string id = Text(reader);

                // Centres are fixed-point integers scaled by 100000, so 5123456 becomes 51.23456
                // degrees.
                GeoPoint centre = new(reader.ReadInt32() / 100000.0, reader.ReadInt32() / 100000.0);
                List<IReadOnlyList<IReadOnlyList<GeoPoint>>> polygons = new();

                for (int polygonCount = reader.ReadUInt16(), polygon = 0; polygon < polygonCount; polygon++)
                {
                    List<IReadOnlyList<GeoPoint>> holed = new();

                    for (int ring = 0, ringCount = reader.ReadUInt16(); ring < ringCount; ring++)
                    {
                        GeoPoint[] points = new GeoPoint[(int)reader.ReadUInt32()];
                        // Points are delta-coded with running totals that restart at zero for each
                        // ring, so deltas 5123456 then -20 give 51.23456 and then 51.23436.
                        long latitude = 0, longitude = 0;

                        for (int k = 0; k < points.Length; k++)
                        {
                            latitude += Varint(reader);
                            longitude += Varint(reader);
                            points[k] = new GeoPoint(latitude / 100000.0, longitude / 100000.0);
                        }

                        holed.Add(points);
                    }

                    polygons.Add(holed);
                }

                // A repeated area id within one set replaces the earlier area.
                areas[id] = new DivisionArea(centre, polygons);
            }

            sets.Add(new BoundarySet(packId, version2, areas));
        }

        return sets;
    }

    public static IReadOnlyDictionary<string, IReadOnlyList<BoundarySet>> ReadBuiltIn()
    {
        Assembly assembly = typeof(PlaceBoundaries).Assembly;
        Dictionary<string, IReadOnlyList<BoundarySet>> result = new(StringComparer.OrdinalIgnoreCase);

        foreach (string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Solnolio.Core.Places.Packs.", StringComparison.Ordinal) && n.EndsWith(".boundaries.bin", StringComparison.Ordinal)))
        {
            using Stream stream = assembly.GetManifestResourceStream(name) ?? throw new InvalidDataException($"Missing resource {name}.");
            // The key is the resource name with its prefix and suffix cut off, and lookups ignore
            // case.
            result[name["Solnolio.Core.Places.Packs.".Length..^".boundaries.bin".Length]] = Read(stream);
        }

        return result;
    }

    private static string Text(BinaryReader reader) => Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadByte()));

    /// <summary>
    /// Reads 7 bits per byte, lowest bits first, until a byte without the high bit, then
    /// zigzag-decodes, so raw 3 gives -2 and raw 4 gives 2.
    /// </summary>
    private static long Varint(BinaryReader reader)
    {
        ulong raw = 0;

        for (int shift = 0; ; shift += 7)
        {
            byte b = reader.ReadByte();
            raw |= (ulong)(b & 0x7f) << shift;
            if ((b & 0x80) == 0) break;
        }

        return (long)(raw >> 1) ^ -(long)(raw & 1);
    }
}
