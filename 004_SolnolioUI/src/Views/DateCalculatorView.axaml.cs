/*
 * Avalonia user control whose constructor only loads its layout from markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class DateCalculatorView : UserControl
{
    public DateCalculatorView()
    {
        InitializeComponent();
    }
}
