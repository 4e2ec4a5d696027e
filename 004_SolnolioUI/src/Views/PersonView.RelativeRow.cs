/*
 * Builds in code the clickable row for one relative: a small avatar in an auto-sized left column
 * and a stack of name, lifespan and relation text filling the rest. Every visual part gets its
 * data through bindings on the row's DataContext, and bound style classes let the theme restyle
 * the avatar and label by state.
 */
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Solnolio.UI.Views;

public partial class PersonView : UserControl {
    /// <summary>
    /// Builds one relative row in code; every binding is relative to the row's DataContext, so the
    /// item must expose PersonId, FactKey, Name, Parts, Initials, Life, Label and
    /// Avatar.
    /// </summary>
    private static Button BuildRelativeRow() {
        var button = new Button();
        button.Classes.Add("menu-row");
        button.Classes.Add("relative");
        // The command is looked up on the nearest enclosing UserControl's DataContext, not on the
        // row item, so all rows share one command; without such an ancestor the binding fails and
        // the command stays unset.
        button.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand") {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        // PersonId feeds both the click command and the OpenInNewTab attached property, so both
        // ways of opening target the same person.
        button.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
        button.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
        ToolTip.SetTip(button, Texts.Person.OpenThisPerson);
        button.Bind(FactHighlight.KeyProperty, new Binding("FactKey"));
        button.Bind(AutomationProperties.NameProperty, new Binding("Name"));

        var grid = new Grid {
            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
            ColumnSpacing = 10
        };
        button.Content = grid;

        var avatar = new Border();
        grid.Children.Add(avatar);
        avatar.Classes.Add("avatar-small");
        // This class and the next are bound to opposite values of the same flag, so exactly one of
        // them applies. If Avatar is null, the fallbacks choose the initials style.
        avatar.BindClass("has-picture", new Binding("Avatar.HasPicture") { FallbackValue = false }, null);
        avatar.BindClass("initials", new Binding("!Avatar.HasPicture") { FallbackValue = true }, null);
        avatar.BindClass("male", new Binding("Avatar.IsMale") { FallbackValue = false }, null);
        avatar.BindClass("female", new Binding("Avatar.IsFemale") { FallbackValue = false }, null);
        avatar.BindClass("sex-unknown", new Binding("Avatar.IsSexUnknown") { FallbackValue = false }, null);

        var avatarPanel = new Panel();
        avatar.Child = avatarPanel;

        var initials = new TextBlock();
        avatarPanel.Children.Add(initials);
        initials.Bind(TextBlock.TextProperty, new Binding("Initials"));
        // This visibility is the inverse of the picture's below, with fallbacks that show initials
        // when Avatar is missing.
        initials.Bind(Visual.IsVisibleProperty, new Binding("!Avatar.HasPicture") { FallbackValue = true });

        var picture = new MediaImage();
        avatarPanel.Children.Add(picture);
        picture.Bind(MediaImage.SourceProperty, new Binding("Avatar.Bitmap"));
        picture.Bind(MediaImage.FileProperty, new Binding("Avatar.File"));
        picture.Bind(MediaImage.DisplayProperty, new Binding("Avatar.Display"));
        // Set directly rather than bound, so every row's image is marked as a person picture.
        picture.IsPersonPicture = true;
        picture.Bind(Visual.IsVisibleProperty, new Binding("Avatar.HasPicture") { FallbackValue = false });

        var details = new StackPanel();
        grid.Children.Add(details);
        // Column 1 is the "*" column, so the details take whatever width the avatar leaves.
        Grid.SetColumn(details, 1);
        details.Spacing = 1;
        details.VerticalAlignment = VerticalAlignment.Center;

        var nameRow = new DockPanel();
        details.Children.Add(nameRow);

        var kin = new KinMarker();
        nameRow.Children.Add(kin);
        // Docked left; the name, added last, fills the remaining width because DockPanel fills its
        // last child by default.
        DockPanel.SetDock(kin, Dock.Left);
        kin.Bind(KinMarker.PersonIdProperty, new Binding("PersonId"));
        kin.CollapsesWhenEmpty = true;

        var name = new NameBlock();
        nameRow.Children.Add(name);
        name.Classes.Add("relative-name");
        name.Bind(NameBlock.PersonNameProperty, new Binding("Parts"));
        name.Bind(NameBlock.TextProperty, new Binding("Name"));

        var lifespan = new TextBlock();
        details.Children.Add(lifespan);
        lifespan.Classes.Add("muted");
        lifespan.Classes.Add("small");
        lifespan.Bind(TextBlock.TextProperty, new Binding("Life"));
        // Hidden lines take no space, so the StackPanel's spacing is not applied to an empty
        // lifespan or label.
        lifespan.Bind(Visual.IsVisibleProperty, new Binding("HasLife"));

        var relation = new TextBlock();
        details.Children.Add(relation);
        relation.Classes.Add("small");
        relation.Classes.Add("relation-label");
        relation.BindClass("warning", new Binding("IsWarning"), null);
        relation.Bind(TextBlock.TextProperty, new Binding("Label"));
        relation.Bind(Visual.IsVisibleProperty, new Binding("HasLabel"));

        return button;
    }
}
