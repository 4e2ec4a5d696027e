/*
 * Builds Avalonia templates in code for the research view: a checkbox row for each ResearchFilter,
 * a horizontal items panel and a text template for any item. Bindings name their properties as
 * strings, so they are resolved only at runtime against each item's data context.
 */
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class ResearchView : UserControl
    {
        internal static IDataTemplate CreateFilterTemplate()
        {
            return new FuncDataTemplate<ResearchFilter>((_, _) =>
            {
                var checkBox = new CheckBox();
                // IsChecked binds two-way by default, so ticking the box writes IsChecked back to
                // the filter.
                checkBox.Bind(CheckBox.IsCheckedProperty, new Binding("IsChecked"));
                // The checkbox content is a panel rather than text, so the accessible name is
                // bound to Name separately.
                checkBox.Bind(AutomationProperties.NameProperty, new Binding("Name"));

                var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 6
                };
                checkBox.Content = panel;

                var label = new TextBlock();
                panel.Children.Add(label);
                label.Bind(TextBlock.TextProperty, new Binding("Name"));

                var life = new TextBlock();
                panel.Children.Add(life);
                // The style class lets selectors target the count apart from the name.
                life.Classes.Add("people-life");
                life.Bind(TextBlock.TextProperty, new Binding("Count"));

                return checkBox;
            });
        }

        internal static FuncTemplate<Panel?> CreateHorizontalItemsPanel()
        {
            // The factory builds a new StackPanel on each call, because one panel cannot belong to
            // two items controls.
            return new FuncTemplate<Panel?>(() => new StackPanel
            {
                Orientation = Orientation.Horizontal
            });
        }

        internal static IDataTemplate CreateTextTemplate()
        {
            // The object type parameter matches any item, but each item needs a DisplayName
            // property for the text to show.
            return new FuncDataTemplate<object>((_, _) =>
            {
                var text = new TextBlock();
                text.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
                return text;
            });
        }
    }
}
