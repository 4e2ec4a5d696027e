/*
 * Builds in code the Avalonia controls for the part of the main view where relatives are added.
 * Every control is wired to its data only by binding paths such as "Rows", "Search" and
 * "SelectedKind", never to typed objects. BuildNewRelationsPanel makes the table binding its
 * DataContext and lists the table's Rows, calling BuildNewRelationRow for each NewRelationRow.
 * Under the list it places a person picker bound to Search and a notice line. Each row shows an
 * avatar, name and life dates, two ComboBoxes, a remove button and its messages. No method keeps
 * state; every call returns new controls.
 */
#nullable enable

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        private static partial class RelationTemplates
        {
            /// <summary>
            /// The text comes from Title on whatever DataContext the control inherits where it is
            /// placed.
            /// </summary>
            public static Control BuildTitleText()
            {
                var textBlock = new TextBlock();
                textBlock.Bind(TextBlock.TextProperty, new Binding("Title"));
                return textBlock;
            }

            public static Control BuildDescriptionText()
            {
                var textBlock = new TextBlock();
                textBlock.Bind(TextBlock.TextProperty, new Binding("Description"));
                return textBlock;
            }

            public static Control BuildNewRelationsPanel(Binding table)
            {
                var panel = new StackPanel();
                // The table binding resolves against the panel's inherited context, and every
                // relative path below ("Rows", "HasSearch", "Search", "Notice") then resolves
                // against the object it yields.
                panel.Bind(StyledElement.DataContextProperty, table);
                panel.Classes.Add("new-relations");

                var relations = new ItemsControl();
                panel.Children.Add(relations);
                relations.Bind(ItemsControl.ItemsSourceProperty, new Binding("Rows"));
                AutomationProperties.SetName(relations, Texts.Relations.Relationships);
                // The template ignores the item and its parameter and builds a fresh row for each
                // item. The row's bindings find the NewRelationRow because it becomes the row's
                // inherited DataContext.
                relations.ItemTemplate = new FuncDataTemplate<NewRelationRow>((_, _) => BuildNewRelationRow());

                var pickerHost = new Panel();
                panel.Children.Add(pickerHost);
                // The host, not the picker, carries the visibility, so the picker stays in the
                // tree and is only hidden while HasSearch is false.
                pickerHost.Bind(Visual.IsVisibleProperty, new Binding("HasSearch"));
                var picker = new PersonPicker();
                pickerHost.Children.Add(picker);
                // Rebinding DataContext makes the picker's own bindings resolve against Search
                // rather than this panel's context.
                picker.Bind(StyledElement.DataContextProperty, new Binding("Search"));

                var help = new TextBlock();
                panel.Children.Add(help);
                help.Classes.Add("small-help");
                help.Classes.Add("muted");
                help.Bind(TextBlock.TextProperty, new Binding("Notice"));
                // Both text and visibility come from the table: the line shows Notice, and only
                // while HasNotice is true.
                help.Bind(Visual.IsVisibleProperty, new Binding("HasNotice"));

                return panel;
            }

            /// <summary>
            /// One relative added under the names: who they are, how they are related and, for a
            /// parent or child, the kind of link, with what the check found said beneath.
            /// </summary>
            public static Control BuildNewRelationRow()
            {
                var row = new Border();
                row.Classes.Add("participant-row");
                // Adds the "error" class while HasErrors is true and removes it when false, so
                // styles for an erroneous participant-row can apply.
                row.BindClass("error", new Binding("HasErrors"), null!);
                var rows = new StackPanel { Spacing = 4 };
                row.Child = rows;

                // The columns hold avatar, name with life dates, relation kind, link kind and
                // remove button. The avatar gets no column set, so it lands in column 0, and the
                // star column takes whatever width the Auto columns leave.
                var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto,Auto,Auto"), ColumnSpacing = 10 };
                rows.Children.Add(grid);
                var avatar = new Border { Child = Glyph("Solnolio.Icon.Person") };
                avatar.Classes.Add("avatar-small");
                grid.Children.Add(avatar);

                var nameLife = new DockPanel { VerticalAlignment = VerticalAlignment.Center };
                nameLife.Classes.Add("name-life");
                Grid.SetColumn(nameLife, 1);
                // Life is docked right and added before the name, so the name, as the DockPanel's
                // last child, fills the remaining width up to the dates.
                var life = new TextBlock { VerticalAlignment = VerticalAlignment.Center, [!TextBlock.TextProperty] = new Binding("Life"), [!Visual.IsVisibleProperty] = new Binding("HasLife") };
                life.Classes.Add("muted");
                life.Classes.Add("small");
                DockPanel.SetDock(life, Dock.Right);
                nameLife.Children.Add(life);
                nameLife.Children.Add(new NameBlock { VerticalAlignment = VerticalAlignment.Center, [!NameBlock.PersonNameProperty] = new Binding("Parts"), [!NameBlock.TextProperty] = new Binding("Name") });
                grid.Children.Add(nameLife);

                // Column 2 lists the row's Kinds and keeps the choice in SelectedKind; the
                // placeholder shows while nothing is selected.
                var kind = Choice(2, "Kinds", "SelectedKind", EditorLabels.HowRelated);
                kind.PlaceholderText = Texts.Relations.RelatedAs;
                kind.MinWidth = 130;
                grid.Children.Add(kind);
                var pedigree = Choice(3, "Links", "SelectedPedigree", EditorLabels.KindOfLinkTo);
                pedigree.MinWidth = 110;
                // While ShowsPedigree is false the link choice is hidden, so its Auto column has
                // no content to size to.
                pedigree.Bind(Visual.IsVisibleProperty, new Binding("ShowsPedigree"));
                ToolTip.SetTip(pedigree, Texts.Relations.KindOfLinkTip);
                grid.Children.Add(pedigree);

                var remove = new Button
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    Content = Glyph("Solnolio.Icon.Close"),
                    [!Button.CommandProperty] = new Binding("RemoveCommand"),
                    [!AutomationProperties.NameProperty] = new Binding("Name") { Converter = EditorLabels.Remove },
                };
                remove.Classes.Add("flat");
                remove.Classes.Add("square");
                ToolTip.SetTip(remove, Texts.Relations.RemoveRelationship);
                // Column 4 keeps the button at the right end, after the link choice.
                Grid.SetColumn(remove, 4);
                grid.Children.Add(remove);

                // The messages sit in the outer StackPanel under the grid, so they span the whole
                // row. Each RelationMessage shows its Text, and gets the "warning" class while
                // IsError is true.
                var messages = new ItemsControl
                {
                    [!ItemsControl.ItemsSourceProperty] = new Binding("Messages"),
                    [!Visual.IsVisibleProperty] = new Binding("HasMessages"),
                    [!AutomationProperties.NameProperty] = new Binding("Name") { Converter = EditorLabels.ProblemsWith },
                    ItemTemplate = new FuncDataTemplate<RelationMessage>((_, _) =>
                    {
                        var text = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(4, 2), [!TextBlock.TextProperty] = new Binding("Text") };
                        text.Classes.Add("small-help");
                        text.BindClass("warning", new Binding("IsError"), null!);
                        return text;
                    }),
                };
                rows.Children.Add(messages);
                return row;

                // Places a ComboBox in the given column and binds its list and selection to the
                // given paths. Its accessible name is the row's Name passed through the given
                // converter, and each TreeOption item is shown by its Name.
                static ComboBox Choice(int column, string items, string selected, IValueConverter label)
                {
                    var choice = new ComboBox
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        [!ItemsControl.ItemsSourceProperty] = new Binding(items),
                        [!SelectingItemsControl.SelectedItemProperty] = new Binding(selected),
                        [!AutomationProperties.NameProperty] = new Binding("Name") { Converter = label },
                        ItemTemplate = new FuncDataTemplate<TreeOption>((_, _) => new TextBlock { [!TextBlock.TextProperty] = new Binding("Name") }),
                    };
                    Grid.SetColumn(choice, column);
                    return choice;
                }

                static Icon Glyph(string key)
                {
                    var icon = new Icon { Size = 14, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                    // The icon's data comes from the application resources under the key; with no
                    // current application the data is set to null.
                    icon.SetValue(Icon.DataProperty, Application.Current?.FindResource(key));
                    return icon;
                }
            }
        }
    }
}
