using System;

namespace Solnolio.UI.Services;

/// <summary>One open document, as its own window tells the host about it.</summary>
/// <param name="Path">The file's location on disk.</param>
/// <param name="Name">The tree's name.</param>
/// <param name="TreeId">The tree's identifier.</param>
public sealed record OpenDatabaseInfo(string Path, string Name, Guid TreeId);
