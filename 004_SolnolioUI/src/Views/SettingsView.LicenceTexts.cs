/*
 * Builds the controls for a list of licence texts inside SettingsView in code: a horizontal panel,
 * a toggle button per licence, and a text block per entry. The button binds to its data context's
 * Title, IsShown and ToggleName, and passes that data context to ToggleTextCommand on the nearest
 * ItemsControl ancestor's data context. Each control's setup is wrapped in BeginInit/EndInit.
 */
#pragma warning disable CS1591
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Solnolio.UI.Controls;
namespace Solnolio.UI.Views {
    public partial class SettingsView : UserControl {
        private static Panel CreateLicenceTextsPanel()
        {
            var panel = new StackPanel();
            panel.BeginInit();
            // Template priority lets a local value set later on this panel take precedence over
            // these defaults.
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
            panel.SetValue(StackPanel.SpacingProperty, 16D, BindingPriority.Template);
            panel.EndInit();
            return panel;
        }

        private Control BuildLicenceToggleButton()
        {
            var button = new Button();
            button.BeginInit();
            button.Classes.Add("link");
            button.Classes.Add("licence-text");
            button.BindClass("shown", new Binding("IsShown"), null);
            // The command is reached through the nearest ItemsControl ancestor because the
            // button's own DataContext is the item, not the object holding the command.
            button.Bind(Button.CommandProperty, new Binding("DataContext.ToggleTextCommand")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(ItemsControl)
                }
            });
            // An empty binding passes the button's whole DataContext as the command parameter.
            button.Bind(Button.CommandParameterProperty, new Binding());
            button.Bind(AutomationProperties.NameProperty, new Binding("ToggleName"));

            var content = new StackPanel();
            content.BeginInit();
            button.Content = content;
            content.Orientation = Orientation.Horizontal;
            content.Spacing = 4D;

            var caption = new TextBlock();
            caption.BeginInit();
            content.Children.Add(caption);
            caption.Classes.Add("small");
            caption.Bind(TextBlock.TextProperty, new Binding("Title"));
            caption.EndInit();

            var chevron = new Icon();
            chevron.BeginInit();
            content.Children.Add(chevron);
            // The icon data is fetched once from this view's resources and stored as a plain
            // value, so later resource changes do not reach it.
            chevron.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.ChevronDown"));
            chevron.Width = 13D;
            chevron.Height = 13D;
            chevron.EndInit();

            content.EndInit();
            button.EndInit();
            return button;
        }

        private Control BuildTextItem()
        {
            var text = new TextBlock();
            text.BeginInit();
            // An empty binding shows the DataContext itself as the text.
            text.Bind(TextBlock.TextProperty, new Binding());
            text.EndInit();
            return text;
        }
    }
}
