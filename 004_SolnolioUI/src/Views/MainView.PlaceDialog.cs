using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Avalonia.Input;
using Avalonia.Threading;

namespace Solnolio.UI.Views;

/// <summary>
/// Root content view of the application.
/// </summary>
public partial class MainView : UserControl
{
    /// <summary>
    /// Builds the dialog for entering a place: name, type, coordinates with lookup,
    /// an error line and the dialog buttons.
    /// </summary>
    private Control BuildPlaceDialog()
    {
        var dialog = new StackPanel();
        dialog.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        // Every binding here uses the inherited DataContext, so the dialog only works under a view
        // model exposing these property names.
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);

        // Name
        var nameField = CreateField(Texts.Common.Name);
        var nameBox = new TextBox();
        nameBox.Bind(TextBox.TextProperty, new Binding("Name"));
        nameBox.Bind(InputElement.IsEnabledProperty, new Binding("CanEditName"));
        // The name box is the only control marked to take focus when the dialog appears.
        FocusOnShow.SetIsEnabled(nameBox, true);
        AutomationProperties.SetName(nameBox, Texts.Common.Name);
        nameField.Children.Add(nameBox);

        var readOnlyHint = new TextBlock { TextWrapping = TextWrapping.Wrap };
        readOnlyHint.Classes.Add("small-help");
        readOnlyHint.Classes.Add("muted");
        readOnlyHint.Bind(TextBlock.TextProperty, new Binding("NameHelp"));
        // The hint binds to the negation of CanEditName, so it shows exactly while the name and
        // type boxes are disabled.
        readOnlyHint.Bind(Visual.IsVisibleProperty, new Binding("!CanEditName"));
        nameField.Children.Add(readOnlyHint);
        dialog.Children.Add(nameField);

        // Type
        var typeField = CreateField(Texts.Common.Type);
        var typeBox = new TextBox { PlaceholderText = Texts.Places.TypePlaceholder };
        typeBox.Bind(TextBox.TextProperty, new Binding("PlaceType"));
        typeBox.Bind(InputElement.IsEnabledProperty, new Binding("CanEditName"));
        AutomationProperties.SetName(typeBox, Texts.Common.Type);
        typeField.Children.Add(typeBox);
        dialog.Children.Add(typeField);

        // Coordinates
        var coordinates = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*,Auto") };
        coordinates.Classes.Add("field-row");

        // Latitude and longitude are not tied to CanEditName, so they stay editable even when name
        // and type are locked.
        var latitudeField = CreateField(Texts.Common.Latitude);
        // The placeholders only show the expected decimal format; the text is bound as entered and
        // checked elsewhere.
        var latitudeBox = new TextBox { PlaceholderText = "59.1234" };
        latitudeBox.Bind(TextBox.TextProperty, new Binding("Latitude"));
        AutomationProperties.SetName(latitudeBox, Texts.Common.Latitude);
        latitudeField.Children.Add(latitudeBox);
        coordinates.Children.Add(latitudeField);

        var longitudeField = CreateField(Texts.Common.Longitude);
        Grid.SetColumn(longitudeField, 1);
        var longitudeBox = new TextBox { PlaceholderText = "11.3876" };
        longitudeBox.Bind(TextBox.TextProperty, new Binding("Longitude"));
        AutomationProperties.SetName(longitudeBox, Texts.Common.Longitude);
        longitudeField.Children.Add(longitudeBox);
        coordinates.Children.Add(longitudeField);

        // Bottom alignment lines the button up with the text boxes rather than with the field
        // captions above them.
        var lookupButton = new Button { VerticalAlignment = VerticalAlignment.Bottom };
        Grid.SetColumn(lookupButton, 2);
        lookupButton.Classes.Add("outlined");
        lookupButton.Classes.Add("square");
        lookupButton.Bind(Button.CommandProperty, new Binding("LookUpCommand"));
        // The lookup button is hidden, not disabled, when CanLookUp is false, so the Auto column
        // collapses and the two coordinate fields share the full width.
        lookupButton.Bind(Visual.IsVisibleProperty, new Binding("CanLookUp"));
        ToolTip.SetTip(lookupButton, Texts.Places.LookupTip);
        // The tooltip text doubles as the accessible name because the button shows only an icon.
        AutomationProperties.SetName(lookupButton, Texts.Places.LookupTip);
        var globeIcon = new Icon();
        // Without the globe resource the button still shows, but with an empty icon; lookup still
        // works through the command.
        if (this.TryFindResource("Solnolio.Icon.Globe", out var globe))
        {
            globeIcon.SetValue(Icon.DataProperty, globe);
        }
        lookupButton.Content = globeIcon;
        coordinates.Children.Add(lookupButton);
        dialog.Children.Add(coordinates);

        // Error
        var error = new TextBlock { TextWrapping = TextWrapping.Wrap };
        error.Classes.Add("small");
        error.Classes.Add("error-text");
        error.Bind(TextBlock.TextProperty, new Binding("Problem"));
        // The error line takes space only while HasProblem is true, so the buttons sit right under
        // the fields when there is no error.
        error.Bind(Visual.IsVisibleProperty, new Binding("HasProblem"));
        dialog.Children.Add(error);

        // Buttons
        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");

        var cancelButton = new Button();
        cancelButton.Classes.Add("outlined");
        cancelButton.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancelButton);

        var confirmButton = new Button();
        confirmButton.Classes.Add("primary");
        confirmButton.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirmButton.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirmButton);
        dialog.Children.Add(buttons);

        return dialog;
    }

    /// <summary>
    /// Creates a field panel that starts with a setting-name label.
    /// </summary>
    private static StackPanel CreateField(string label)
    {
        var field = new StackPanel();
        field.Classes.Add("field");
        var caption = new TextBlock { Text = label };
        caption.Classes.Add("setting-name");
        field.Children.Add(caption);
        return field;
    }
}
