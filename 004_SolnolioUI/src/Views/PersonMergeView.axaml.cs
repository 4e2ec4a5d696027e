/*
 * Avalonia user control whose layout is declared in paired XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class PersonMergeView : UserControl
{
    public PersonMergeView()
    {
        // Loads the XAML-declared controls; without this call the view stays empty.
        InitializeComponent();
    }
}
