using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

/// <summary>The dialog adding a new person: their name, sex, birth and age.</summary>
public partial class NewPersonDialogViewModel : PersonFieldsDialogViewModel
{
    /// <summary>The name, spread over its parts.</summary>
    public NameFieldsViewModel Name { get; set; } = new();

    /// <summary>Whether their sex is guessed rather than asked.</summary>
    [ObservableProperty]
    public partial bool SexIsGuessed { get; set; }

    /// <summary>How they were born, when a choice is to be made.</summary>
    public IReadOnlyList<TreeChoice<BornAs>> BornChoices { get; set; } = [];

    /// <summary>How they were born.</summary>
    [ObservableProperty]
    public partial TreeChoice<BornAs>? SelectedBornAs { get; set; }

    /// <summary>Whether the Date of Birth is one's to give.</summary>
    [ObservableProperty]
    public partial bool ShowsBirthDate { get; set; }

    /// <summary>The Date of Birth.</summary>
    public DateFieldViewModel Birth { get; set; } = new();

    /// <summary>Whether to ask an age rather than dates.</summary>
    [ObservableProperty]
    public partial bool ShowsAge { get; set; }

    /// <summary>The age asked, as the user typed it.</summary>
    [ObservableProperty]
    public partial string? Age { get; set; }

    /// <summary>Whether the help about <see cref="Age" /> is a warning.</summary>
    [ObservableProperty]
    public partial bool AgeHelpIsWarning { get; set; }

    /// <summary>What to say about <see cref="Age" />, when there is something.</summary>
    [ObservableProperty]
    public partial string? AgeHelp { get; set; }

    /// <summary>Whether there is something to say about <see cref="Age" />.</summary>
    [ObservableProperty]
    public partial bool HasAgeHelp { get; set; }

    /// <summary>The birth place.</summary>
    public PlaceFieldViewModel BirthPlace { get; set; } = new();
}
