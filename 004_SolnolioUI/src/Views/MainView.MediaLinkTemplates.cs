using System;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using System.Text.Json.Nodes;

namespace Solnolio.UI.Views;

/// <summary>
/// The main shell view of the UI.
/// It's concerned with displaying the applications layout, tabs and the like.
/// It is the content of <see cref="MainWindow" />.
/// </summary>
public partial class MainView : UserControl
{
    /// <summary>
    /// Item templates of the dialog that links people to a media item.
    /// </summary>
    private static class MediaLinkTemplates
    {
        /// <summary>
        /// A person already linked to the media item, with a button to take it out of the list.
        /// </summary>
        public static Control BuildLinkedPersonRow(IServiceProvider? services)
        {
            // The first column is fixed at 72 so life dates line up across rows; the name takes
            // the rest and the button only its own width.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("72,*,Auto"),
                ColumnSpacing = 8,
                Margin = new Thickness(0, 1, 0, 1),
            };

            var life = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
            };
            life.Classes.Add("people-life");
            life.Bind(TextBlock.TextProperty, new Binding("Kind"));
            grid.Children.Add(life);

            var name = new NameBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
            };
            Grid.SetColumn(name, 1);
            // Both the structured name and the display text are bound; the display text alone is
            // kept for accessibility.
            name.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
            name.Bind(NameBlock.TextProperty, new Binding("Text"));
            grid.Children.Add(name);

            var remove = new Button();
            Grid.SetColumn(remove, 2);
            remove.Classes.Add("flat");
            remove.Classes.Add("square");
            remove.Bind(Button.CommandProperty, new Binding("RemoveCommand"));
            ToolTip.SetTip(remove, Texts.MediaDialogs.TakeOutOfList);
            // The tooltip text is the same for every row, so screen readers get a per-row label
            // naming the person instead.
            remove.Bind(AutomationProperties.NameProperty, new Binding("RemoveName"));

            var icon = new Icon
            {
                Size = 14,
            };
            // The icon geometry comes from a resource observable, so it follows theme changes
            // without rebuilding the row.
            icon.Bind(Icon.DataProperty, icon.GetResourceObservable("Solnolio.Icon.Close"));
            remove.Content = icon;
            grid.Children.Add(remove);

            return grid;
        }

        /// <summary>
        /// A plain header text.
        /// </summary>
        public static Control BuildHeaderText(IServiceProvider? services)
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            return text;
        }

        /// <summary>
        /// A person that can be linked to the media item; clicking the row links it.
        /// </summary>
        public static Control BuildPersonChoiceRow(IServiceProvider? services)
        {
            var button = new Button();
            button.Classes.Add("menu-row");
            // The row's own DataContext is the person item, so the link command is taken from the
            // nearest ItemsControl's DataContext; moving this template into a list without that
            // command on its context leaves the button disabled.
            button.Bind(Button.CommandProperty, new Binding("DataContext.PickLinkedPersonCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ItemsControl),
                },
            });
            // An empty binding passes the person item itself as the command parameter, which tells
            // the shared command which person to link.
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.Bind(AutomationProperties.NameProperty, new Binding("Name"));

            var dock = new DockPanel();

            var life = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 0, 0),
            };
            // Docked items must be added before the fill child: the last child of a DockPanel
            // takes the remaining space, so the life dates go first and the name fills what is
            // left.
            DockPanel.SetDock(life, Dock.Right);
            life.Classes.Add("muted");
            life.Classes.Add("small");
            life.Bind(TextBlock.TextProperty, new Binding("Life"));
            dock.Children.Add(life);

            var name = new NameBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
            };
            name.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
            name.Bind(NameBlock.TextProperty, new Binding("Name"));
            dock.Children.Add(name);

            button.Content = dock;
            return button;
        }

        /// <summary>
        /// A plain header text of the choice list.
        /// </summary>
        public static Control BuildChoiceHeaderText(IServiceProvider? services)
        {
            var text = new TextBlock();
            text.Bind(TextBlock.TextProperty, new Binding("Name"));
            return text;
        }
    }
}
