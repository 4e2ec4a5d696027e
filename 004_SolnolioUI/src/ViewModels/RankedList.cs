using System.Collections.Generic;

namespace Solnolio.UI.ViewModels;

/// <summary>A ranked list: its title, an optional help line, and its rows.</summary>
public sealed record RankedList(string Title, string? Help, IReadOnlyList<ShareRow> Rows)
{
    /// <summary>Whether the list has a help line.</summary>
    public bool HasHelp => Help is not null;

    /// <summary>Whether the list has no rows.</summary>
    public bool IsEmpty => Rows.Count == 0;
}
