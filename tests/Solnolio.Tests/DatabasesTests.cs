/*
 * Runs the jobs of the database menu and of Settings > databases end to end: creating, renaming,
 * exporting, importing, backing up, deleting and checking trees. Each test goes through Run, which
 * builds a fresh TempApp, puts the Files stub in place of the file dialogs and turns off automatic
 * backups. Run also hooks Answer to the main view model's dialog changes before the test body
 * starts. Answer records each dialog that is not a progress dialog, lets the test's _answer
 * delegate fill it in, and then confirms it. Before a command that asks for a path, a test sets
 * Files.Next; afterwards it reads Files.Suggested and Archive to see what the save dialog was
 * offered.
 */
using System.ComponentModel;
using System.IO.Compression;
using Avalonia.Threading;
using Solnolio.Core.Localization;
using Solnolio.Core.Names;
using Solnolio.Core.Records;
using Solnolio.Desktop;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

/// <summary>The tree jobs of the database menu and Settings > databases, through DatabasesViewModel
/// as MainViewModel joins it, over the desktop's database service on a folder of its own.</summary>
public sealed class DatabasesTests
{
    /// <summary>
    /// These three stay empty or null until Run fills them from the running test's TempApp, so the
    /// helpers below only work inside Run.
    /// </summary>
    private string _folder = "";
    private DesktopDatabaseService _service = null!;
    private MainViewModel _main = null!;
    /// <summary>
    /// xUnit builds a new instance for each test, so this stub, _answer and _shown start fresh for
    /// every test.
    /// </summary>
    private readonly Files _files = new();

    /// <summary>How each dialog is answered; confirmed as it comes unless a test says otherwise.</summary>
    private Action<DialogViewModel> _answer = _ => { };
    /// <summary>
    /// Every dialog Answer saw, in the order shown and without progress dialogs, so a test can
    /// search it after the command that raised them has finished.
    /// </summary>
    private readonly List<DialogViewModel> _shown = [];

