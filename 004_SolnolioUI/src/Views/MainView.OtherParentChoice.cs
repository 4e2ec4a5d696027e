/*
 * Builds in code a flat button that shows one candidate person as an icon, a name, a life span and
 * a hint, and passes its own data item to the ChooseCommand of the surrounding ItemsControl's data
 * context when clicked.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        private Control BuildOtherParentChoice()
        {
            var button = new Button();
            button.Classes.Add("flat");
            button.Classes.Add("duplicate");
            // The button's own DataContext is the item, so the command is looked up on the nearest
            // ancestor ItemsControl's DataContext, and the button must sit inside an ItemsControl
            // for this to resolve.
            button.Bind(Button.CommandProperty, new Binding("DataContext.ChooseCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ItemsControl)
                }
            });
            // An empty-path binding passes the whole item as the parameter, which tells the
            // command which person was chosen.
            button.Bind(Button.CommandParameterProperty, new Binding());
            ToolTip.SetTip(button, Texts.Links.ChooseAsOtherParent);
            // Screen readers get the item's Name run through EditorLabels.Choose instead of the
            // visual content.
            button.Bind(AutomationProperties.NameProperty, new Binding("Name")
            {
                Converter = EditorLabels.Choose
            });

            // The icon takes an auto-width column, the name and life span stretch in the middle,
            // and the hint takes an auto-width column on the right.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                ColumnSpacing = 10
            };
            button.Content = grid;

            var icon = new Icon
            {
                Size = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
            icon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Person"));
            grid.Children.Add(icon);

            var nameLife = new DockPanel
            {
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(nameLife, 1);
            nameLife.Classes.Add("name-life");
            grid.Children.Add(nameLife);

            var lifeSpan = new TextBlock();
            // It is docked right and added before the name, so the NameBlock, added last, fills
            // the remaining width.
            DockPanel.SetDock(lifeSpan, Dock.Right);
            lifeSpan.Classes.Add("muted");
            lifeSpan.Classes.Add("small");
            lifeSpan.Bind(TextBlock.TextProperty, new Binding("Life"));
            // Hidden when Life is null so unknown dates leave no empty gap.
            lifeSpan.Bind(Visual.IsVisibleProperty, new Binding("Life")
            {
                Converter = ObjectConverters.IsNotNull
            });
            nameLife.Children.Add(lifeSpan);

            var nameBlock = new NameBlock();
            nameBlock.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
            nameBlock.Bind(NameBlock.TextProperty, new Binding("Name"));
            nameLife.Children.Add(nameBlock);

            var chooseHint = new TextBlock
            {
                Text = Texts.Links.Choose,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(chooseHint, 2);
            chooseHint.Classes.Add("muted");
            chooseHint.Classes.Add("small");
            grid.Children.Add(chooseHint);

            return button;
        }
    }
}
