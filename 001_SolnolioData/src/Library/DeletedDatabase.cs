using System;
using System.Dynamic;
using Solnolio.Core;

namespace Solnolio.Data.Library;

/// <summary>An item in the deleted area of <see cref="DatabaseLibrary"/>.</summary>
public sealed record DeletedDatabase(string Folder, string OriginalPath, string Name, DateTimeOffset DeletedAt);
