namespace Solnolio.UI.ViewModels;

/// <summary>
/// A labelled choice for a family-tree chart's combo boxes, with a tooltip.
/// </summary>
/// <remarks>
/// These wrap engine values rather than copying them: the labelled choice
/// list <i>is</i> the combo-box list.
/// </remarks>
public abstract record TreeOption(string Name, string? Tip = null);

/// <summary>A labelled choice that carries its engine value.</summary>
public sealed record TreeChoice<T>(T Value, string Name, string? Tip = null) : TreeOption(Name, Tip)
{
    /// <summary>
    /// Redeclared as get-only so the carried value is fixed once the choice is made.
    /// </summary>
    public T Value { get; } = Value;
}
