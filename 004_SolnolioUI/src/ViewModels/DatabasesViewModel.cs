using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;
using Solnolio.Core.Gedcom;
using Solnolio.Core.Dates;
using Solnolio.Core.Records;
using Solnolio.Core.Website;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>
/// The screen for databases: which one is open, recent ones, creating, opening, renaming, deleting
/// and restoring deleted ones.
/// </summary>
public partial class DatabasesViewModel : ViewModelBase
{
    private readonly IDatabaseService _service;
    private readonly DatabaseSettings _settings;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly Action<Action> _onUiThread;

    public PrivacySettings Privacy { get; init; } = new();

    public DatabasesViewModel(IDatabaseService service, DatabaseSettings settings,
        Func<DialogViewModel, Task<bool>> showDialog, Action<Action> onUiThread)
    {
        _service = service;
        _settings = settings;
        // Backups can start from the constructor's open-state handling, so the service has to know
        // the second folder before any event from it is handled.
        _service.SecondBackupFolder = settings.SecondBackupFolder;
        _showDialog = showDialog;
        _onUiThread = onUiThread;

        TreeInfo = new TreeInfoViewModel(service);

        // A database can close or change on another thread; these are observable collections.
        _service.CurrentChanged += (_, _) => _onUiThread(OnCurrentChanged);
        // The service may raise this off the UI thread, and the handler touches bound properties,
        // so the work is marshalled through the supplied callback. The refresh and reload are not
        // awaited: a failure in either has nowhere to be reported from an event handler.
        _service.DataChanged += (_, _) => _onUiThread(() =>
        {
            RefreshCountsAsync();

            // …and the tree's details with it.
            TreeInfo.LoadAsync();
        });

        // Fills Recent and Deleted before the view first binds, so the lists are never shown empty
        // when settings already hold entries.
        RefreshLists();

        // Forced, so the details are read even if nothing has changed since the view model was
        // made; with no database open there is nothing to show.
        TreeInfo.LoadAsync(force: true);
    }

    /// <summary>
    /// This database's own details — only present when a database is open.
    /// </summary>
    public TreeInfoViewModel TreeInfo { get; }

    /// <summary>
    /// Who the user is in the tree, if known — used to suggest the submitter of a GEDCOM export
    /// when the tree names none. Null wherever this is wired up differently.
    /// </summary>
    public Func<Guid?>? Me { get; set; }

    /// <summary>
    /// The tree's home person, if one is set — the person a website opens on. It is a suggestion,
    /// which whoever is exporting may change. Null wherever this is wired up differently.
    /// </summary>
    public Func<Guid?>? Home { get; set; }

    /// <summary>
    /// The tree's date options, for the dates a website shows. Null wherever this is wired up
    /// differently, and a default one is used.
    /// </summary>
    public Func<DateFormatter>? Dates { get; set; }

    /// <summary>Where databases are synced, if anywhere. Null where there is no sync.</summary>
    public ISyncService? Sync { get; set; }

    /// <summary>
    /// Raised whenever the open database changes — opened, closed or renamed — so the screens
    /// showing the data can reload who they show from the right one.
    /// </summary>
    public event EventHandler? DatabaseChanged;

    /// <summary>Where the platform showing this screen picks files. Null where it cannot.</summary>
    public IFileDialogs? FileDialogs { get; set; }

    public bool IsAvailable => _service.IsAvailable;

    public OpenDatabaseInfo? Current => _service.Current;
    public bool IsOpen => Current is not null;

    /// <summary>
    /// Says why there is nothing to show: an available service with nothing open, or no service at
    /// all. Both texts come only from the localized tables.
    /// </summary>
    public string CurrentName => Current?.Name ?? (IsAvailable
        ? Texts.Databases.NoDatabaseOpen
        : Texts.Databases.NotAvailable);

    /// <summary>The open database's counts, as one line.</summary>
    [ObservableProperty]
    private string _countsText = "";

    /// <summary>True while an open, create, rename or delete is running and decisions must wait.</summary>
    [ObservableProperty]
    private bool _isBusy;

    public bool HasRecent => Recent.Count > 0;
    public ObservableCollection<RecentDatabaseItem> Recent { get; } = new();

    public bool HasDeleted => Deleted.Count > 0;
    public bool HasSeveralDeleted => Deleted.Count > 1;
    public ObservableCollection<DeletedDatabaseInfo> Deleted { get; } = new();

    /// <summary>
    /// The choices offered for how many backups to keep. BackupsToKeep may still hold a value
    /// outside this list if settings were written elsewhere.
    /// </summary>
    public IReadOnlyList<int> BackupCounts { get; } = [3, 5, 10, 20, 30];

    public ObservableCollection<BackupItem> Backups { get; } = new();

    public bool ReopenLast
    {
        get => _settings.ReopenLast;
        set
        {
            // Skipping an unchanged value keeps the settings from being written and the view from
            // being told of a change on every bind.
            if (value == _settings.ReopenLast) return;
            _settings.ReopenLast = value;
            OnPropertyChanged();
        }
    }

