#nullable enable

using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Solnolio.Core.Localization;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class MainView : UserControl
    {
        private static partial class RelationTemplates
        {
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

            public static Control BuildNewRelationsPanel()
            {
                var panel = new StackPanel();
                panel.Classes.Add("new-relations");

                var relations = new ItemsControl();
                panel.Children.Add(relations);
                relations.Bind(ItemsControl.ItemsSourceProperty, new Binding("Relations"));
                // The accessible name is read once, when the panel is built.
                AutomationProperties.SetName(relations, Texts.Relations.Relationships);
                // Items that are not NewRelationRow get no match from this template. Each row
                // builds a fresh tree and binds through the row item as its DataContext.
                relations.ItemTemplate = new FuncDataTemplate<NewRelationRow>((_, _) => BuildNewRelationRow());

                var pickerHost = new Panel();
                panel.Children.Add(pickerHost);
                // Visibility sits on the host, so the picker stays built while hidden.
                pickerHost.Bind(Visual.IsVisibleProperty, new Binding("IsEditing"));
                var picker = new PersonPicker();
                pickerHost.Children.Add(picker);
                // Rebinding DataContext makes the picker's own bindings resolve against Picker
                // rather than this panel's context.
                picker.Bind(StyledElement.DataContextProperty, new Binding("Picker"));

                var help = new TextBlock();
                panel.Children.Add(help);
                help.Classes.Add("small-help");
                help.Classes.Add("muted");
                help.Bind(TextBlock.TextProperty, new Binding("DisplayName"));
                help.Bind(Visual.IsVisibleProperty, new Binding("HasValidTarget"));

                return panel;
            }
        }
    }
}
