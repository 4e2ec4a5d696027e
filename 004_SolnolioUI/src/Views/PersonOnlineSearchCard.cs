using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

/// <summary>The person page's online-search card: a site, what to search it with, and the search.</summary>
public partial class PersonOnlineSearchCard : UserControl
{
    public PersonOnlineSearchCard()
    {
        InitializeComponent();
        ChoiceRows.ItemTemplate = new FuncDataTemplate<OnlineSearchChoiceGroup>((_, _) => PersonView.BuildOnlineSearchChoiceRow());
        ValueRows.ItemTemplate = new FuncDataTemplate<OnlineSearchValueRow>((_, _) => PersonView.BuildOnlineSearchRow());
    }

    /// <summary>Opens the filled-in search in the browser.</summary>
    private async void OnOnlineSearch(object? sender, RoutedEventArgs e)
    {
        if (DataContext is PersonSectionViewModel section)
            await WebLinks.OpenAsync(this, section.Page.OnlineSearch.Address());
    }
}
