using Solnolio.Core.Media;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// One checkbox of the media filters, with how many items it would show.
/// </summary>
public sealed partial class MediaTypeFilter : ViewModelBase
{
    public MediaTypeFilter(string type, int count)
    {
        Type = type;
        // The name is fixed when the checkbox is made, and so is the count, which does not follow
        // later changes to the items.
        Name = MediaTypes.PluralName(type);
        Count = count;
    }

    /// <summary>The type's value in the database.</summary>
    public string? Type { get; }

    public string Name { get; }

    public int Count { get; }

    /// <summary>
    /// Checking the box only sets this flag; any filtering is left to whoever holds the filters.
    /// </summary>
    [ObservableProperty] private bool _isChecked;
}
