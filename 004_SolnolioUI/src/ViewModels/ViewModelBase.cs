/*
 * Common base giving view models ObservableObject's property-change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.ViewModels;

public abstract class ViewModelBase : ObservableObject
{
}
