using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog for a name — what it is called, in which language, with its citations.</summary>
public partial class NameDialogViewModel : ObservableObject
{
    /// <summary>The name's fields.</summary>
    public NameFieldsViewModel Fields { get; set; } = new();

    /// <summary>Whether the name has been written out.</summary>
    [ObservableProperty]
    public partial bool ShowsText { get; set; }

    /// <summary>The name as written out.</summary>
    [ObservableProperty]
    public partial string? Text { get; set; }

    /// <summary>Whether the name is spelled in a named language.</summary>
    [ObservableProperty]
    public partial bool ShowsLanguage { get; set; }

    /// <summary>The language the name is spelled in.</summary>
    [ObservableProperty]
    public partial string? Language { get; set; }

    /// <summary>Whether the name concerns a stretch of time.</summary>
    [ObservableProperty]
    public partial bool ShowsDate { get; set; }

    /// <summary>The stretch of time it concerns.</summary>
    public DateFieldViewModel Period { get; set; } = new();

    /// <summary>Whether the name has citations on its own.</summary>
    [ObservableProperty]
    public partial bool HasCitations { get; set; }

    /// <summary>Its citations, on its own.</summary>
    public FactCitationsViewModel Citations { get; set; } = new();

    /// <summary>Whether the name is the person's preferred one.</summary>
    [ObservableProperty]
    public partial bool IsPreferred { get; set; }

    /// <summary>Whether the preferred name can be changed; when it can't, <see cref="PreferredHelp" /> says why.</summary>
    [ObservableProperty]
    public partial bool CanChangePreferred { get; set; } = true;

    /// <summary>Why the preferred name can't be changed, when that is so.</summary>
    [ObservableProperty]
    public partial string? PreferredHelp { get; set; }

    /// <summary>Command removing the name.</summary>
    public IRelayCommand? DeleteCommand { get; set; }

    /// <summary>Whether it's an existing name being edited.</summary>
    [ObservableProperty]
    public partial bool IsEdit { get; set; }

    /// <summary>Whether the name can be removed at all.</summary>
    [ObservableProperty]
    public partial bool CanDelete { get; set; } = true;
}
