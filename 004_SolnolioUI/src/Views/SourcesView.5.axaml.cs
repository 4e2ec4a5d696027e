using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using Solnolio.UI.Controls;
using Solnolio.UI.ViewModels;
using Solnolio.Core.Localization;

namespace Solnolio.UI.Views;

/// <summary>
/// The sources list. The source detail view shows its title and details up
/// top, then its linked media, and below, the facts it supports.
/// </summary>
public partial class SourcesView : UserControl
{
    public SourcesView()
    {
        // InitializeComponent must run first, or FindControl finds nothing and neither button gets
        // its handler.
        InitializeComponent();

        // Needs the window host, so it can't live in XAML.
        if (this.FindControl<Button>("AddFromTextButton") is { } addFromText)
            addFromText.Click += OnAddFromTextClicked;
        // If either button is missing from the layout, it is skipped without error.
        if (this.FindControl<Button>("AddSourceButton") is { } addSource)
            addSource.Click += OnAddSourceClicked;
    }

    /// <summary>Asks where to save a sources report - TSV, Markdown, or QR
    /// image, picked by the file's extension - and writes it.</summary>
    private static async void OnExportClicked(object? sender, RoutedEventArgs e)
    {
        // Quietly does nothing unless the button carries the view model and its top level can show
        // a save dialog.
        if (sender is not Button { DataContext: SourcesViewModel vm }
            || TopLevel.GetTopLevel(sender as Visual) is not { } top
            || top.StorageProvider is not { CanSave: true } provider)
            return;

        // The suggested name ends in .tsv, so TSV is what the user gets unless they change the
        // name or type.
        var file = await provider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = Texts.Dialogs.ExportSources,
            SuggestedFileName = "sources.tsv",
            FileTypeChoices =
            [
                TextFilters.Tsv,
                TextFilters.Markdown,
                new FilePickerFileType("PNG image") { Patterns = new[] { "*.png" } }
            ]
        });
        // A cancelled picker gives null, and nothing is written.
        if (file is not null)
            vm.ExportSources(file.Path.LocalPath);
    }

    /// <summary>Turns pasted citations - a tab-separated sources export - into
    /// more sources.</summary>
    private async void OnAddFromTextClicked(object? sender, RoutedEventArgs e)
    {
        // Only a Window can own the dialog, so in any other host the click does nothing.
        if (sender is not Button { DataContext: SourcesViewModel vm } || this.GetVisualRoot() is not Window owner)
            return;
        await vm.AddSourcesFromTextAsync(owner);
    }

    /// <summary>The add-a-source window, and if it was filled in, the new
    /// source behind it.</summary>
    private async void OnAddSourceClicked(object? sender, RoutedEventArgs e)
    {
        if (sender is not Button { DataContext: SourcesViewModel vm } || this.GetVisualRoot() is not Window owner)
            return;
        await vm.AddSourceAsync(owner);
    }
}
