/*
 * Builds in code the block of a person view that shows one union: a partner row with an edit
 * button, an optional note, a button for linking another parent, an ordering hint and the list of
 * children. Every part binds to the union as its data context, while commands are reached through
 * ViewModelBinding. Icons and templates are looked up in this control's resources.
 */
using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.Graph;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl
{
    /// <summary>
    /// The resource is fetched once when the icon is built, not bound, so later changes to that
    /// resource do not reach the icon.
    /// </summary>
    private Icon CreateIcon(string resourceKey, double size)
    {
        var icon = new Icon { Size = size };
        icon.SetValue(Icon.DataProperty, this.FindResource(resourceKey));
        return icon;
    }

    private Control BuildUnionView()
    {
        var union = new StackPanel();
        union.Classes.Add("union");

        // The partner takes the remaining width, and the edit button in column 1 takes only the
        // width it needs.
        var partnerRow = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto") };
        partnerRow.Classes.Add("child-row");
        partnerRow.Bind(Visual.IsVisibleProperty, new Binding("HasPartner"));

        // The "as" cast leaves ContentTemplate null if the resource is missing or is not a data
        // template.
        var partner = new ContentControl { ContentTemplate = this.FindResource("Relative") as IDataTemplate };
        partner.Bind(ContentControl.ContentProperty, new Binding("Partner"));
        partnerRow.Children.Add(partner);

        var edit = new Button { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(edit, 1);
        edit.Classes.Add("flat");
        edit.Classes.Add("square");
        edit.Classes.Add("link-edit");
        edit.Bind(Visual.IsVisibleProperty, new Binding("CanEditCouple"));
        // The command comes from the view model, and the empty Binding on the next line passes the
        // union itself as the parameter, so the command knows which couple to edit.
        edit.Bind(Button.CommandProperty, ViewModelBinding("EditCoupleCommand"));
        edit.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(edit, Texts.Couples.EditTip);
        // The accessible name is built from the partner's name by the converter, and FallbackValue
        // covers a union with no partner.
        edit.Bind(AutomationProperties.NameProperty, new Binding("Partner.Name")
        {
            FallbackValue = null,
            Converter = PersonViewTexts.EditCoupleWith
        });
        edit.Content = CreateIcon("Solnolio.Icon.Partners", 14);
        partnerRow.Children.Add(edit);
        union.Children.Add(partnerRow);

        var note = new TextBlock();
        note.Classes.Add("muted");
        note.Classes.Add("small");
        note.Classes.Add("union-note");
        note.Bind(TextBlock.TextProperty, new Binding("Note"));
        note.Bind(Visual.IsVisibleProperty, new Binding("HasNote"));
        union.Children.Add(note);

        var link = new Button { HorizontalAlignment = HorizontalAlignment.Left };
        link.Classes.Add("flat");
        link.Classes.Add("union-link");
        link.Bind(Visual.IsVisibleProperty, new Binding("CanLinkOtherParent"));
        link.Bind(Button.CommandProperty, ViewModelBinding("LinkOtherParentCommand"));
        link.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(link, Texts.Person.LinkOtherParentTip);
        // The name is set once rather than bound because its text never changes.
        AutomationProperties.SetName(link, Texts.Person.LinkOtherParent);

        var linkContent = new StackPanel();
        linkContent.Classes.Add("navitem");
        linkContent.Children.Add(CreateIcon("Solnolio.Icon.Link", 13));
        var linkText = new TextBlock
        {
            Text = Texts.Person.LinkOtherParentEllipsis,
            Margin = new Thickness(6, 0, 0, 0)
        };
        linkText.Classes.Add("small");
        linkContent.Children.Add(linkText);
        link.Content = linkContent;
        union.Children.Add(link);

        var orderHint = new TextBlock { TextWrapping = TextWrapping.Wrap };
        orderHint.Classes.Add("small");
        orderHint.Classes.Add("order-hint");
        orderHint.Classes.Add("union-note");
        // Order may be null; the fallback keeps the text empty instead of raising a binding
        // error.
        orderHint.Bind(TextBlock.TextProperty, new Binding("Order.Hint") { FallbackValue = null });
        orderHint.Bind(Visual.IsVisibleProperty, new Binding("HasOrderHint"));
        union.Children.Add(orderHint);

        var children = new ItemsControl { ItemTemplate = this.FindResource("RelativeChild") as IDataTemplate };
        children.Classes.Add("union-children");
        children.Bind(ItemsControl.ItemsSourceProperty, new Binding("Children"));
        // Turns on the attached ChildReorder behaviour for this children list.
        ChildReorder.SetIsEnabled(children, true);
        union.Children.Add(children);

        return union;
    }
}
