namespace Solnolio.UI.ViewModels;

/// <summary>One sidebar category: its fixed ID (language-independent) and display name.</summary>
public sealed record SettingsCategory(string Id, string Name)
{
    /// <summary>
    /// Restated as a get-only property, so the record's Id cannot be set through an init accessor.
    /// </summary>
    public string Id { get; } = Id;

    public string Name { get; } = Name;

    /// <summary>
    /// Returns the name so a control showing the bare object displays it.
    /// </summary>
    public override string ToString() => Name;
}

/// <summary>One row of the tile-cache size dropdown.</summary>
public sealed record TileCacheOption(int Megabytes, string Name)
{
    public int Megabytes { get; } = Megabytes;
}
