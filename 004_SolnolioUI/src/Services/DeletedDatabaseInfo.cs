/*
 * Records one deleted database by id, former path, name and time of deletion.
 */
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Solnolio.UI.Services;

public sealed record DeletedDatabaseInfo(string Id, string OriginalPath, string Name, DateTimeOffset DeletedAt);
