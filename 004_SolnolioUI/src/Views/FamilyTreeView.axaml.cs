using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Solnolio.Core.Localization;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class ResearchView : UserControl
{
    /// <summary>
    /// Name for the per-person edit/view button: "Edit Note" when the person
    /// already has a note, "Add Note" when they don't.
    /// </summary>
    public static readonly IValueConverter EditNoteName = new FuncValueConverter<object?, string>(value
        => value is string s && !string.IsNullOrWhiteSpace(s) ? Texts.Research.EditNote : Texts.Research.AddNote);

    /// <summary>"Copy Note" when there's something to copy; "No note" otherwise.</summary>
    public static readonly IValueConverter CopyNoteName = new FuncValueConverter<object?, string>(value
        => value is string s && !string.IsNullOrWhiteSpace(s) ? Texts.Research.CopyNote : Texts.Research.NoNote);

    /// <summary>Builds one person row of the research list.</summary>
    private Control BuildPersonRow()
    {
        var row = new Border();
        row.Classes.Add("person-row");

        var content = new StackPanel { Spacing = 3 };
        row.Child = content;

        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions
            {
                new ColumnDefinition(new GridLength(1, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Auto),
            },
        };
        content.Children.Add(header);

        var editButton = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Center,
        };
        editButton.Classes.Add("title-link");
        editButton.Bind(Button.CommandProperty, AncestorViewModelBinding(nameof(ResearchViewModel.EditCommand)));
        // An empty Binding passes the row's DataContext, the person item itself, so the command
        // knows which row was clicked.
        editButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(editButton, Texts.Common.Edit);
        // The name converter gets the row's Title, not its note, so the "Edit Note"/"Add Note"
        // choice follows whether Title is non-blank rather than whether a note exists.
        editButton.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = EditNoteName });

        var title = new TextBlock();
        title.Classes.Add("row-title");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        editButton.Content = title;
        header.Children.Add(editButton);

        var copyButton = new Button { VerticalAlignment = VerticalAlignment.Center };
        Grid.SetColumn(copyButton, 1);
        copyButton.Classes.Add("flat");
        copyButton.Classes.Add("square");
        // Hidden rows take no column width, so the Auto column collapses and the title spans the
        // full header.
        copyButton.Bind(Visual.IsVisibleProperty, new Binding("HasNote"));
        copyButton.Bind(Button.CommandProperty, AncestorViewModelBinding(nameof(ResearchViewModel.CopyNoteCommand)));
        copyButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(copyButton, Texts.Research.CopyNoteTip);
        // Same as the edit button: the converter sees Title, so the name reads "Copy Note" for any
        // row with a non-blank title, even though visibility follows HasNote.
        copyButton.Bind(AutomationProperties.NameProperty, new Binding("Title") { Converter = CopyNoteName });

        var copyIcon = new Icon { Size = 14 };
        copyIcon.SetValue(Icon.DataProperty, this.FindResource("Solnolio.Icon.Copy"));
        copyButton.Content = copyIcon;
        header.Children.Add(copyButton);

        var note = new SelectableTextBlock { TextWrapping = TextWrapping.Wrap };
        // OneWay keeps selection edits in the SelectableTextBlock from writing back to the item's
        // Text.
        note.Bind(TextBlock.TextProperty, new Binding("Text") { Mode = BindingMode.OneWay });
        content.Children.Add(note);

        var detail = new TextBlock { TextWrapping = TextWrapping.Wrap };
        detail.Classes.Add("muted");
        detail.Classes.Add("small");
        detail.Bind(TextBlock.TextProperty, new Binding("Source"));
        // Only null hides the line; an empty string leaves a blank visible line.
        detail.Bind(Visual.IsVisibleProperty, new Binding("Source") { Converter = ObjectConverters.IsNotNull });
        content.Children.Add(detail);

        return row;
    }

    /// <summary>
    /// Walks up to the nearest UserControl and reads the command from its DataContext, because each
    /// row's own DataContext is the person item, which has no commands.
    /// </summary>
    private static Binding AncestorViewModelBinding(string commandName)
        => new Binding("DataContext." + commandName)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        };
}
