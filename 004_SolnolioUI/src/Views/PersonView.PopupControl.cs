/*
 * Gives PersonView a styled Avalonia property that holds a UserControl, with a CLR wrapper that
 * reads and writes it through the property system.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;

namespace Solnolio.UI.Views
{
    public partial class PersonView : UserControl
    {
        /// <summary>
        /// Registered with no default value, so it reads null until a binding, style or setter
        /// assigns a control.
        /// </summary>
        public static readonly StyledProperty<UserControl> PopupControlProperty =
            AvaloniaProperty.Register<PersonView, UserControl>(nameof(PopupControl));

        public UserControl PopupControl
        {
            get => GetValue(PopupControlProperty);
            set => SetValue(PopupControlProperty, value);
        }
    }
}
