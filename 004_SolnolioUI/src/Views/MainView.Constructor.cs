/*
 * Sets up the main view by loading its markup, registering dialogs, giving both legend lists
 * templates built in code, and attaching character input to the character panel.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Solnolio.UI.Services;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        // This runs first because the later lines use controls such as LegendLines that the markup
        // creates.
        InitializeComponent();
        RegisterDialogs();
        LegendLines.ItemsPanel = new FuncTemplate<Panel?>(() => (Panel)LegendAndDialogTemplates.BuildLegendLinesPanel(null!));
        LegendLines.ItemTemplate = new FuncDataTemplate<LegendEntry>((_, _) => (Control)LegendAndDialogTemplates.BuildLegendLineRow(null!));
        LegendSymbols.ItemTemplate = new FuncDataTemplate<LegendEntry>((_, _) => (Control)LegendAndDialogTemplates.BuildLegendSymbolRow(null!));
        CharacterInput.SetHost(this, CharacterPanel);
    }
}
