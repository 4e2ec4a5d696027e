using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The name's fields, and the preview built from them, shared by the dialog asking about a name and that of a person.</summary>
public partial class NameFieldsViewModel : ObservableObject
{
    /// <summary>The name's parts, which may all be blank.</summary>
    public ObservableCollection<NamePartViewModel> Parts { get; } = new();

    /// <summary>The names this one may be made of, as labels, or none.</summary>
    public IReadOnlyList<string>? Choices { get; set; }

    /// <summary>The composition the name follows, for its help.</summary>
    public string? Composition { get; set; }

    /// <summary>The styles offered.</summary>
    public IReadOnlyList<string> Styles { get; set; } = [];

    /// <summary>The name's style, or none.</summary>
    [ObservableProperty]
    public partial string? Style { get; set; }

    /// <summary>What the name is called when written, if that's known.</summary>
    [ObservableProperty]
    public partial string? Preview { get; set; }

    /// <summary>Where the name is physically written, translated or transliterated.</summary>
    [ObservableProperty]
    public partial string? Rendering { get; set; }

    /// <summary>Whether the name is to include any citations.</summary>
    [ObservableProperty]
    public partial bool? IncludesFacts { get; set; }
}
