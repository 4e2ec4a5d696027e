/*
 * Exercises the media page both through its view model and through a headless window. The first
 * test imports one picture twice and answers the duplicate message. It checks that the database
 * holds a single media item. It then selects that item's tile and links it to a sample person
 * through the link dialog. The second test shows a real MediaView and replays drag-enter,
 * drag-over and drop events. It then waits until the page lists exactly one tile.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Platform.Storage;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;
using Xunit;

namespace Solnolio.Tests;

public class MediaTests
{
    /// <summary>A 2 × 2 red PNG.</summary>
    private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACAQMAAABIeJ9nAAAAA1BMVEX/AAAZ4gk3AAAADElEQVQI12NgYGAAAAAEAAEnNCcKAAAAAElFTkSuQmCC";

    [Fact]
    public Task AnImportedPictureIsStoredOnceAndLinkedToThePerson() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var shell = app.ViewModel;
        await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
        // Assert.Single fails unless the name search returns exactly one id, which is kept for the
        // later link check.
        var ole = Assert.Single(await app.Databases.FindPersonsAsync("Ole Haugen", 1));
        var picture = Path.Combine(app.Paths.Root, "farm.png");
        await File.WriteAllBytesAsync(picture, Convert.FromBase64String(Png));

        var pane = shell.Workspace.ActiveTab.ActivePane;
        pane.Section = AppSection.Media;
        var page = Assert.IsType<MediaViewModel>(pane.Page);
        await page.ImportAsync([picture]);
        // The same file again is a duplicate: the page says so, and keeps the one copy.
        var again = page.ImportAsync([picture]);
        // The second import is not awaited yet because it stops on the message dialog; the test
        // waits for that dialog, confirms it, and only then awaits the import, since awaiting
        // first would wait on a dialog nobody answers.
        await Headless.Until(() => shell.Dialog is MessageDialogViewModel);
        shell.Dialog!.ConfirmCommand.Execute(null);
        await again;
        Assert.Single((await app.Databases.ReadMediaAsync()).Items);
        // Tiles are held in rows, so the count sums tiles over every row, and it is polled rather
        // than read once.
        await Headless.Until(() => page.Items.Sum(r => r.Tiles.Count) == 1);

        var tile = page.Items[0].Tiles[0];
        page.Select(tile);
        // The dialog is checked on the next line without waiting, so LinkCommand must set
        // shell.Dialog before its first await; its task is awaited only after the dialog is
        // confirmed.
        var linking = page.LinkCommand.ExecuteAsync(null);
        var dialog = Assert.IsType<MediaLinkDialogViewModel>(shell.Dialog);
        dialog.PickLinkedPersonCommand.Execute(new PersonOption(ole, "Ole Haugen", ""));
        dialog.ConfirmCommand.Execute(null);
        await linking;

        var item = await app.Databases.ReadMediaItemAsync(tile.Id);
        // The stored link must carry entity type "person" and the id found by the search.
        Assert.Contains(item!.Links, l => l.EntityType == "person" && l.EntityId == ole);
    });

    [Fact]
    public Task AFileDroppedOnTheMediaPageIsImported() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        await app.ViewModel.Databases.OpenSampleCommand.ExecuteAsync(null);
        var picture = Path.Combine(app.Paths.Root, "farm.png");
        await File.WriteAllBytesAsync(picture, Convert.FromBase64String(Png));
        var pane = app.ViewModel.Workspace.ActiveTab.ActivePane;
        pane.Section = AppSection.Media;
        var page = Assert.IsType<MediaViewModel>(pane.Page);
        // The window is 1200 × 800, so the drop point (600, 400) is its centre and falls on the
        // MediaView.
        var window = new Window { Width = 1200, Height = 800, Content = new MediaView { DataContext = page } };
        window.Show();
        var data = new DataTransfer();
        // The null-forgiving cast means a failed file lookup would put null into the transfer
        // rather than stop here.
        data.Add(DataTransferItem.Create(DataFormat.File, (IStorageItem)(await window.StorageProvider.TryGetFileFromPathAsync(picture))!));

        // Enter and over come before drop, the order a real drag raises them, with Copy as the
        // allowed effect.
        foreach (var step in new[] { RawDragEventType.DragEnter, RawDragEventType.DragOver, RawDragEventType.Drop })
            window.DragDrop(new Point(600, 400), step, data, DragDropEffects.Copy, RawInputModifiers.None);

        await Headless.Until(() => page.Items.Sum(r => r.Tiles.Count) == 1);
        window.Close();
    });
}
