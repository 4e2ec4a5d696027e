/*
 * Builds in code a row that shows a fact as a wrapping run of pieces, each drawn as a person link
 * or as plain text. BuildFactRow binds an ItemsControl to the data context's Pieces and uses
 * BuildFactPiece as the template for every FactPiece. Each piece holds both controls, and its
 * PersonId decides which one is visible.
 */
namespace Solnolio.UI.Views;

using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;

/// <summary>
/// Code-behind for <see cref="SourcesView" />.
/// </summary>
public partial class SourcesView : UserControl
{
    private static Control BuildFactRow()
    {
        var pieces = new ItemsControl
        {
            ItemsPanel = new FuncTemplate<Panel?>(() => new WrapPanel()),
            ItemTemplate = new FuncDataTemplate<FactPiece>((_, _) => BuildFactPiece()),
        };
        // Pieces is resolved against the row's data context, so the row must be given a context
        // that exposes it.
        pieces.Bind(ItemsControl.ItemsSourceProperty, new Binding("Pieces"));

        var row = new Border();
        row.Classes.Add("person-row");
        row.Child = pieces;
        return row;
    }

    private static Control BuildFactPiece()
    {
        var panel = new Panel();

        var link = new Button();
        panel.Children.Add(link);
        link.Classes.Add("link");
        // The IsNotNull and IsNull converters on the same PersonId keep exactly one control
        // visible: the link when PersonId is set, the plain text when it is null.
        link.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNotNull });
        // The piece's own DataContext is the FactPiece, so the command is looked up on the
        // DataContext of the nearest ancestor UserControl.
        link.Bind(
            Button.CommandProperty,
            new Binding("DataContext.OpenPersonCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl),
                },
            });
        // The same PersonId is passed as the command parameter and to OpenInNewTab, so both paths
        // receive the same person.
        link.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
        link.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
        ToolTip.SetTip(link, Texts.Person.OpenThisPerson);
        link.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

        var linkText = new TextBlock();
        link.Content = linkText;
        linkText.Bind(TextBlock.TextProperty, new Binding("Text"));

        var plainText = new TextBlock();
        panel.Children.Add(plainText);
        plainText.Bind(TextBlock.TextProperty, new Binding("Text"));
        // A null PersonId hides the link and shows the same Text as unclickable plain text.
        plainText.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNull });

        return panel;
    }
}
