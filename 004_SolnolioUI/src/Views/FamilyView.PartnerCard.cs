/*
 * Builds the partner card for the family view entirely in code. Every visual state comes from
 * bindings against the card's inherited data context, not from values set once. A square avatar
 * shows either initials or a picture, and a text column shows the role, the name as an open-person
 * button, a "not recorded" placeholder and the life dates. PersonId switches the card between a
 * known partner, with a clickable name, and an unknown one, with a muted placeholder and the
 * "unknown" style class.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using CommunityToolkit.Mvvm.Messaging;

namespace Solnolio.UI.Views;

public partial class FamilyView : UserControl
{
    /// <summary>
    /// Static and stateless, so each call yields a fresh card that only shows data once placed
    /// under a data context.
    /// </summary>
    private static Border BuildPartnerCard()
    {
        var card = new Border();
        card.Classes.Add("card");
        card.Classes.Add("person-card");
        card.Classes.Add("partner-card");
        // Uses the same null test on PersonId that hides the open button and shows the
        // placeholder, so styling and visible content stay in step.
        card.BindClass("unknown", new Binding("PersonId") { Converter = ObjectConverters.IsNull }, null!);
        // FallbackValue true treats an unresolvable Avatar path as having no picture, so the card
        // keeps the initials class instead of losing both states.
        card.BindClass("initials", new Binding("!Avatar.HasPicture") { FallbackValue = true }, null!);

        var content = new LeadingSquarePanel();
        content.Classes.Add("partner-card-content");
        card.Child = content;

        var avatar = new Border();
        avatar.Classes.Add("person-avatar");
        avatar.Classes.Add("partner-avatar");
        avatar.BindClass("male", new Binding("Avatar.IsMale") { FallbackValue = false }, null!);
        avatar.BindClass("female", new Binding("Avatar.IsFemale") { FallbackValue = false }, null!);
        avatar.BindClass("sex-unknown", new Binding("Avatar.IsSexUnknown") { FallbackValue = false }, null!);
        content.Children.Add(avatar);

        var avatarPanel = new Panel();
        avatar.Child = avatarPanel;

        var initials = new TextBlock();
        initials.Bind(TextBlock.TextProperty, new Binding("Initials"));
        // Together with the inverted fallback on the picture below, exactly one of initials or
        // picture is visible, even when Avatar is missing.
        initials.Bind(Visual.IsVisibleProperty, new Binding("!Avatar.HasPicture") { FallbackValue = true });
        avatarPanel.Children.Add(initials);

        var picture = new MediaImage();
        picture.Bind(MediaImage.SourceProperty, new Binding("Avatar.Bitmap"));
        picture.Bind(MediaImage.FileProperty, new Binding("Avatar.File"));
        picture.Bind(MediaImage.DisplayProperty, new Binding("Avatar.Display"));
        picture.IsPersonPicture = true;
        picture.Bind(Visual.IsVisibleProperty, new Binding("Avatar.HasPicture") { FallbackValue = false });
        avatarPanel.Children.Add(picture);

        var text = new StackPanel
        {
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center
        };
        text.Classes.Add("partner-text");
        content.Children.Add(text);

        var label = new TextBlock();
        label.Classes.Add("eyebrow");
        label.Bind(TextBlock.TextProperty, new Binding("Role"));
        text.Children.Add(label);

        var openButton = new Button();
        openButton.Classes.Add("title-link");
        openButton.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNotNull });
        // The card's own data context is the partner item, so the command is fetched from the
        // nearest enclosing UserControl's data context instead.
        openButton.Bind(Button.CommandProperty, new Binding("DataContext.OpenPersonCommand")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) }
        });
        openButton.Bind(Button.CommandParameterProperty, new Binding("PersonId"));
        openButton.Bind(OpenInNewTab.PersonProperty, new Binding("PersonId"));
        ToolTip.SetTip(openButton, Texts.Family.OpenThisPerson);
        openButton.Bind(AutomationProperties.NameProperty, new Binding("OpenName"));
        text.Children.Add(openButton);

        var name = new TextBlock();
        name.Classes.Add("partner-name");
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        name.TextWrapping = TextWrapping.Wrap;
        // The name text is the button's content, so the wrapped name itself is the click target.
        openButton.Content = name;

        var notRecorded = new TextBlock();
        notRecorded.Classes.Add("partner-name");
        notRecorded.Classes.Add("muted");
        notRecorded.Text = Texts.Family.NotRecorded;
        notRecorded.Bind(Visual.IsVisibleProperty, new Binding("PersonId") { Converter = ObjectConverters.IsNull });
        text.Children.Add(notRecorded);

        var dates = new TextBlock();
        dates.Classes.Add("muted");
        dates.Classes.Add("small");
        dates.Bind(TextBlock.TextProperty, new Binding("Life"));
        // Dates follow HasLife alone, so they can appear for an unknown partner too.
        dates.Bind(Visual.IsVisibleProperty, new Binding("HasLife"));
        text.Children.Add(dates);

        return card;
    }
}
