using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView
{
    /// <summary>A person's name: its parts, what the source wrote, its period, whether it is the one shown.</summary>
    private static StackPanel BuildNameDialog()
    {
        var fields = new StackPanel();
        fields.Classes.Add("fields");
        // NameFields takes Fields as its own DataContext, while the preview below reads
        // Fields.Preview from the dialog's context, so both follow the same Fields object.
        fields.Children.Add(new NameFields { [!StyledElement.DataContextProperty] = new Binding("Fields") });
        var preview = new TextBlock { [!TextBlock.TextProperty] = new Binding("Fields.Preview") };
        preview.Classes.Add("small-help");
        preview.Classes.Add("muted");
        fields.Children.Add(preview);
        // Each optional field hides its caption and editor together through the named property,
        // and the Field helper places nothing else around them.
        fields.Children.Add(Field(Texts.Names.TextInSource, "ShowsText", new TextBox { [!TextBox.TextProperty] = new Binding("Text") }));
        fields.Children.Add(Field(Texts.Common.Language, "ShowsLanguage", new TextBox { [!TextBox.TextProperty] = new Binding("Language") }));
        fields.Children.Add(Field(Texts.Names.UsedInPeriod, "ShowsDate", new DateField { [!StyledElement.DataContextProperty] = new Binding("Period") }));
        var preferred = new CheckBox
        {
            Content = Texts.Names.Preferred,
            [!ToggleButton.IsCheckedProperty] = new Binding("IsPreferred"),
            [!InputElement.IsEnabledProperty] = new Binding("CanChangePreferred"),
            [!ToolTip.TipProperty] = new Binding("PreferredHelp"),
        };
        fields.Children.Add(preferred);
        fields.Children.Add(new FactCitationsView
        {
            [!StyledElement.DataContextProperty] = new Binding("Citations"),
            [!Visual.IsVisibleProperty] = new Binding("HasCitations"),
        });
        var delete = new Button
        {
            Content = Texts.Common.DeleteEllipsis,
            [!Button.CommandProperty] = new Binding("DeleteCommand"),
            [!Visual.IsVisibleProperty] = new Binding("CanDelete"),
        };
        delete.Classes.Add("flat");
        delete.Classes.Add("danger");
        return BuildDialogFrame(fields, delete);

        // The shownWhen argument is a binding path on the dialog's view model, not a value, so it
        // must name a bool property.
        static StackPanel Field(string label, string shownWhen, Control editor)
        {
            var name = new TextBlock { Text = label };
            name.Classes.Add("setting-name");
            var field = new StackPanel { Children = { name, editor }, [!Visual.IsVisibleProperty] = new Binding(shownWhen) };
            field.Classes.Add("field");
            return field;
        }
    }

    /// <summary>The photo with the square that becomes the person's picture, and who that person is.</summary>
    private static StackPanel BuildPersonPictureDialog()
    {
        var help = new TextBlock { TextWrapping = TextWrapping.Wrap, [!TextBlock.TextProperty] = new Binding("Help") };
        help.Classes.Add("muted");
        // The host reads the dialog, so the search shows only while no one is chosen.
        var search = new Panel
        {
            [!Visual.IsVisibleProperty] = new Binding("!HasPerson"),
            Children = { new PersonPicker { [!StyledElement.DataContextProperty] = new Binding("PersonSearch") } },
        };
        var change = new Button
        {
            Content = Texts.Common.Change,
            HorizontalAlignment = HorizontalAlignment.Left,
            [!Button.CommandProperty] = new Binding("ChangePersonCommand"),
            [!Visual.IsVisibleProperty] = new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings = { new Binding("HasPerson"), new Binding("CanChangePerson") },
            },
        };
        change.Classes.Add("outlined");
        var photo = new MediaCropEditor
        {
            Height = 360,
            [!MediaImage.SourceProperty] = new Binding("Picture"),
            [!MediaImage.FileProperty] = new Binding("File"),
            [!MediaCropEditor.CropProperty] = new Binding("Crop") { Mode = BindingMode.TwoWay },
        };
        return BuildDialogFrame(help, search, change, photo);
    }
}
