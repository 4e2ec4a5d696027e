using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.Services;
using Avalonia.Media;

namespace Solnolio.UI.ViewModels;

/// <summary>One active condition of the people filter, with the filter that remains without it.</summary>
public sealed record PeopleFilterChip(string Text, IBrush? Dot, PeopleFilter Without)
{
    /// <summary>The filter with this condition taken out.</summary>
    public PeopleFilter Without { get; } = Without;

    /// <summary>Whether <see cref="Dot"/> is set. A brush is no property for the template to test.</summary>
    public bool HasDot => Dot is not null;

    /// <summary>The tooltip of the chip's remove button.</summary>
    public string RemoveTip => Texts.People.RemoveFromFilter(Text);
}
