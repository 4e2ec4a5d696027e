/*
 * Code-behind for a user control that loads its markup and closes a button's flyout after any
 * button inside its menu is clicked.
 */
using Avalonia.Controls;

using Avalonia.Input;

using Avalonia.Interactivity;

using Avalonia.Threading;

using Solnolio.UI.ViewModels;

using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

public partial class FactCitationsView : UserControl
{
	public FactCitationsView()
	{
		// This must run first because it sets KnownMenu and KnownButton, which are used below; the
		// hide is posted so it runs after the click finishes routing.
		InitializeComponent();

		// The Known-from-persons flyout closes after a pick.
		KnownMenu.AddHandler(Button.ClickEvent, (_, _) =>
			Dispatcher.UIThread.Post(() => KnownButton.Flyout?.Hide()),
			RoutingStrategies.Direct | RoutingStrategies.Bubble);
	}
}
