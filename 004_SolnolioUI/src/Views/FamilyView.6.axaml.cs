/*
 * Avalonia user control whose constructor builds its content from the paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Solnolio.UI.Views;

public partial class FamilyView : UserControl
{
    public FamilyView()
    {
        InitializeComponent();
    }
}
