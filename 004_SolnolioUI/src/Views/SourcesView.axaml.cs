/*
 * Builds the item templates and row controls that show detail fields, links and people in code.
 * Two factories wrap the field and link builders in FuncDataTemplate, so each item gets a fresh
 * row whose bindings resolve against that item as its data context. Field and link rows share one
 * grid layout, and the person builders set a name beside a life span.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Solnolio.UI.ViewModels;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.Views;

public partial class SourcesView : UserControl
{
    private static IDataTemplate CreateDetailFieldTemplate() =>
        new FuncDataTemplate<DetailField>((_, _) => BuildDetailFieldRow());

    /// <summary>
    /// Not static, because each link row subscribes the instance handler OnOpenLink.
    /// </summary>
    private IDataTemplate CreateDetailLinkTemplate() =>
        new FuncDataTemplate<DetailLink>((_, _) => BuildDetailLinkRow());

    private static Control BuildDetailFieldRow()
    {
        // The label column is a fixed 96 pixels and the value takes the remaining width, so labels
        // line up across rows; each row gets 3 pixels above and below.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("96,*"),
            ColumnSpacing = 10,
            Margin = new Thickness(0, 3, 0, 3)
        };

        var label = new TextBlock();
        label.Classes.Add("detail-label");
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        grid.Children.Add(label);

        var value = new SelectableTextBlock
        {
            TextWrapping = TextWrapping.Wrap
        };
        Grid.SetColumn(value, 1);
        // Pinned to OneWay so the value flows only from the item into the selectable text.
        value.Bind(TextBlock.TextProperty, new Binding("Value") { Mode = BindingMode.OneWay });
        grid.Children.Add(value);

        return grid;
    }

    private Control BuildDetailLinkRow()
    {
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("96,*"),
            ColumnSpacing = 10,
            Margin = new Thickness(0, 3, 0, 3)
        };

        var label = new TextBlock();
        label.Classes.Add("detail-label");
        label.Bind(TextBlock.TextProperty, new Binding("Kind"));
        grid.Children.Add(label);

        var button = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Left
        };
        Grid.SetColumn(button, 1);
        button.Classes.Add("link");
        // Every link row built here shares this one click handler.
        button.Click += OnOpenLink;
        // The tooltip shows the full Url even when the visible text is trimmed, and screen readers
        // read OpenName instead.
        button.Bind(ToolTip.TipProperty, new Binding("Url"));
        button.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));

        var text = new TextBlock
        {
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        text.Bind(TextBlock.TextProperty, new Binding("Text"));
        button.Content = text;

        grid.Children.Add(button);

        return grid;
    }

    private static Control BuildPersonRow()
    {
        // With "*,Auto", the life span takes its natural width at the right and the name fills
        // what is left.
        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            ColumnSpacing = 8
        };

        var name = new TextBlock();
        name.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        grid.Children.Add(name);

        var life = new TextBlock();
        Grid.SetColumn(life, 1);
        life.Classes.Add("people-life");
        life.Bind(TextBlock.TextProperty, new Binding("LifeSpan"));
        grid.Children.Add(life);

        return grid;
    }

    private static Control BuildPersonItem()
    {
        var panel = new DockPanel();

        // Life is added and docked right first, so the name, added last, fills the remaining width
        // and trims with an ellipsis.
        var life = new TextBlock
        {
            Margin = new Thickness(8, 0, 0, 0)
        };
        DockPanel.SetDock(life, Dock.Right);
        life.Classes.Add("people-life");
        life.Bind(TextBlock.TextProperty, new Binding("LifeSpan"));
        panel.Children.Add(life);

        var name = new TextBlock
        {
            TextTrimming = TextTrimming.CharacterEllipsis
        };
        name.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
        panel.Children.Add(name);

        return panel;
    }
}
