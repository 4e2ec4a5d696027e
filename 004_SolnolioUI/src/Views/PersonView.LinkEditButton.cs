/*
 * Builds the edit-link button shown in each relative row of the person view. A data template
 * creates a flat icon button per RelativeRow, and the row supplies its visibility, command
 * parameter and accessible name. The command itself comes from the enclosing UserControl's view
 * model.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views
{
    public partial class PersonView : UserControl
    {
        private IDataTemplate CreateLinkEditButtonTemplate()
        {
            // The row and scope arguments go unused because the button binds through its inherited
            // DataContext, which is the row.
            return new FuncDataTemplate<RelativeRow>((row, scope) => CreateLinkEditButton());
        }

        private Control CreateLinkEditButton()
        {
            var button = new Button();
            button.Classes.Add("flat");
            button.Classes.Add("square");
            button.Classes.Add("link-edit");
            button.Bind(Visual.IsVisibleProperty, new Binding(nameof(RelativeRow.CanEditLink)));
            // The row's DataContext is the RelativeRow, so the command is looked up on the nearest
            // UserControl's DataContext, which must expose EditLinkCommand.
            button.Bind(Button.CommandProperty, new Binding("DataContext." + nameof(PersonViewModel.EditLinkCommand))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(UserControl),
                },
            });
            // An empty Binding passes the row itself, so EditLinkCommand receives the RelativeRow
            // being edited.
            button.Bind(Button.CommandParameterProperty, new Binding());
            ToolTip.SetTip(button, global::Solnolio.Core.Localization.Texts.Person.EditLinkTip);
            // The accessible name comes from the row's Link through the EditLinkTo converter, so
            // each row gets its own label rather than the shared tooltip.
            button.Bind(AutomationProperties.NameProperty, new Binding(nameof(RelativeRow.Link))
            {
                Converter = (IValueConverter)PersonViewTexts.EditLinkTo,
            });

            var icon = new Icon();
            // If the resource is not found, the icon keeps no data and the button renders without
            // a glyph instead of throwing.
            if (this.TryFindResource("Solnolio.Icon.Link", out var iconData))
            {
                icon.SetValue(Icon.DataProperty, iconData);
            }
            icon.Size = 14;
            button.Content = icon;

            return button;
        }
    }
}
