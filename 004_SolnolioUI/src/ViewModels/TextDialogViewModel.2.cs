using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog showing one text.</summary>
public partial class TextDialogViewModel : ObservableObject
{
    /// <summary>What the text box is.</summary>
    [ObservableProperty]
    public partial string? Label { get; set; }

    /// <summary>The text.</summary>
    [ObservableProperty]
    public partial string? Text { get; set; }

    /// <summary>Extra guidance (an error).</summary>
    [ObservableProperty]
    public partial string? Help { get; set; }

    /// <summary>Whether there's a folder.</summary>
    [ObservableProperty]
    public partial bool HasFolder { get; set; }

    /// <summary>The folder the text is naming.</summary>
    [ObservableProperty]
    public partial string? Folder { get; set; }

    /// <summary>The folder picker, or null when the text is given directly.</summary>
    public IAsyncRelayCommand? PickFolderCommand { get; set; }
}
