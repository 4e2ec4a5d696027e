/*
 * Declares byte-sized enums for a map tile's image or vector format, a vector feature's geometry
 * and the type of an attribute value.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO.Compression;
using System.Runtime.CompilerServices;

namespace Solnolio.Core.Maps;

public enum PmTilesTileType : byte { Unknown=0, VectorTile=1, Png=2, Jpeg=3, Webp=4, Avif=5 }

public enum VectorGeometryKind : byte { Unknown=0, Point=1, Line=2, Polygon=3 }
public enum VectorValueKind : byte { Text=0, Number=1, Integer=2, Boolean=3 }
