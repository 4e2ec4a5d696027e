/*
 * Builds the controls the dialog host shows for each kind of dialog view model. RegisterDialogs
 * adds a FuncDataTemplate per view model type to DialogHost.DataTemplates, and their order decides
 * which builder serves a given dialog. BuildDialogFrame is the shared shell: a title, any body
 * controls and a cancel/confirm row, all bound by property name to whatever dialog view model
 * becomes the DataContext. BuildTextDialog fills that shell with a label, a text box, help text
 * and an optional folder row.
 */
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
        // Since the first matching template wins, a template for a type deriving from
        // DialogViewModel must be added above the final line, or the catch-all at the end serves
        // it instead.
        var dialogs = DialogHost.DataTemplates;
        // Each lambda ignores its two arguments, the data item and the name scope. The built
        // control gets the dialog view model as its DataContext, and its bindings resolve through
        // that.
        dialogs.Add(new FuncDataTemplate<MessageDialogViewModel>((_, _) => (Control)LegendAndDialogTemplates.BuildMessageDialog(null!)));
        dialogs.Add(new FuncDataTemplate<ProgressDialogViewModel>((_, _) => BuildProgressDialog()));
        dialogs.Add(new FuncDataTemplate<TextDialogViewModel>((_, _) => BuildTextDialog()));
        dialogs.Add(new FuncDataTemplate<WelcomeDialogViewModel>((_, _) => new WelcomeDialogView()));
        dialogs.Add(new FuncDataTemplate<GedcomExportDialogViewModel>((_, _) => BuildGedcomExportDialog()));
        dialogs.Add(new FuncDataTemplate<WebsiteExportDialogViewModel>((_, _) => new WebsiteExportDialogView()));
        dialogs.Add(new FuncDataTemplate<EventDialogViewModel>((_, _) => BuildEventEditorDialog()));
        dialogs.Add(new FuncDataTemplate<AddPersonDialogViewModel>((_, _) => BuildPersonDialog()));
        dialogs.Add(new FuncDataTemplate<NewPersonDialogViewModel>((_, _) => new NewPersonDialogView()));
        dialogs.Add(new FuncDataTemplate<EditPersonDialogViewModel>((_, _) => BuildEditPersonDialog()));
        dialogs.Add(new FuncDataTemplate<NameDialogViewModel>((_, _) => BuildNameDialog()));
        dialogs.Add(new FuncDataTemplate<NoteDialogViewModel>((_, _) => BuildNoteEditorDialog()));
        dialogs.Add(new FuncDataTemplate<ParentLinkDialogViewModel>((_, _) => BuildLinkEditorDialog()));
        dialogs.Add(new FuncDataTemplate<CoupleDialogViewModel>((_, _) => BuildCoupleEditor()));
        dialogs.Add(new FuncDataTemplate<LinkRelativesDialogViewModel>((_, _) => BuildOtherParentDialog()));
        dialogs.Add(new FuncDataTemplate<RemoveParentLinkDialogViewModel>((_, _) => BuildLooseCouplesDialog()));
        dialogs.Add(new FuncDataTemplate<CitationDialogViewModel>((_, _) => BuildCitationDialog()));
        dialogs.Add(new FuncDataTemplate<SourceDialogViewModel>((_, _) => BuildSourceDialog()));
        dialogs.Add(new FuncDataTemplate<RepositoryDialogViewModel>((_, _) => BuildRepositoryDialog()));
        dialogs.Add(new FuncDataTemplate<CopyNoteDialogViewModel>((_, _) => BuildCopyNoteDialog()));
        dialogs.Add(new FuncDataTemplate<PersonPictureDialogViewModel>((_, _) => BuildPersonPictureDialog()));
        dialogs.Add(new FuncDataTemplate<PlaceEditDialogViewModel>((_, _) => BuildPlaceDialog()));
        dialogs.Add(new FuncDataTemplate<PlaceNameDialogViewModel>((_, _) => BuildPlaceNameDialog()));
        dialogs.Add(new FuncDataTemplate<CoordinateLookupDialogViewModel>((_, _) => PlaceLookupLayout.BuildPlaceLookupDialog()));
        dialogs.Add(new FuncDataTemplate<PlaceChooserDialogViewModel>((_, _) => new PlaceChooserView()));
        dialogs.Add(new FuncDataTemplate<ProblemFixDialogViewModel>((_, _) => BuildFixListDialog()));
        dialogs.Add(new FuncDataTemplate<OnlineSearchDialogViewModel>((_, _) => BuildOnlineSearchEditor()));
        dialogs.Add(new FuncDataTemplate<HistoricalEventDialogViewModel>((_, _) => BuildHistoricalEventDialog()));
        dialogs.Add(new FuncDataTemplate<ResearchTaskDialogViewModel>((_, _) => new ResearchTaskDialogView()));
        dialogs.Add(new FuncDataTemplate<ResearchScoreDialogViewModel>((_, _) => BuildResearchScoreDialog()));
        dialogs.Add(new FuncDataTemplate<MergeDialogViewModel>((_, _) => BuildMergeDialog()));
        dialogs.Add(new FuncDataTemplate<MediaViewerDialogViewModel>((_, _) => (Control)LegendAndDialogTemplates.BuildMediaViewerDialog(null!)));
        dialogs.Add(new FuncDataTemplate<MediaPickerDialogViewModel>((_, _) => BuildMediaPickerDialog()));
        dialogs.Add(new FuncDataTemplate<PrintDialogViewModel>((_, _) => BuildPrintDialog()));
        dialogs.Add(new FuncDataTemplate<CollectionDialogViewModel>((_, _) => BuildEditDialog()));
        dialogs.Add(new FuncDataTemplate<MediaDialogViewModel>((_, _) => BuildMediaDetailsDialog()));
        dialogs.Add(new FuncDataTemplate<MediaBatchDialogViewModel>((_, _) => BuildBatchDetailsDialog()));
        dialogs.Add(new FuncDataTemplate<MediaLinkDialogViewModel>((_, _) => BuildMediaLinkDialog()));
        // Called with no body, the frame shows only the title and the button row.
        dialogs.Add(new FuncDataTemplate<DialogViewModel>((_, _) => BuildDialogFrame()));
    }

    /// <summary>A dialog's title over its cancel and confirm buttons.</summary>
    private static StackPanel BuildDialogFrame(params Control[] body)
    {
        var dialog = new StackPanel();
        dialog.Classes.Add("dialog");

        var title = new TextBlock { TextWrapping = TextWrapping.Wrap };
        title.Classes.Add("h2");
        // These bindings are by property name with no source, so they resolve against the
        // DataContext at run time; renaming a view-model property breaks them without a compile
        // error.
        title.Bind(TextBlock.TextProperty, new Binding("Title"));
        dialog.Children.Add(title);
        // Body controls sit between the title and the buttons, in the order they were passed.
        dialog.Children.AddRange(body);

        var buttons = new StackPanel();
        buttons.Classes.Add("dialog-buttons");
        var cancel = new Button();
        cancel.Classes.Add("outlined");
        cancel.Bind(ContentControl.ContentProperty, new Binding("CancelText"));
        cancel.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        // A dialog whose HasCancel is false shows the confirm button alone.
        cancel.Bind(Visual.IsVisibleProperty, new Binding("HasCancel"));
        buttons.Children.Add(cancel);
        // IsDefault lets the Enter key press confirm.
        var confirm = new Button { IsDefault = true };
        confirm.Classes.Add("primary");
        // The danger class is present only while IsDestructive is true, so styles can mark
        // destructive confirms.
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
        // TwoWay writes each edit back to the view model's Text.
        text.Bind(TextBox.TextProperty, new Binding("Text") { Mode = BindingMode.TwoWay });
        FocusOnShow.SetIsEnabled(text, true);
        var help = new TextBlock { TextWrapping = TextWrapping.Wrap };
        help.Classes.Add("muted");
        help.Bind(TextBlock.TextProperty, new Binding("Help"));

        var folder = new DockPanel();
        // The whole folder row, button and path, is hidden unless HasFolder is true.
        folder.Bind(Visual.IsVisibleProperty, new Binding("HasFolder"));
        var pick = new Button { Content = Texts.Common.Change, Margin = new Thickness(8, 0, 0, 0) };
        pick.Classes.Add("outlined");
        pick.Bind(Button.CommandProperty, new Binding("PickFolderCommand"));
        // The button is docked right and added first, so the path, as the last child of the
        // DockPanel, fills the remaining width and trims long paths with an ellipsis.
        DockPanel.SetDock(pick, Dock.Right);
        folder.Children.Add(pick);
        var path = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center };
        path.Classes.Add("muted");
        path.Bind(TextBlock.TextProperty, new Binding("Folder"));
        folder.Children.Add(path);

        // Label, text box, help and folder row stack in this order between the title and the
        // buttons.
        return BuildDialogFrame(label, text, help, folder);
    }
}
