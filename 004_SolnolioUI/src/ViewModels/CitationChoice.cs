using System;

using Solnolio.Core.Records;

namespace Solnolio.UI.ViewModels;

/// <summary>A citation in the Citations tile's picker.</summary>
/// <remarks>
/// Two kinds share the list and nothing about their shape: a real citation, and the
/// stand-this-in choice that makes one.
/// </remarks>
public sealed record CitationChoice(Guid? Id, string Name, CitationRecord? Citation)
{
    /// <summary>
    /// A null Id, with a null Citation, marks the entry that creates a citation rather than naming
    /// one.
    /// </summary>
    public Guid? Id { get; } = Id;

    public CitationRecord? Citation { get; } = Citation;

    /// <summary>
    /// Name is what the picker shows as the entry's text.
    /// </summary>
    public override string ToString() => Name;
}
