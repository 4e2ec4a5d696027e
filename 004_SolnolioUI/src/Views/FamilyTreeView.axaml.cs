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
    /// <summary>Builds one note row of the task details.</summary>
    private Control BuildNoteRow()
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
        editButton.Bind(Button.CommandProperty, AncestorViewModelBinding(nameof(ResearchViewModel.EditNoteCommand)));
        // An empty Binding passes the row's DataContext, the note row itself, so the command
        // knows which row was clicked.
        editButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(editButton, Texts.Common.Edit);
        // The name converter gets the row's Title, so the spoken name names the note.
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
        copyButton.Bind(Visual.IsVisibleProperty, new Binding("CanCopy"));
        copyButton.Bind(Button.CommandProperty, AncestorViewModelBinding(nameof(ResearchViewModel.CopyNoteCommand)));
        copyButton.Bind(Button.CommandParameterProperty, new Binding());
        ToolTip.SetTip(copyButton, Texts.Research.CopyNoteTip);
        // Same as the edit button: the converter sees Title; visibility follows CanCopy.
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
        detail.Bind(TextBlock.TextProperty, new Binding("Shared"));
        // Only null hides the line; an empty string leaves a blank visible line.
        detail.Bind(Visual.IsVisibleProperty, new Binding("Shared") { Converter = ObjectConverters.IsNotNull });
        content.Children.Add(detail);

        return row;
    }

    /// <summary>
    /// Walks up to the nearest UserControl and reads the command from its DataContext, because each
    /// row's own DataContext is the note row, which has no commands.
    /// </summary>
    private static Binding AncestorViewModelBinding(string commandName)
        => new Binding("DataContext." + commandName)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(UserControl) },
        };
}
