/*
 * Exposes an Avalonia styled property on PlacesView so an ICommand can be bound to it from XAML or
 * a view model; it defaults to null.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class PlacesView : UserControl
{
	public static readonly StyledProperty<ICommand?> AddDateRequestedCommandProperty =
		Avalonia.AvaloniaProperty.Register<PlacesView, ICommand?>(nameof(AddDateRequestedCommand));

	/// <summary>
	/// The getter and setter go through the styled property, so bindings and direct code share one
	/// value.
	/// </summary>
	public ICommand? AddDateRequestedCommand
	{
		get => GetValue(AddDateRequestedCommandProperty);
		set => SetValue(AddDateRequestedCommandProperty, value);
	}
}
