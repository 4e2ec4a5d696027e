/*
 * Builds the merge dialog's layout in code and ties every changing piece to properties of the
 * inherited data context through bindings. Title, message, the headings and notes of the two
 * sources, the field list and both buttons' text and commands are looked up by property path. Each
 * `MergeFieldChoice` in `Fields` is drawn by `BuildChoicePair`. `CreateSourceHeader` supplies the
 * two column headers.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView : UserControl
{
    private Control BuildMergeDialog()
    {
        // The rows hold the title, the message, the scrolling field list that takes all leftover
        // height, and the button bar. The title gets no `Grid.SetRow`, so it sits in row 0.
        var grid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,*,Auto") };
        grid.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        grid.Children.Add(title);

        var description = new TextBlock { TextWrapping = TextWrapping.Wrap };
        Grid.SetRow(description, 1);
        description.Classes.Add("muted");
        description.Classes.Add("small-help");
        description.Bind(TextBlock.TextProperty, new Binding("Message"));
        grid.Children.Add(description);

        // With horizontal scrolling disabled, the content width is limited to the viewport, so the
        // wrapping text blocks wrap instead of widening the dialog.
        var scrollViewer = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled };
        Grid.SetRow(scrollViewer, 2);
        scrollViewer.Classes.Add("dialog-fields");
        grid.Children.Add(scrollViewer);

        var fields = new StackPanel { Spacing = 12, Margin = new Thickness(0, 8, 16, 0) };
        scrollViewer.Content = fields;

        // Two equal star columns, one per source. Each header picks its column through the index
        // passed to `CreateSourceHeader`.
        var headers = new Grid { ColumnDefinitions = new ColumnDefinitions("*,*"), ColumnSpacing = 16 };
        headers.Children.Add(CreateSourceHeader("FirstHeading", "FirstNote", 0));
        headers.Children.Add(CreateSourceHeader("SecondHeading", "SecondNote", 1));
        fields.Children.Add(headers);

        var choices = new ItemsControl
        {
            ItemTemplate = new FuncDataTemplate<MergeFieldChoice>((_, _) => BuildChoicePair())
        };
        choices.Bind(ItemsControl.ItemsSourceProperty, new Binding("Fields"));
        fields.Children.Add(choices);

        var note = new TextBlock
        {
            Text = Solnolio.Core.Localization.Texts.Sources.CompareSame,
            TextWrapping = TextWrapping.Wrap
        };
        note.Classes.Add("small");
        note.Classes.Add("muted");
        fields.Children.Add(note);

        var buttons = new StackPanel();
        Grid.SetRow(buttons, 3);
        buttons.Classes.Add("dialog-buttons");
        grid.Children.Add(buttons);

        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttons.Children.Add(cancel);

        var confirm = new Button();
        confirm.Classes.Add("primary");
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        FocusOnShow.SetIsEnabled(confirm, true);
        buttons.Children.Add(confirm);

        return grid;
    }

    /// <summary>
    /// The two paths are binding paths on the inherited data context, so column 0 shows
    /// `FirstHeading` over `FirstNote`.
    /// </summary>
    private static Control CreateSourceHeader(string titlePath, string subtitlePath, int column)
    {
        var header = new StackPanel { Spacing = 2 };
        Grid.SetColumn(header, column);

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("card-title");
        title.Bind(TextBlock.TextProperty, new Binding(titlePath));
        header.Children.Add(title);

        var subtitle = new TextBlock();
        subtitle.Classes.Add("small");
        subtitle.Classes.Add("muted");
        subtitle.Bind(TextBlock.TextProperty, new Binding(subtitlePath));
        header.Children.Add(subtitle);

        return header;
    }
}
