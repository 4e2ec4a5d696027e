/*
 * Closes the surname choices flyout whenever any button inside the surname choices list is
 * clicked.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace Solnolio.UI.Views;

public partial class NameFields : UserControl
{
    public NameFields()
    {
        InitializeComponent();
        // Bubble routing catches clicks from buttons nested in the list, and posting delays hiding
        // until the current click handling has run.
        SurnameChoicesList.AddHandler(
            Button.ClickEvent,
            (_, _) => Dispatcher.UIThread.Post(() => SurnameChoicesButton.Flyout?.Hide()),
            RoutingStrategies.Direct | RoutingStrategies.Bubble
        );
    }
}