    public bool BackUpAutomatically
    {
        get => _settings.BackUpAutomatically;
        set
        {
            if (value == _settings.BackUpAutomatically) return;
            _settings.BackUpAutomatically = value;
            OnPropertyChanged();
        }
    }

    /// <summary>A second place to keep every backup — a USB stick or a network drive. Null for none.</summary>
    public string? SecondBackupFolder
    {
        get => _settings.SecondBackupFolder;
        private set
        {
            // Both the settings and the service must hear of the change, so the next backup goes
            // to the new place. The list is then refreshed because it may include copies from the
            // second folder.
            if (value == _settings.SecondBackupFolder) return;
            _settings.SecondBackupFolder = value;
            _service.SecondBackupFolder = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(HasSecondBackupFolder));
            OnPropertyChanged(nameof(SecondBackupFolderText));
            RefreshBackups();
        }
    }

    public bool HasSecondBackupFolder => SecondBackupFolder is not null;

    public string SecondBackupFolderText => SecondBackupFolder ?? Texts.SettingsDatabases.NoSecondPlace;

    [RelayCommand]
    private async Task ChooseSecondBackupFolder()
    {
        // Either no dialogs on this platform or the person cancelled the picker: both leave the
        // setting as it was.
        if (FileDialogs is not { } dialogs
            || await dialogs.PickFolderAsync(SecondBackupFolder) is not { } folder) return;

        SecondBackupFolder = folder;
        // A backup is made at once whether or not one is due, so the new place holds a copy
        // straight away rather than only after the next scheduled one.
        await BackUpAsync(onlyIfDue: false);
    }

    [RelayCommand]
    private void ClearSecondBackupFolder() => SecondBackupFolder = null;

    public int BackupsToKeep
    {
        // Zero or less in settings means unset or invalid, and 10 is used in its place. For
        // example, a stored 0 shows and keeps 10.
        get => _settings.BackupsToKeep <= 0 ? 10 : _settings.BackupsToKeep;
        set
        {
            // Zero and negative counts are ignored, so the setting can never be set to mean "keep
            // none".
            if (value <= 0 || value == _settings.BackupsToKeep) return;
            _settings.BackupsToKeep = value;
            OnPropertyChanged();
        }
    }

    public bool ShowsNoBackups => IsOpen && Backups.Count == 0;

    public bool HasBackupsFolder => _service.BackupsFolder is not null;

    [RelayCommand]
    private async Task OpenBackupsFolder()
    {
        if (_service.BackupsFolder is { } folder && FileDialogs is not null)
            await FileDialogs.OpenFolderAsync(folder);
    }

    /// <summary>True while a backup is being made, so the screen can say so.</summary>
    [ObservableProperty]
    public partial bool IsBackingUp { get; private set; }

    /// <summary>What went wrong last time: the backup did not happen, and the database may be stale.</summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(HasBackupProblem))]
    public partial string? BackupProblem { get; private set; }

    public bool HasBackupProblem => BackupProblem is not null;

    [RelayCommand]
    private Task BackUpNow() => BackUpAsync(onlyIfDue: false);

    [RelayCommand]
    private async Task RestoreBackup(BackupItem item)
    {
        var dialog = new MessageDialogViewModel
        {
            Title = Texts.Databases.RestoreBackupTitle(item.When),
            Message = Texts.Databases.RestoreBackupMessage(CurrentName),
            ConfirmText = Texts.Databases.RestoreBackup,
            IsDestructive = true
        };
        // The dialog result is compared with false so only a plain refusal stops here.
        if (await _showDialog(dialog) is false) return;

        // Stays 0 if the restore throws, because RunAsync has then already shown the failure and
        // the media notice must not follow it.
        var missing = 0;
        await RunAsync(Texts.Databases.RestoreBackupFailed,
            async () => missing = await _service.RestoreBackupAsync(item.Backup, BackupsToKeep));
        // Refreshed whether or not the restore worked, since a failed restore may still have
        // changed what is on disk.
        RefreshBackups();

        if (missing > 0)
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Databases.RestoredMediaMissingTitle,
                Message = Texts.Databases.RestoredMediaMissing(missing),
                CancelText = ""
            });
    }

    private async Task BackUpAsync(bool onlyIfDue)
    {
        // One backup at a time: a second request while one runs is dropped, not queued. Nothing is
        // backed up with no database open.
        if (!IsOpen || IsBackingUp) return;

        IsBackingUp = true;
        try
        {
            var backup = await _service.BackUpAsync(onlyIfDue, BackupsToKeep);
            // A null result means no backup was made, for example one not yet due. Any problem
            // left from the previous attempt is then cleared, as it is when the copy to the second
            // place worked.
            BackupProblem = backup?.CopyProblem is { } copyProblem
                ? Texts.Databases.BackupNotCopied(copyProblem) : null;
        }
        catch (Exception ex) when (ex is IOException or InvalidOperationException
            or UnauthorizedAccessException or NotSupportedException)
        {
            BackupProblem = Texts.Databases.BackupFailed(ex.Message);
        }
        finally
        {
            // In finally so the busy flag is never left set, and the list shows whatever copies
            // now exist even after a failure.
            IsBackingUp = false;
            RefreshBackups();
        }
    }

    private void RefreshBackups()
    {
        Backups.Clear();
        foreach (var info in _service.ListBackups()) Backups.Add(new BackupItem(info));

        // Named as a string because this class defines no HasBackups member; the name is kept for
        // bindings that use it.
        OnPropertyChanged("HasBackups");
        OnPropertyChanged(nameof(ShowsNoBackups));
        OnPropertyChanged(nameof(HasBackupsFolder));
    }

    /// <summary>How much room a copy takes, as a person reads it.</summary>
    public static string FormatSize(long bytes) => bytes switch
    {
        >= 1_000_000_000 => Texts.Databases.SizeGigabytes(bytes / 1_000_000_000d),
        >= 1_000_000 => Texts.Databases.SizeMegabytes(bytes / 1_000_000d),
        _ => Texts.Databases.SizeKilobytes(Math.Max(1, bytes / 1000))
    };

    /// <summary>Reopen the database last used, if allowed — called once when the app starts.</summary>
    public async Task StartAsync()
    {
        // Only the first recent entry is reopened. A file that is gone is forgotten without a
        // message, so a missing file does not greet the person at startup.
        if (IsAvailable && ReopenLast && _settings.Recent.FirstOrDefault() is { Path: var path }
            && File.Exists(path))
            await OpenPathAsync(path, quietIfMissing: true);
    }

    // --- a first database -------------------------------------------------

    /// <summary>Whether someone starting out should be welcomed with one to create.</summary>
    public bool ShouldWelcome => IsAvailable && !IsOpen && !_settings.WelcomeDone && _settings.Recent.Count == 0;

    /// <summary>Never ask again — the person has dealt with it, one way or another.</summary>
    public void WelcomeDone() => _settings.WelcomeDone = true;

    /// <summary>
    /// A fresh set of fields to show. Built here rather than in the view, so the ViewModel does
    /// not need to know anything about panels.
    /// </summary>
    public WelcomeDialogViewModel NewWelcome()
    {
        // Folders are picked with the platform's dialogs, starting at the default place — as NewDatabase does.
        var dialogs = FileDialogs;
        var dialog = new WelcomeDialogViewModel
        {
            Title = Texts.Databases.WelcomeTitle,
            ChooseFolder = dialogs is null ? null : () => dialogs.PickFolderAsync(_service.DefaultFolder),
            CanPickFiles = dialogs is not null
        };
        dialog.Folder = IsAvailable ? _service.DefaultFolder : null;

        // Preselects the country from the system's regional settings, which the person may change
        // in the dialog.
        dialog.Country.Selected = CountryPickerViewModel.Option(RegionInfo.CurrentRegion.TwoLetterISORegionName);
        return dialog;
    }

    /// <summary>Create the database at <paramref name="folder"/> — null for the default place.</summary>
    public async Task<bool> CreateAsync(string name, string? folder)
    {
        var created = false;
        // The name is trimmed both for the failure text and for the service, so leading or
        // trailing spaces never reach the file name.
        await RunAsync(Texts.Databases.CreateFailed(name.Trim()), async () =>
        {
            Remember(await _service.CreateAsync(name.Trim(), folder));
            // Set only after Remember, so a throw in either leaves this false and the caller sees
            // that nothing was created.
            created = true;
        });
        return created;
    }

    // --- commands ---------------------------------------------------------

    [RelayCommand]
    private async Task NewDatabase()
    {
        var dialog = new TextDialogViewModel
        {
            Title = Texts.Databases.NewTitle,
            Label = Texts.Common.Name,
            Help = Texts.Databases.NewHelp,
            ConfirmText = Texts.Databases.Create,
            Folder = _service.DefaultFolder,
            // Folders are picked with the platform's dialogs, starting at the default place.
            ChooseFolder = FileDialogs is { } dialogs ? () => dialogs.PickFolderAsync(_service.DefaultFolder) : null
        };

        if (!await _showDialog(dialog)) return;
        await CreateAsync(dialog.Text, dialog.Folder);
    }

    // --- GEDCOM ----------------------------------------------------------------

    /// <summary>
    /// Import a GEDCOM file: choose the file, ask what the new database is called and where it
    /// goes — the ordinary naming dialog — then watch it be read into a new database that is then
    /// opened. A failure says what went wrong; one that finished says what came of it and what did
    /// not come across.
    /// </summary>
    [RelayCommand]
    private async Task ImportGedcom()
    {
        var dialog = FileDialogs;
        // No dialogs on this platform counts the same as a cancelled pick.
        var gedcom = dialog is null ? null : await dialog.PickGedcomAsync();
        if (gedcom is null) return;

        // The ordinary naming dialog, named after the file by default; where it is kept is the
        // dialog's own one field, as for a new database.
        var naming = new TextDialogViewModel
        {
            Title = Texts.Gedcom.ImportTitle,
            Label = Texts.Gedcom.ImportNameLabel,
            Help = Texts.Gedcom.ImportHelp(Path.GetFileName(gedcom)),
            Text = Path.GetFileNameWithoutExtension(gedcom),
            ConfirmText = Texts.Common.Import,
            Folder = _service.DefaultFolder,
            ChooseFolder = () => FileDialogs!.PickFolderAsync(_service.DefaultFolder)
        };
        if (!await _showDialog(naming)) return;

        // The progress dialog's cancellation stops the import.
        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Gedcom.Importing,
            Message = Texts.Gedcom.ImportingFile(Path.GetFileName(gedcom)),
            ConfirmText = ""
        };
        // Not awaited yet: the dialog stays up while the import runs, and is awaited only after
        // Finish closes it.
        var shown = _showDialog(progress);

        GedcomImportSummary? summary = null;
        var reading = new Progress<double>(p => progress.Progress = p);
        await RunAsync(Texts.Gedcom.ImportFailed(Path.GetFileName(gedcom)), async () =>
        {
            try
            {
                // The import leaves the new database open. If the service reports success without
                // one, that is raised as an error so it is shown, rather than leaving an
                // unremembered database.
                summary = await _service.ImportGedcomAsync(gedcom, naming.Text.Trim(), naming.Folder, reading, progress.CancellationToken);
                Remember(_service.Current ?? throw new InvalidOperationException(Texts.Gedcom.ImportNotOpened));
            }
            catch (OperationCanceledException) { }
            finally
            {
                // Always closes the progress dialog and waits for it to go before any error or
                // summary dialog opens, so two dialogs never stack.
                progress.Finish();
                await shown;
            }
        });

        // No summary means the import failed — RunAsync has shown why — or was cancelled.
        if (summary is null) return;

        await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Gedcom.ImportFinished,
            Message = Describe(summary),
            CancelText = ""
        });
    }

    /// <summary>What an import read, as a person reads it: counts, then each thing it worked around.</summary>
    public static string Describe(GedcomImportSummary s)
    {
        var lines = new List<string>
        {
            Texts.Gedcom.ImportSummary(Texts.Databases.PersonCount(s.Persons),
                Texts.Databases.FamilyCount(s.Families), Texts.Databases.EventCount(s.Events),
                Texts.Databases.PlaceCount(s.Places), Texts.Databases.SourceCount(s.Sources),
                Texts.Databases.CitationCount(s.Citations), Texts.Databases.NoteCount(s.Notes),
                Texts.Databases.MediaCount(s.Media), s.Duration.TotalSeconds)
        };

        if (s.MediaFiles > 0) lines.Add(Texts.Gedcom.MediaFilesCopied(s.MediaFiles));
        if (s.MediaFilesMissing > 0) lines.Add(Texts.Gedcom.MediaFilesNotFound(s.MediaFilesMissing));
        if (s.DatesReadLeniently > 0) lines.Add(Texts.Gedcom.DatesReadLeniently(s.DatesReadLeniently));
        if (s.DatesKeptAsText > 0) lines.Add(Texts.Gedcom.DatesKeptAsText(s.DatesKeptAsText));
        if (s.NotesFromHtml > 0) lines.Add(Texts.Gedcom.NotesFromHtml(s.NotesFromHtml));
        if (s.CitationsFromHtml > 0) lines.Add(Texts.Gedcom.CitationsFromHtml(s.CitationsFromHtml));
        if (s.DetailsKeptAsExtra > 0) lines.Add(Texts.Gedcom.DetailsKept(s.DetailsKeptAsExtra));
        // At most three warnings are quoted, with an ellipsis when there are more. For example, 5
        // warnings show the count 5, the first three, and " …".
        if (s.Warnings.Count > 0)
            lines.Add(Texts.Gedcom.Problems(s.Warnings.Count,
                string.Join(" ", s.Warnings.Take(3)) + (s.Warnings.Count > 3 ? " …" : "")));

        return string.Join("\n\n", lines);
    }

    // --- GEDCOM ----------------------------------------------------------------

    /// <summary>
    /// Export the open database as a GEDCOM file that any other family-history program can read:
    /// a dialog of the choices, then a place to save it. A file is a copy frozen at one moment, so
    /// export again after making changes.
    /// </summary>
    [RelayCommand]
    private async Task ExportGedcom()
    {
        // Exports need an open database and a way to save a file. Without either the command does
        // nothing.
        if (Current is not { } current || FileDialogs is null) return;

        // What the tree says about itself, and — where it names no submitter — the user's own name
        // to suggest instead.
        var treeInfo = await _service.ReadTreeInfoAsync() ?? Solnolio.Core.Records.TreeInfo.Empty;

        var me = (string?)null;
        // A submitter is suggested only when the tree names none and the user's person has a
        // preferred name.
        if (treeInfo.Submitter is null
            && Me?.Invoke() is { } meId
            && await _service.ReadPersonAsync(meId) is { PreferredName: { } name })
            me = PersonText.Name(name.Parts);

        var dialog = new GedcomExportDialogViewModel(treeInfo, me)
        {
            Title = Texts.Gedcom.ExportTitle,
            ConfirmText = Texts.Gedcom.Export,
            // Leave living people out as the privacy settings say, unless changed in the dialog.
            ProtectLiving = Privacy.ProtectGedcom
        };

        if (await _showDialog(dialog) is false) return;
        var options = dialog.Options;

        // The dialog's options decide the extension and whether the save is an archive. The
        // default name is the database's name with that extension.
        var path = await FileDialogs.SaveGedcomAsync(current.Name + "." + options.Extension, options.IsArchive);
        if (path is null) return;

        // Save what the dialog changed about the tree, such as its submitter.
        var changed = dialog.ChangedInfo;
        // The tree's changes are saved before the export, so the file carries the new submitter.
        // If the save fails the export still goes ahead.
        if (changed is not null)
        {
            await RunAsync(Texts.Gedcom.SaveSubmitterFailed,
                () => _service.SaveTreeInfoAsync(changed, Texts.DatabaseHistory.ChangedSubmitter));

            // Show the tree's details as they now are.
            await TreeInfo.LoadAsync(force: true);
        }

        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Gedcom.Exporting,
            Message = Texts.Gedcom.WritingFile(Path.GetFileName(path)),
            ConfirmText = ""
        };
        var shown = _showDialog(progress);

        GedcomExportResult? result = null;
        var writing = new Progress<double>(value => progress.Progress = value);
        await RunAsync(Texts.Gedcom.ExportFailed(Path.GetFileName(path)), async () =>
        {
            try
            {
                result = await _service.ExportGedcomAsync(options, path, writing, progress.CancellationToken);
            }
            catch (OperationCanceledException) { }
            finally
            {
                progress.Finish();
                await shown;
            }
        });

        // A null result means a failure already shown, or a cancel, so no summary follows either.
        if (result is not null)
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Gedcom.ExportFinished,
                Message = GedcomExportDialogViewModel.Describe(result),
                CancelText = ""
            });
    }

    /// <summary>
    /// Export the open database as a tree package: one portable copy of a family's history,
    /// for another database to combine with its own.
    /// </summary>
    [RelayCommand]
    private async Task ExportTreePackage()
    {
        if (Current is not { } current || FileDialogs is null) return;

        // A yes or no: there are no choices to make about a tree package.
        if (await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.TreePackage.ExportTitle,
            Message = Texts.TreePackage.ExportMessage(current.Name),
            ConfirmText = Texts.TreePackage.Export
        }) is false) return;

        var path = await FileDialogs.SaveTreePackageAsync(current.Name + ".aettirz");
        if (path is null) return;

        var progress = new ProgressDialogViewModel
        {
            Title = Texts.TreePackage.Exporting,
            Message = Texts.TreePackage.WritingFile(Path.GetFileName(path)),
            ConfirmText = ""
        };
        var shown = _showDialog(progress);

        TreePackageSummary? result = null;
        var writing = new Progress<double>(value => progress.Progress = value);
        await RunAsync(Texts.TreePackage.ExportFailed(Path.GetFileName(path)), async () =>
        {
            try
            {
                result = await _service.ExportTreePackageAsync(path, writing, progress.CancellationToken);
            }
            catch (OperationCanceledException) { }
            finally
            {
                progress.Finish();
                await shown;
            }
        });

        // How many media files went with it, and how big the file came out.
        if (result is not null)
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.TreePackage.ExportFinished,
                Message = Texts.TreePackage.ExportSummary(current.Name, Texts.TreePackage.MediaFileCount(result.MediaFiles),
                    Path.GetFileName(result.Path), FormatSize(result.Size)),
                CancelText = ""
            });
    }

    /// <summary>
    /// Export the open database's people as a small website of pages for the family. A website is
    /// a copy frozen at one moment too, so export again after making changes.
    /// </summary>
    [RelayCommand]
    private async Task ExportWebsite()
    {
        if (Current is not { } current || FileDialogs is null) return;

        // Who the site opens on — only a suggestion the dialog may change.
        var homeId = Home?.Invoke();
        PersonOption? start = null;
        // The home person is offered only if they can be read and have a preferred name; otherwise
        // the dialog starts with no one chosen.
        if (homeId is { } id && await _service.ReadPersonAsync(id) is { PreferredName: { } homeName })
            start = new PersonOption(id, PersonText.Name(homeName.Parts), null, null, null, null);

        var dialog = new WebsiteExportDialogViewModel(_service, _onUiThread, current.Name, start)
        {
            Title = Texts.Website.ExportTitle,
            ConfirmText = Texts.Website.Export,

            // Leave living people out as the privacy settings say, unless changed in the dialog.
            ProtectLiving = Privacy.ProtectWebsite,
            LivingNames = LivingNames.Parse(Privacy.LivingNames)
        };

        if (await _showDialog(dialog) is false) return;
        // The folder is chosen after the dialog, and the site is written into a folder inside it
        // named by the options.
        if (await FileDialogs.PickFolderAsync(null) is not { } parent) return;

        // The original home id is passed on so the options can tell it apart from a choice made in
        // the dialog.
        var options = dialog.Options(homeId);
        var name = options.FolderName;

        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Website.Exporting,
            Message = Texts.Website.WritingSite(name),
            ConfirmText = ""
        };
        var shown = _showDialog(progress);

        WebsiteExportResult? result = null;
        var writing = new Progress<double>(value => progress.Progress = value);
        await RunAsync(Texts.Website.ExportFailed(name), async () =>
        {
            try
            {
                // Without a date source a default formatter is used, so dates still appear in some
                // form.
                result = await _service.ExportWebsiteAsync(options, parent, Dates?.Invoke() ?? new DateFormatter(), writing, progress.CancellationToken);
            }
            catch (OperationCanceledException) { }
            finally
            {
                progress.Finish();
                await shown;
            }
        });

        if (result is not null)
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Website.ExportFinished,
                Message = WebsiteExportDialogViewModel.Describe(result),
                CancelText = ""
            });
    }

    [RelayCommand]
    private async Task OpenDatabase()
    {
        // PickDatabaseAsync is only called when dialogs exist. A null task or a cancelled pick
        // both end here.
        if (FileDialogs?.PickDatabaseAsync() is { } task && await task is { } path)
        {
            // A tree package does not open as a database but is read into one of the user's choosing,
            // so a package may be opened from the same place a database is.
            if (path.EndsWith(".aettirz", StringComparison.OrdinalIgnoreCase))
                await OpenTreePackageAsync(path);
            else
                await OpenPathAsync(path, quietIfMissing: false);
        }
    }

    [RelayCommand]
    private async Task OpenTreePackage()
    {
        if (FileDialogs is null || await FileDialogs.PickTreePackageAsync() is not { } path) return;

        await OpenTreePackageAsync(path);
    }

    /// <summary>
    /// Read a tree package into a database of its own, named (and kept where) as said, and say
    /// what came of it.
    /// </summary>
    private async Task OpenTreePackageAsync(string package)
    {
        // A choice of where to keep the database as well as its name — the same ordinary naming
        // dialog the GEDCOM import names its database by, with its default file name and the
        // default place. The service makes and checks that name, so this says nothing about what
        // will be allowed.
        var fileName = Path.GetFileName(package);

        var naming = new TextDialogViewModel
        {
            Title = Texts.TreePackage.OpenTitle,
            Label = Texts.TreePackage.OpenNameLabel,
            Help = Texts.TreePackage.OpenHelp(fileName),
            Text = Path.GetFileNameWithoutExtension(package),
            ConfirmText = Texts.TreePackage.Open,
            Folder = _service.DefaultFolder,
            ChooseFolder = FileDialogs is { } dialogs ? () => dialogs.PickFolderAsync(_service.DefaultFolder) : null
        };
        if (!await _showDialog(naming)) return;

        // The progress dialog's cancellation stops the reading; a failure is said by RunAsync.
        var progress = new ProgressDialogViewModel
        {
            Title = Texts.TreePackage.Opening,
            Message = Texts.TreePackage.OpeningFile(fileName),
            ConfirmText = ""
        };
        var shown = _showDialog(progress);

        TreePackageOpenSummary? summary = null;
        var reading = new Progress<double>(p => progress.Progress = p);
        await RunAsync(Texts.TreePackage.OpenFailed(fileName), async () =>
        {
            try
            {
                summary = await _service.OpenTreePackageAsync(
                    package, naming.Text.Trim(), naming.Folder, reading, progress.CancellationToken);
                // As with a GEDCOM import, success must leave the new database open, or it is
                // reported as a failure.
                Remember(_service.Current ?? throw new InvalidOperationException(Texts.TreePackage.NotOpened));
            }
            catch (OperationCanceledException) { }
            finally
            {
                progress.Finish();
                await shown;
            }
        });

        // Null after a failure that RunAsync has already shown, or after a cancel.
        if (summary is null) return;

        // What was kept — and the trouble with it, should some of it be damaged.
        var lines = new List<string> { Texts.TreePackage.OpenSummary(summary.Name, Texts.TreePackage.MediaFileCount(summary.MediaFiles)) };
        if (summary.MadeOwnTree) lines.Add(Texts.TreePackage.MadeOwnTree);

        if (summary.DamagedFiles > 0)
            lines.Add(Texts.TreePackage.DamagedFiles(summary.DamagedFiles));

        await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.TreePackage.OpenFinished,
            Message = string.Join("\n\n", lines),
            CancelText = ""
        });
    }

    [RelayCommand]
    private async Task OpenSample()
    {
        // Writing the sample and reading it back off disk, so it goes to the service to do off the
        // UI thread rather than stalling it while the file is made.
        await RunAsync(Texts.Databases.SampleFailed,
            async () => Remember(await _service.OpenSampleAsync()));
    }

    [RelayCommand]
    private async Task OpenLargeSample()
    {
        // Made once and kept, so reopening it is quick — but the first time it takes a while and leans
        // on disk, so there should be something on screen rather than a screen that looks stuck. Shown
        // only then: a sample already on hand is opened without any fuss at all.
        if (_service.HasLargeSample)
        {
            await RunAsync(Texts.Databases.LargeSampleFailed,
                async () => Remember(await _service.OpenLargeSampleAsync(null, CancellationToken.None)));

            return;
        }

        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Databases.MakingLargeSample,
            Message = Texts.Databases.MakingLargeSampleHelp,
            ConfirmText = ""
        };
        var shown = _showDialog(progress);

        var making = new Progress<double>(p => progress.Progress = p);
        await RunAsync(Texts.Databases.MakeLargeSampleFailed, async () =>
        {
            try
            {
                Remember(await _service.OpenLargeSampleAsync(making, progress.CancellationToken));
            }
            catch (OperationCanceledException) { }
            finally
            {
                progress.Finish();
                await shown;
            }
        });
    }

    [RelayCommand]
    private Task OpenRecent(RecentDatabaseItem item) => OpenPathAsync(item.Path, quietIfMissing: false);

    [RelayCommand]
    private async Task CloseDatabase() => await RunAsync(Texts.Databases.CloseFailed, _service.CloseAsync);

    [RelayCommand]
    private async Task RenameDatabase()
    {
        if (Current is not { } current) return;

        var dialog = new TextDialogViewModel
        {
            Title = Texts.Databases.RenameTitle,
            Label = Texts.Common.Name,
            Text = current.Name,
            ConfirmText = Texts.Databases.Rename
        };
        if (await _showDialog(dialog) is false) return;

        await RunAsync(Texts.Databases.RenameFailed, async () =>
        {
            await _service.RenameAsync(dialog.Text.Trim());
            // Remembered again under its new name. The path may also change, so the recent entry
            // follows the file.
            if (_service.Current is { } open) Remember(open);
        });
    }

    [RelayCommand]
    private async Task DeleteDatabase(RecentDatabaseItem? item)
    {
        // A null item means the command came from the open database rather than from a recent
        // entry.
        var (path, name) = item is null
            ? (Current?.Path, Current?.Name)
            : ((string?)item.Path, item.Name);

        // Either nothing is open or the entry has no path or name, so there is nothing to delete.
        if (path is null || name is null) return;

        if (await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Databases.DeleteTitle(name),
            Message = Texts.Databases.DeleteMessage,
            ConfirmText = Texts.Common.Delete,
            IsDestructive = true
        }) is false)
            return;

        // A synced database may be kept on a server too; taking it off there as well is offered
        // only when that applies.
        var removeFromServer = await AskToRemoveFromServerAsync(path, name);
        await RunAsync(Texts.Databases.DeleteFailed(name), async () =>
        {
            if (removeFromServer)
                await Sync!.RemoveFromServerAsync(path);

            // Removed from the server first, so a failed local delete still leaves the server copy
            // gone, as was chosen. Forgotten from settings only after the local delete works.
            await _service.DeleteAsync(path, name);
            _settings.Forget(path);
            RefreshLists();
        });
    }

    /// <summary>
    /// Whether to take the database off the sync server too — asked only when it is synced from
    /// here alone. False wherever there is no sync to ask about.
    /// </summary>
    private async Task<bool> AskToRemoveFromServerAsync(string path, string name)
    {
        // No sync, or sync that is unavailable, never asks and never removes anything from the
        // server.
        if (Sync is not { IsAvailable: true }) return false;

        // Busy while asking the server, so nothing else starts. In finally so a failed check still
        // clears the flag; that failure is not caught and passes to the caller.
        IsBusy = true;
        bool common;
        try { common = await Sync.IsSyncedOnlyFromHereAsync(path); }
        finally { IsBusy = false; }

        // A database synced from other places too is left on the server without asking.
        if (!common) return false;

        return await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Databases.RemoveFromServerTitle(name),
            Message = Texts.Databases.RemoveFromServerMessage,
            ConfirmText = Texts.Databases.RemoveFromServer,
            CancelText = Texts.Databases.KeepOnServer,
            IsDestructive = true
        });
    }

    [RelayCommand]
    private void ForgetRecent(RecentDatabaseItem item)
    {
        _settings.Forget(item.Path);
        RefreshLists();
    }

    [RelayCommand]
    private async Task RestoreDeleted(DeletedDatabaseInfo deleted) =>
        await RunAsync(Texts.Databases.RestoreDeletedFailed(deleted.Name), async () =>
        {
            var path = await _service.RestoreAsync(deleted);
            // Restored entries go to the top of the recent list, stamped with the current time.
            _settings.Remember(path, deleted.Name, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            RefreshLists();
        });

    [RelayCommand]
    private async Task DeleteForever(DeletedDatabaseInfo deleted)
    {
        // Only a plain confirm goes on; anything else leaves the deleted database as it is.
        if (await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Databases.DeleteForeverTitle(deleted.Name),
            Message = Texts.Databases.DeleteForeverMessage,
            ConfirmText = Texts.Databases.DeleteForever,
            IsDestructive = true
        }))
            await RunAsync(Texts.Databases.DeleteFailed(deleted.Name),
                async () =>
                {
                    await _service.DeleteForeverAsync(deleted);
                    RefreshLists();
                });
    }

    /// <summary>Everything in the trash, gone — for the ones that cannot be brought back.</summary>
    [RelayCommand]
    private async Task DeleteAllForever()
    {
        // A copy, because RefreshLists clears and refills Deleted while this loop runs.
        var all = Deleted.ToList();
        if (all.Count == 0) return;

        if (await _showDialog(new MessageDialogViewModel
        {
            Title = all.Count == 1
                ? Texts.Databases.DeleteForeverTitle(all[0].Name)
                : Texts.Databases.DeleteAllForeverTitle(all.Count),
            Message = Texts.Databases.DeleteAllForeverMessage(string.Join(", ", all.Select(d => d.Name))),
            ConfirmText = Texts.Databases.DeleteAllForever,
            IsDestructive = true
        }) is false) return;

        // Each in turn rather than all at once, so a file that cannot be removed does not leave the
        // rest standing — they are all deleted if at all possible, and the ones that were not are
        // named afterwards.
        var failures = new List<string>();
        IsBusy = true;
        try
        {
            // Failures of the reported kinds are collected and the loop goes on; any other
            // exception stops it, and finally still refreshes the lists.
            foreach (var deleted in all)
                try { await _service.DeleteForeverAsync(deleted); }
                catch (Exception e) when (e is IOException or InvalidOperationException
                    or UnauthorizedAccessException or NotSupportedException)
                { failures.Add(Texts.Databases.Failure(deleted.Name, e.Message)); }
        }
        finally
        {
            IsBusy = false;
            RefreshLists();
        }

        if (failures.Count > 0)
            await ShowError(Texts.Databases.NotDeleted(failures.Count), string.Join("\n\n", failures));
    }

    // --- Internals ---------------------------------------------------------

    /// <summary>Open the file at <paramref name="path"/>, dealing with its going missing after being listed.</summary>
    private async Task OpenPathAsync(string path, bool quietIfMissing)
    {
        // A listed file that has gone is taken out of recent whether or not a message is shown. At
        // startup the message is skipped.
        if (!File.Exists(path))
        {
            _settings.Forget(path);
            RefreshLists();
            if (!quietIfMissing) await ShowError(Texts.Databases.NotFoundTitle, Texts.Databases.NotFoundMessage(path));
            return;
        }

        // Opening goes to the service; what it throws is what RunAsync already tells the user
        // about, as when making a database.
        await RunAsync(Texts.Databases.OpenFailed, async () =>
        {
            var opened = await _service.OpenAsync(path);
            Remember(opened);
        });
    }

    /// <summary>Put <paramref name="database"/> in the recent list — the one the settings reopens at startup.</summary>
    private void Remember(OpenDatabaseInfo database)
    {
        // Uses the current time in Unix milliseconds; that stamp is what orders the recent list.
        _settings.Remember(database.Path, database.Name, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        RefreshLists();
    }

    /// <summary>
    /// The work a command does: one at a time, and any file problem said to the user rather than
    /// crashing the app. Anything else is not this layer's failure to report and still crashes.
    /// </summary>
    private async Task RunAsync(string failure, Func<Task> action)
    {
        // IsBusy is a single flag, not a counter. A nested RunAsync, or one running beside it,
        // would clear it while the other still runs.
        IsBusy = true;
        try
        {
            await action();
        }
        catch (Exception e) when (e is IOException or InvalidOperationException
            or UnauthorizedAccessException or NotSupportedException or InvalidDataException)
        {
            await ShowError(failure, e.Message);
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// An empty cancel text leaves only the confirm button, so this is an acknowledgement rather
    /// than a question.
    /// </summary>
    private Task ShowError(string title, string message) => _showDialog(new MessageDialogViewModel
    {
        Title = title,
        Message = message,
        CancelText = ""
    });

    private void OnCurrentChanged()
    {
        OnPropertyChanged(nameof(Current));
        OnPropertyChanged(nameof(IsOpen));
        OnPropertyChanged(nameof(CurrentName));

        // Opening a database counts it as used, so recent reorders even when none was created.
        RefreshLists();
        RefreshBackups();
        // Not awaited. Counts for a closed database come back null, which shows as an empty line.
        RefreshCountsAsync();

        // The tree's details are the open database's own.
        TreeInfo.LoadAsync(force: true);

        // Raised after this view model's own state is updated, so listeners that read Current see
        // the new database.
        DatabaseChanged?.Invoke(this, EventArgs.Empty);

        // A database opened with backing up on is backed up now, if a backup is due.
        if (IsOpen && BackUpAutomatically) _ = BackUpAsync(onlyIfDue: true);
    }

    private async Task RefreshCountsAsync()
    {
        var counts = await _service.ReadCountsAsync();
        // A null read shows no counts at all rather than zeros.
        CountsText = counts is null ? "" : FormatCounts(counts);
    }

    /// <summary>How many of what a database holds, as a person reads it.</summary>
    public static string FormatCounts(DatabaseCounts counts) =>
        string.Join(" · ", Texts.Databases.PersonCount(counts.Persons),
            Texts.Databases.FamilyCount(counts.Families),
            Texts.Databases.EventCount(counts.Events),
            Texts.Databases.SourceCount(counts.Sources),
            Texts.Databases.PlaceCount(counts.Places));

    private void RefreshLists()
    {
        Recent.Clear();
        foreach (var recent in _settings.Recent)
            Recent.Add(new RecentDatabaseItem(recent.Path, recent.Name));

        Deleted.Clear();
        foreach (var deleted in _service.ListDeleted()) Deleted.Add(deleted);

        // The collections are refilled in place, so the counts-based flags must be raised by hand.
        OnPropertyChanged(nameof(HasRecent));
        OnPropertyChanged(nameof(HasDeleted));
        OnPropertyChanged(nameof(HasSeveralDeleted));
    }
}
