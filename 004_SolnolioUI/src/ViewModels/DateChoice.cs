using Solnolio.Core.Dates;

namespace Solnolio.UI.ViewModels;

/// <summary>One selectable calendar date.</summary>
/// <param name="Date">The day this choice represents.</param>
/// <param name="Text">The human-readable line shown in the dropdown.</param>
/// <param name="Hint">An optional second dropdown line.</param>
public sealed record DateChoice(GenDate Date, string Text, string? Hint = null)
{
    /// <summary>The day this choice represents.</summary>
    public GenDate Date { get; } = Date;

    /// <summary>True when there is a hint line to render under <see cref="Text" />.</summary>
    public bool HasHint => Hint is not null;
}
