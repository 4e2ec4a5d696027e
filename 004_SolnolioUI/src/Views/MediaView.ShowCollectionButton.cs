/*
 * Builds an outlined button that runs a command from the enclosing UserControl's view model, while
 * its parameter, accessible name and label bind to the button's own data context.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MediaView : UserControl
{
    private static Button BuildShowCollectionButton()
    {
        var button = new Button
        {
            Margin = new Thickness(0, 6, 6, 0),
            Padding = new Thickness(10, 3, 10, 3)
        };
        button.Classes.Add("outlined");

        // The relative lookup reaches the nearest UserControl ancestor's DataContext, because the
        // button's own context supplies Id and Name instead.
        button.Bind(Button.CommandProperty, new Binding($"DataContext.{nameof(MediaViewModel.ShowCollectionCommand)}")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(UserControl)
            }
        });
        // The context's Id tells the shared command which entry was clicked.
        button.Bind(Button.CommandParameterProperty, new Binding("Id"));
        ToolTip.SetTip(button, Texts.Media.ShowCollectionTip);
        button.Bind(AutomationProperties.NameProperty, new Binding("ShowName"));

        var text = new TextBlock();
        text.Bind(TextBlock.TextProperty, new Binding("Name"));
        button.Content = text;

        return button;
    }
}