    /// <summary>
    /// The TempApp is disposed when the lambda ends, even if the test throws, which closes the
    /// database and deletes the folder. The stub and the backup switch are set before the test body
    /// runs, so the first command already uses them.
    /// </summary>
    private Task Run(Func<Task> test) => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        (_folder, _service, _main) = (app.Paths.Root, app.Databases, app.ViewModel);
        Databases.FileDialogs = _files;
        // Backups are made when asked, not as a tree opens, so each test knows which there are.
        Databases.BackUpAutomatically = false;
        // The handler is hooked after setup and before the test body, so the first dialog a
        // command raises is already caught.
        _main.PropertyChanged += Answer;
        await test();
    });

    private DatabasesViewModel Databases => _main.Databases;

    /// <summary>
    /// Builds a path inside the test's own data folder; for example, At("lunde.ged") gives
    /// "&lt;root&gt;/lunde.ged".
    /// </summary>
    private string At(string name) => Path.Combine(_folder, name);

    private void Answer(object? sender, PropertyChangedEventArgs e)
    {
        // A progress dialog closes itself; the rest are answered off this call, as a person would.
        if (e.PropertyName != nameof(MainViewModel.Dialog) || _main.Dialog is not { } dialog
            || dialog is ProgressDialogViewModel) return;
        // The dialog is recorded before any answer, so even dialogs that are confirmed straight
        // away can be inspected later.
        _shown.Add(dialog);
        // Posting lets the PropertyChanged call return to the code that opened the dialog; the
        // answer then comes on a later dispatcher turn.
        Dispatcher.UIThread.Post(() =>
        {
            _answer(dialog);
            // The dialog is confirmed only when the test's delegate did not already settle it. A
            // delegate can therefore close the dialog its own way, or just fill in fields and
            // leave the confirming to this line.
            if (!dialog.Result.IsCompleted) dialog.ConfirmCommand.Execute(null);
        });
    }

    /// <summary>
    /// Creates a tree through the view model, then adds one person per given name straight through
    /// the service. Each person gets a birth name with the same fixed surname. With no names given,
    /// the tree stays empty.
    /// </summary>
    private async Task CreateAsync(string name, params string[] people)
    {
        // The test fails here at once if the view model refuses to create the tree.
        Assert.True(await Databases.CreateAsync(name, null));
        foreach (var given in people)
            await _service.AddPersonAsync(new PersonInput("F", false,
                new NameInput(NameTypes.Birth.Type, "", new NameParts(Given: given, Surname: "Lunde"))), Phrase.Literal("add"));
    }

    /// <summary>
    /// Given names of all persons, sorted ordinally so they can be compared with array literals;
    /// for example, persons read as ["b", "a"] give ["a", "b"]. The ! assumes every person has a
    /// given name, which CreateAsync guarantees.
    /// </summary>
    private async Task<string[]> NamesAsync() =>
        [.. (await _service.ReadAllPersonsAsync()).Persons.Values.Select(p => p.Name.Given!).Order(StringComparer.Ordinal)];

    [Fact]
    public Task WelcomeRefusesABlankNameAndCreatesANamedTree() => Run(async () =>
    {
        var welcome = Databases.NewWelcome();
        welcome.Surname = "Lunde";
        // A name of only spaces counts as blank, so the confirm command stays disabled.
        welcome.DatabaseName = "  ";
        Assert.False(welcome.ConfirmCommand.CanExecute(null));

        welcome.DatabaseName = "Lunde tree";
        // The welcome dialog's folder is passed on, unlike CreateAsync, which passes null.
        Assert.True(await Databases.CreateAsync(welcome.DatabaseName, welcome.Folder));
        Assert.Equal("Lunde tree", Databases.CurrentName);
        // The new tree is the only recent entry, and that entry points at the open file.
        Assert.Equal(Databases.Current!.Path, Assert.Single(Databases.Recent).Path);
    });

    [Fact]
    public Task RenameFollowsTheRecentList() => Run(async () =>
    {
        await CreateAsync("First");
        // The answer carries surrounding spaces; the assertions below expect the stored name and
        // the recent entry to be trimmed.
        _answer = d => ((TextDialogViewModel)d).Text = " Second ";

        await Databases.RenameDatabaseCommand.ExecuteAsync(null);

        Assert.Equal("Second", Databases.CurrentName);
        Assert.Equal("Second", Assert.Single(Databases.Recent).Name);

        // Undoing the rename brings the old name back to the menu too.
        await _main.UndoCommand.ExecuteAsync(null);
        // This is polled rather than asserted, because the old name only comes back once the undo
        // has been processed.
        await Headless.Until(() => Databases.CurrentName == "First");
    });

    [Fact]
    public Task GedcomExportedWithItsSubmitterIsImportedAsANewTree() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari", "Ola");
        // Kept so the imported tree can be shown to be a different tree, not this one reopened.
        var first = Databases.Current!;
        _files.Next = At("lunde.ged");
        // Living protection is turned off and a submitter name is given; the asserts below look
        // for that submitter in the file and in the tree info.
        _answer = d => { if (d is GedcomExportDialogViewModel export) { export.ProtectLiving = false; export.SubmitterName = "Tester"; } };
        await Databases.ExportGedcomCommand.ExecuteAsync(null);
        // The suggested file name comes from the tree name plus ".ged", not from the path the stub
        // returns.
        Assert.Equal("Lunde.ged", _files.Suggested);
        // Only the submitter record tag is searched for in the raw file text.
        Assert.Contains("SUBM", File.ReadAllText(At("lunde.ged")));
        // The export also stored the submitter in the tree's own info.
        Assert.Equal("Tester", (await _service.ReadTreeInfoAsync())!.Submitter?.Name);

        // The import picks _files.Next again, which is the file just written. Only the naming
        // dialog gets text; any other dialog is simply confirmed.
        _answer = d => { if (d is TextDialogViewModel naming) naming.Text = "Imported"; };
        await Databases.ImportGedcomCommand.ExecuteAsync(null);

        Assert.Equal("Imported", Databases.CurrentName);
        // A different TreeId means the import made a new tree instead of overwriting the first.
        Assert.NotEqual(first.TreeId, Databases.Current!.TreeId);
        Assert.Equal(["Kari", "Ola"], await NamesAsync());
        // The imported tree comes first in the recent list, and the exported one stays in it.
        Assert.Equal(["Imported", "Lunde"], Databases.Recent.Select(r => r.Name));
    });

    [Fact]
    public Task GedcomWithMediaFilesIsAnArchiveHoldingThePicture() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        var picture = At("kari.png");
        File.WriteAllBytes(picture, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC"));
        var kari = (await _service.ReadAllPersonsAsync()).Persons.Keys.Single();
        // The picture is linked to the only person, so the export has a media file to carry.
        await _service.ImportMediaAsync([picture], new Progress<double>(), CancellationToken.None, linkTo: new MediaLinkTarget("person", kari));
        _files.Next = At("lunde.gdz");
        // Turning media files on is what makes the export an archive instead of a plain file.
        _answer = d => { if (d is GedcomExportDialogViewModel export) { export.IncludeMediaFiles = true; export.SubmitterName = "Tester"; } };

        await Databases.ExportGedcomCommand.ExecuteAsync(null);

        // With media included, the save dialog is offered a ".gdz" name and asked for an archive.
        Assert.Equal(("Lunde.gdz", true), (_files.Suggested, _files.Archive));
        using var zip = ZipFile.OpenRead(At("lunde.gdz"));
        // Some ".png" entry has exactly the source file's size.
        Assert.Contains(zip.Entries, e => e.Name.EndsWith(".png") && e.Length == new FileInfo(picture).Length);
    });

    [Fact]
    public Task GedzipWithoutGedcomSaysTheImportFailedAndNamesTheFile() => Run(async () =>
    {
        // The archive holds a single empty entry and no GEDCOM file at all.
        using (var zip = ZipFile.Open(At("photos.gdz"), ZipArchiveMode.Create)) zip.CreateEntry("kari.jpg");
        _files.Next = At("photos.gdz");

        // No _answer is set here, so every dialog the failed import raises is simply confirmed.
        await Databases.ImportGedcomCommand.ExecuteAsync(null);

        // The failure is shown as a message dialog whose title names just the file, not its full
        // path.
        Assert.Contains(_shown.OfType<MessageDialogViewModel>(), m => m.Title == Texts.Gedcom.ImportFailed("photos.gdz"));
    });

    [Fact]
    public Task TreePackageOpensFromOpenDatabaseAsATreeOfItsOwn() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        var first = Databases.Current!;
        _files.Next = At("lunde.aettirz");
        await Databases.ExportTreePackageCommand.ExecuteAsync(null);
        // The package name is also derived from the tree name, here with the ".aettirz" extension.
        Assert.Equal("Lunde.aettirz", _files.Suggested);

        _answer = d => { if (d is TextDialogViewModel naming) naming.Text = "Copy"; };
        // Opening a package through the ordinary open command asks for a name and unpacks the
        // package into a new tree.
        await Databases.OpenDatabaseCommand.ExecuteAsync(null);

        Assert.Equal("Copy", Databases.CurrentName);
        // A new TreeId shows the package became a separate tree rather than a link to the first
        // one.
        Assert.NotEqual(first.TreeId, Databases.Current!.TreeId);
        Assert.Equal(["Kari"], await NamesAsync());
        // A message dialog tells the user that the package became a tree of its own.
        Assert.Contains(_shown.OfType<MessageDialogViewModel>(), m => m.Message.Contains(Texts.TreePackage.MadeOwnTree));
    });

    [Fact]
    public Task WebsiteIsWrittenIntoAFolderNamedByItsTitle() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        // The folder picker returns the data folder itself; the site goes into a subfolder named
        // after the site title.
        _files.Next = _folder;
        _answer = d => { if (d is WebsiteExportDialogViewModel site) { site.SiteName = "Our family"; site.ProtectLiving = false; } };

        await Databases.ExportWebsiteCommand.ExecuteAsync(null);

        Assert.Contains("<title>Our family</title>", File.ReadAllText(At(Path.Combine("Our family", "index.html"))));
        // The person's name appears in the generated data script, which shows that living
        // protection was off.
        Assert.Contains("Kari", File.ReadAllText(At(Path.Combine("Our family", "data", "persons.js"))));
    });

    [Fact]
    public Task BackupRestoredBringsTheOldNameBackAndKeepsTheReplacedOne() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        // Automatic backups are off, so this backup is the only one, as the next line asserts.
        await Databases.BackUpNowCommand.ExecuteAsync(null);
        var backup = Assert.Single(Databases.Backups);
        var kari = (await _service.ReadPersonAsync((await _service.ReadAllPersonsAsync()).Persons.Keys.Single()))!;
        // The only person's first name is changed after the backup, so a restore has something to
        // undo.
        await _service.UpdateNameAsync(kari.Names[0].Id,
            new NameInput(NameTypes.Birth.Type, "", new NameParts(Given: "Karen", Surname: "Lunde")), Phrase.Literal("rename"));

        await Databases.RestoreBackupCommand.ExecuteAsync(backup);

        Assert.Equal(["Kari"], await NamesAsync());
        // The restore keeps the replaced state as a second backup, which is the only one marked
        // BeforeRestore.
        Assert.Equal(2, Databases.Backups.Count);
        Assert.Single(Databases.Backups, b => b.Backup.BeforeRestore);
    });

    [Fact]
    public Task BackupsAlsoGoToTheSecondFolderUntilItIsCleared() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        _files.Next = At("usb");
        // The folder must already exist, since the stub only hands back its path.
        Directory.CreateDirectory(_files.Next);

        await Databases.ChooseSecondBackupFolderCommand.ExecuteAsync(null);

        Assert.Equal(At("usb"), Databases.SecondBackupFolder);
        // Choosing the folder writes a backup there at once: exactly one ".solnolio" file anywhere
        // under it.
        Assert.Single(Directory.GetFiles(At("usb"), "*.solnolio", SearchOption.AllDirectories));
        Databases.ClearSecondBackupFolderCommand.Execute(null);
        // This is checked on the service, which shows the view model passed the clearing on.
        Assert.Null(_service.SecondBackupFolder);
    });

    [Fact]
    public Task DeletedTreeIsRestoredThenDeletedForever() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        var path = Databases.Current!.Path;

        // A null parameter deletes the open tree; the tree is closed, dropped from the recent list
        // and its file moved away.
        await Databases.DeleteDatabaseCommand.ExecuteAsync(null);
        Assert.False(Databases.IsOpen);
        Assert.Empty(Databases.Recent);
        Assert.False(File.Exists(path));

        // Restoring the only deleted entry puts the file back at its old path and back on the
        // recent list.
        await Databases.RestoreDeletedCommand.ExecuteAsync(Assert.Single(Databases.Deleted));
        Assert.Equal(path, Assert.Single(Databases.Recent).Path);
        Assert.True(File.Exists(path));

        // This time the tree is deleted through its recent entry, then removed for good from the
        // deleted list.
        await Databases.DeleteDatabaseCommand.ExecuteAsync(Databases.Recent[0]);
        await Databases.DeleteForeverCommand.ExecuteAsync(Assert.Single(Databases.Deleted));
        Assert.Empty(Databases.Deleted);
        // Deleting for ever leaves the "deleted" folder under the data root empty.
        Assert.Empty(Directory.GetFileSystemEntries(At("deleted")));
    });

    [Fact]
    public Task SampleOpensAndIsRemembered() => Run(async () =>
    {
        await Databases.OpenSampleCommand.ExecuteAsync(null);

        Assert.Equal("Sample family", Databases.CurrentName);
        Assert.Equal(Databases.Current!.Path, Assert.Single(Databases.Recent).Path);
        // The sample's person count is pinned, so any change to the sample data shows up here.
        Assert.Equal(73, (await _service.ReadCountsAsync())!.Persons);
    });

    [Fact]
    public Task CheckFindsAMovedMediaFileAndLocatesItAgain() => Run(async () =>
    {
        await CreateAsync("Lunde", "Kari");
        var picture = At("kari.png");
        File.WriteAllBytes(picture, Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGNgYGAAAAAEAAH2FzhVAAAAAElFTkSuQmCC"));
        await _service.ImportMediaAsync([picture], new Progress<double>(), CancellationToken.None);
        // The stored copy sits in a folder beside the database file, named after it with a
        // ".media" extension; for example, "d/t.x" gives "d/t.media". Single() also asserts that
        // exactly one file was stored.
        var stored = Directory.GetFiles(Path.ChangeExtension(Databases.Current!.Path, ".media"), "*", SearchOption.AllDirectories).Single();
        Directory.CreateDirectory(At("moved"));
        // Moving and renaming the stored copy leaves the database pointing at a file that no
        // longer exists.
        File.Move(stored, At(Path.Combine("moved", "kept.png")));
        // The view model is built directly. Dispatched actions run inline through a => a(), and
        // its file dialogs come from the same stub.
        var check = new CheckDatabaseViewModel(_service, a => a(), null, () => _files);

        await check.CheckCommand.ExecuteAsync(null);
        // Exactly one row reports the missing media, and it offers to locate the file.
        var missing = check.Rows.Single(r => r.Result.Kind == DatabaseCheckKind.MediaMissing);
        Assert.True(missing.CanLocate);

        // The folder to search is the one holding the moved copy, which now has a different name
        // from the stored file.
        _files.Next = At("moved");
        await check.LocateMediaCommand.ExecuteAsync(null);
        await check.CheckCommand.ExecuteAsync(null);
        // Checking again shows the media row passing, so the located path was saved.
        Assert.True(check.Rows.Single(r => r.Result.Kind == DatabaseCheckKind.MediaMissing).IsOk);
    });

    /// <summary>The file dialogs, answered with the path a person would have chosen.</summary>
    private sealed class Files : IFileDialogs
    {
        /// <summary>
        /// Next is returned by every pick and save below; Suggested and Archive keep the arguments
        /// of the last save call.
        /// </summary>
        public string? Next;
        public string? Suggested;
        public bool? Archive;

        private Task<string?> Give() => Task.FromResult(Next);
        public Task<string?> PickDatabaseAsync() => Give();
        public Task<string?> PickTreePackageAsync() => Give();
        public Task<string?> PickGedcomAsync() => Give();
        public Task<string?> SaveGedcomAsync(string suggestedName, bool archive) { (Suggested, Archive) = (suggestedName, archive); return Give(); }
        public Task<string?> SaveTreePackageAsync(string suggestedName) { Suggested = suggestedName; return Give(); }
        public Task<string?> PickFolderAsync(string? startFolder) => Give();
        /// <summary>
        /// The media picker always returns an empty list, whatever Next holds.
        /// </summary>
        public Task<IReadOnlyList<string>> PickMediaAsync() => Task.FromResult<IReadOnlyList<string>>([]);
        public Task<string?> PickSourcesFileAsync() => Give();
        public Task<string?> SaveSourcesFileAsync(string suggestedName) => Give();
        public Task<string?> PickTranslationAsync() => Give();
        public Task<string?> SaveTranslationAsync(string suggestedName) => Give();
        /// <summary>
        /// Opening a file or folder only reports success; nothing is launched.
        /// </summary>
        public Task<bool> OpenFileAsync(string path) => Task.FromResult(true);
        public Task<bool> OpenFolderAsync(string path) => Task.FromResult(true);
    }
}
