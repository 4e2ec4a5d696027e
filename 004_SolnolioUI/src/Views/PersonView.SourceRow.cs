/*
 * Builds the controls for one source row of the person view in code, with nearly every value
 * coming from bindings against the row's data context. A header grid holds the title block, an
 * external-link button and the cited-facts summary. Beneath it, a list shows the row's citations
 * while the row is expanded, each built by BuildSourceCitation.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// Builds one source row: its title (as edit link, expander or plain text),
    /// an optional detail line, the external link button, the cited facts and
    /// the expandable list of citations.
    /// </summary>
    private Border BuildSourceRow()
    {
        // Returns a new TextBlock on each call because an Avalonia control can have only one
        // parent, and three separate parents each need their own title.
        TextBlock RowTitle()
        {
            var title = new TextBlock { Classes = { "row-title" }, TextWrapping = TextWrapping.Wrap };
            title.Bind(TextBlock.TextProperty, new Binding("Title"));
            return title;
        }

        var editCitation = new Button
        {
            Classes = { "title-link" },
            HorizontalAlignment = HorizontalAlignment.Left,
        };
        // The three title variants are shown or hidden by IsEditable, HasSeveral and
        // HasPlainTitle, and each carries the same FactKeys.
        editCitation.Bind(Visual.IsVisibleProperty, new Binding("IsEditable"));
        editCitation.Bind(FactHighlight.KeysProperty, new Binding("FactKeys"));
        // The row's DataContext is the row item, so the command is taken from the DataContext of
        // the nearest enclosing UserControl, with the row's Single value as the parameter.
        editCitation.Bind(Button.CommandProperty, new Binding("DataContext.EditCitationCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        });
        editCitation.Bind(Button.CommandParameterProperty, new Binding("Single"));
        ToolTip.SetTip(editCitation, Texts.Person.EditCitationTip);
        editCitation.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.EditCitationOf });
        editCitation.Content = RowTitle();

        var toggleCitations = new Button
        {
            Classes = { "title-link" },
            HorizontalAlignment = HorizontalAlignment.Left,
        };
        toggleCitations.Bind(Visual.IsVisibleProperty, new Binding("HasSeveral"));
        toggleCitations.Bind(Button.CommandProperty, new Binding("ToggleCommand"));
        toggleCitations.Bind(FactHighlight.KeysProperty, new Binding("FactKeys"));
        ToolTip.SetTip(toggleCitations, Texts.Person.ToggleCitationsTip);
        toggleCitations.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.ToggleCitationsOf });

        var chevronDown = new Icon { Size = 14 };
        chevronDown.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.ChevronDown"));
        // The two chevrons use opposite bindings on IsExpanded ("!" negates it), so only one of
        // them shows at a time, and the down chevron appears together with the citation list.
        chevronDown.Bind(Visual.IsVisibleProperty, new Binding("IsExpanded"));

        var chevronRight = new Icon { Size = 14 };
        chevronRight.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.ChevronRight"));
        chevronRight.Bind(Visual.IsVisibleProperty, new Binding("!IsExpanded"));

        toggleCitations.Content = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            Children = { RowTitle(), chevronDown, chevronRight },
        };

        var plainTitle = RowTitle();
        plainTitle.Bind(Visual.IsVisibleProperty, new Binding("HasPlainTitle"));
        plainTitle.HorizontalAlignment = HorizontalAlignment.Left;
        plainTitle.Bind(FactHighlight.KeysProperty, new Binding("FactKeys"));

        var detail = new TextBlock { Classes = { "muted", "small" }, TextWrapping = TextWrapping.Wrap };
        detail.Bind(TextBlock.TextProperty, new Binding("Detail"));
        // The line is hidden only when Detail is null; an empty string still leaves an empty but
        // visible line.
        detail.Bind(Visual.IsVisibleProperty, new Binding("Detail") { Converter = ObjectConverters.IsNotNull });

        var openLink = new Button
        {
            Classes = { "flat", "square", "row-edit" },
            VerticalAlignment = VerticalAlignment.Center,
        };
        // Column 1 is the auto-sized middle column, so it takes no width while the button is
        // hidden.
        Grid.SetColumn(openLink, 1);
        openLink.Bind(Visual.IsVisibleProperty, new Binding("HasLinks"));
        // The click goes to OnWebLinkClick instead of a bound command.
        openLink.Click += OnWebLinkClick;
        openLink.Bind(ToolTip.TipProperty, new Binding("Linked.LinkTip"));
        openLink.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.OpenCitationLinkOf });
        var external = new Icon { Size = 14 };
        external.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.External"));
        openLink.Content = external;

        var cited = new TextBlock { Classes = { "small", "cited" } };
        Grid.SetColumn(cited, 2);
        cited.Bind(TextBlock.TextProperty, new Binding("Summary"));
        cited.Bind(ToolTip.TipProperty, new Binding("SummaryTip"));

        var header = new Grid { ColumnSpacing = 8 };
        header.ColumnDefinitions.Add(new ColumnDefinition(1, GridUnitType.Star));
        header.ColumnDefinitions.Add(new ColumnDefinition(0, GridUnitType.Auto));
        // Grids that use the same SharedSizeGroup inside an ancestor with Grid.IsSharedSizeScope
        // set get the width of their widest summary, so the facts column lines up across rows. The
        // star column takes whatever width is left.
        header.ColumnDefinitions.Add(new ColumnDefinition(0, GridUnitType.Auto) { SharedSizeGroup = "SourceFacts" });
        header.Children.Add(new StackPanel
        {
            Spacing = 1,
            Children = { editCitation, toggleCitations, plainTitle, detail },
        });
        header.Children.Add(openLink);
        header.Children.Add(cited);

        var citations = new ItemsControl { Classes = { "source-citations" } };
        citations.Bind(ItemsControl.ItemsSourceProperty, new Binding("Citations"));
        citations.Bind(Visual.IsVisibleProperty, new Binding("IsExpanded"));
        // The template factory ignores the item it receives; the built control gets the citation
        // as its DataContext from the ItemsControl. Items that are not PersonSourceRow do not
        // match this template.
        citations.ItemTemplate = new FuncDataTemplate<PersonSourceRow>((_, _) => BuildSourceCitation());

        return new Border
        {
            Classes = { "person-row" },
            Child = new StackPanel { Children = { header, citations } },
        };
    }
}
