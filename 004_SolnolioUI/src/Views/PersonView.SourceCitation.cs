/*
 * Builds the visual row for one citation, with every binding resolved against the citation item
 * set as the row's data context. Depending on IsEditable, the title shows either as a button or as
 * plain wrapped text. The button runs the EditCitationCommand of the enclosing view, passing the
 * citation item. An external-link button appears when HasLinks is true, and its clicks go to
 * OnWebLinkClick. A label column sits at the right, and its width is shared across rows.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using CommunityToolkit.Mvvm.DependencyInjection;
using Solnolio.Core;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    private Grid BuildSourceCitation()
    {
        var grid = new Grid { ColumnSpacing = 8 };
        grid.Classes.Add("source-citation");
        // The star column takes the leftover width, so long titles wrap while the link and label
        // columns size to their content.
        grid.ColumnDefinitions.Add(new ColumnDefinition(1, GridUnitType.Star));
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        // The shared size group gives this column one width across all citation grids within the
        // same shared-size scope, so the labels line up.
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto) { SharedSizeGroup = "SourceFacts" });

        var titleStack = new StackPanel { Spacing = 1 };
        grid.Children.Add(titleStack);

        var titleLink = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        titleLink.Classes.Add("title-link");
        // This button shows only when IsEditable is true, and the text block below binds to
        // "!IsEditable", so exactly one title form is visible.
        titleLink.Bind(IsVisibleProperty, new Binding("IsEditable"));
        titleLink.Bind(FactHighlight.KeysProperty, new Binding("FactKeys"));
        // The command belongs to the view's data context, not to the citation, so the binding
        // climbs to the nearest UserControl ancestor.
        titleLink.Bind(Button.CommandProperty, new Binding("DataContext.EditCitationCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // An empty binding passes the current data context, the citation item, as the command
        // parameter.
        titleLink.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(titleLink, Texts.Person.EditCitationTip);
        titleLink.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.EditCitation });
        var titleLinkText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        titleLinkText.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleLink.Content = titleLinkText;
        titleStack.Children.Add(titleLink);

        var titleText = new TextBlock { TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Left };
        titleText.Bind(TextBlock.TextProperty, new Binding("Title"));
        titleText.Bind(IsVisibleProperty, new Binding("!IsEditable"));
        titleText.Bind(FactHighlight.KeysProperty, new Binding("FactKeys"));
        titleStack.Children.Add(titleText);

        var detailsText = new TextBlock { TextWrapping = TextWrapping.Wrap };
        detailsText.Classes.Add("muted");
        detailsText.Classes.Add("small");
        detailsText.Bind(TextBlock.TextProperty, new Binding("SupportsLine"));
        // Hidden when SupportsLine is null; an empty string still leaves the block visible.
        detailsText.Bind(IsVisibleProperty, new Binding("SupportsLine") { Converter = ObjectConverters.IsNotNull });
        titleStack.Children.Add(detailsText);

        var linkButton = new Button { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(linkButton, 1);
        linkButton.Classes.Add("flat");
        linkButton.Classes.Add("square");
        linkButton.Classes.Add("row-edit");
        linkButton.Bind(IsVisibleProperty, new Binding("HasLinks"));
        // Clicks go to a handler here rather than through a command binding.
        linkButton.Click += OnWebLinkClick;
        linkButton.Bind(ToolTip.TipProperty, new Binding("LinkTip"));
        linkButton.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = PersonViewTexts.OpenCitationLink });
        var linkIcon = new Icon { Size = 14 };
        linkIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.External"));
        linkButton.Content = linkIcon;
        grid.Children.Add(linkButton);

        var citedText = new TextBlock();
        Grid.SetColumn(citedText, 2);
        citedText.Classes.Add("small");
        citedText.Classes.Add("cited");
        citedText.Bind(TextBlock.TextProperty, new Binding("Label"));
        // The tooltip is converted from Supports, while the visible text comes from Label.
        citedText.Bind(ToolTip.TipProperty, new Binding("Supports") { Converter = PersonViewTexts.Supports });
        grid.Children.Add(citedText);

        return grid;
    }
}
