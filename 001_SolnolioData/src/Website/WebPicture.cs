/*
 * Carries image bytes with their pixel size and a PNG flag.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace Solnolio.Data.Website;

public sealed record WebPicture(byte[] Bytes, int Width, int Height, bool IsPng);
