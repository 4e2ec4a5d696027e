/*
 * Avalonia user control whose constructor just loads its paired XAML layout.
 */
using Avalonia.Controls;

namespace Solnolio.UI.Views;

public partial class EventImageStrip : UserControl
{
    public EventImageStrip()
    {
        InitializeComponent();
    }
}
