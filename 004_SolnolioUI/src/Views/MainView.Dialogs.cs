using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;

namespace Solnolio.UI.Views;

public partial class MainView
{
    /// <summary>
    /// The dialog host's templates, one per dialog view model; the first that fits the dialog on
    /// show is used, so the last one, for any dialog, only serves those without their own.
    /// </summary>
    private void RegisterDialogs()
    {
        var dialogs = DialogHost.DataTemplates;
        dialogs.Add(new FuncDataTemplate<MessageDialogViewModel>((_, _) => (Control)XamlClosure_33.Build_10(null!)));
        dialogs.Add(new FuncDataTemplate<ProgressDialogViewModel>((_, _) => BuildProgressDialog()));
        dialogs.Add(new FuncDataTemplate<TextDialogViewModel>((_, _) => BuildTextDialog()));
        dialogs.Add(new FuncDataTemplate<GedcomExportDialogViewModel>((_, _) => BuildGedcomExportDialog()));
        dialogs.Add(new FuncDataTemplate<DialogViewModel>((_, _) => BuildDialogFrame()));
    }

    /// <summary>A dialog's title over its cancel and confirm buttons.</summary>
    private static StackPanel BuildDialogFrame(params Control[] body)
    {
        var dialog = new StackPanel();
        dialog.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);
        dialog.Children.AddRange(body);

        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        cancel.Bind(Visual.IsVisibleProperty, new Binding("HasCancel"));
        buttons.Children.Add(cancel);
        var confirm = new Button();
        confirm.Classes.Add("primary");
        confirm.BindClass("danger", new Binding("IsDestructive"), null);
        confirm.Bind(ContentControl.ContentProperty, new Binding("ConfirmText"));
        confirm.Bind(Button.CommandProperty, new Binding("ConfirmCommand"));
        buttons.Children.Add(confirm);
        dialog.Children.Add(buttons);
        return dialog;
    }

    /// <summary>Asks for one line of text, and a folder where the dialog offers one.</summary>
    private static StackPanel BuildTextDialog()
    {
        var label = new TextBlock();
        label.Bind(TextBlock.TextProperty, new Binding("Label"));
        var text = new TextBox();
        text.Bind(TextBox.TextProperty, new Binding("Text") { Mode = BindingMode.TwoWay });
        FocusOnShow.SetIsEnabled(text, true);
        var help = new TextBlock { TextWrapping = TextWrapping.Wrap };
        help.Classes.Add("muted");
        help.Bind(TextBlock.TextProperty, new Binding("Help"));

        var folder = new DockPanel();
        folder.Bind(Visual.IsVisibleProperty, new Binding("HasFolder"));
        var pick = new Button { Content = Texts.Common.Change, Margin = new Thickness(8, 0, 0, 0) };
        pick.Classes.Add("outlined");
        pick.Bind(Button.CommandProperty, new Binding("PickFolderCommand"));
        DockPanel.SetDock(pick, Dock.Right);
        folder.Children.Add(pick);
        var path = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
        path.Classes.Add("muted");
        path.Bind(TextBlock.TextProperty, new Binding("Folder"));
        folder.Children.Add(path);

        return BuildDialogFrame(label, text, help, folder);
    }
}
