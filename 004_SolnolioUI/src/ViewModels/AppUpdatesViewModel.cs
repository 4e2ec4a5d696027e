using System;
using System.Threading;
using System.Threading.Tasks;
using Solnolio.Core.Localization;
using Solnolio.Core.Settings;
using Solnolio.Core.Updates;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

// The settings window's "Updates" page; it owns the check-at-start flag so leaving the page keeps it in settings.
public sealed partial class AppUpdatesViewModel : ViewModelBase
{
    // A background start check waits at least this long after the last one, so that closing and reopening the
    // program never checks twice.
    public static readonly TimeSpan CheckInterval = TimeSpan.FromHours(20);

    private readonly IAppUpdater _updater;
    private readonly SettingsService _settings;
    private readonly Func<DialogViewModel, Task<bool>> _showDialog;
    private readonly Func<DateTimeOffset> _now;

    public AppUpdatesViewModel(
        IAppUpdater updater,
        SettingsService settings,
        Func<DialogViewModel, Task<bool>> showDialog,
        Func<DateTimeOffset>? now = null)
    {
        _updater = updater;
        _settings = settings;
        _showDialog = showDialog;
        // The clock can be injected so tests can control the time; the default is UTC, matching
        // how LastChecked is stored as Unix milliseconds.
        _now = now ?? (() => DateTimeOffset.UtcNow);
        CheckAtStart = settings.Current.Updates.CheckAtStart;
    }

    private UpdateSettings Settings => _settings.Current.Updates;

    // Exiting the program is wired up by the shell (it owns the main window); null only in tests.
    public Func<Task>? Restart { get; set; }

    public Func<string, Task>? OpenLink { get; set; }

    // Flipping it does not check: pressing Check, or the next program start, does.
    [ObservableProperty]
    public partial bool CheckAtStart { get; set; }

    [ObservableProperty]
    public partial string? Status { get; private set; }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(CheckNowCommand))]
    public partial bool IsChecking { get; private set; }

    // Shown only when an available version cannot be installed here.
    [ObservableProperty]
    public partial bool ShowsDownloadPage { get; private set; }

    // The version-less address, for pasting into an updater. Fixed for the build, so not observable.
    public string DownloadPage => _updater.DownloadPage;

    // Run once at start: silent, and skipped right after the previous check so reopening the program does not
    // check twice.
    public async Task CheckAtStartAsync()
    {
        // LastChecked is Unix milliseconds. For example, a check at 08:00 followed by a start at
        // 02:00 the next day is 18 hours later, under the 20-hour interval, so that start is
        // skipped.
        if (!CheckAtStart || _now() - DateTimeOffset.FromUnixTimeMilliseconds(Settings.LastChecked) < CheckInterval)
        {
            return;
        }

        await CheckAsync(askedByUser: false);
    }

    [RelayCommand(CanExecute = nameof(CanCheckNow))]
    private Task CheckNowAsync() => CheckAsync(askedByUser: true);

    private bool CanCheckNow() => !IsChecking;

    [RelayCommand]
    private async Task OpenDownloadPageAsync()
    {
        if (OpenLink is not null)
        {
            await OpenLink(DownloadPage);
        }
    }

    private async Task CheckAsync(bool askedByUser)
    {
        // The start check and the Check button can overlap, and the command's CanExecute guards
        // only the button, so this guard stops a second concurrent check.
        if (IsChecking)
        {
            return;
        }

        IsChecking = true;
        Status = Texts.Updates.Checking;

        AppUpdate? update;
        try
        {
            update = await _updater.CheckAsync(CancellationToken.None);
        }
        catch (Exception exception) when (exception is System.IO.IOException or InvalidOperationException)
        {
            Status = exception.Message;
            return;
        }
        finally
        {
            // This runs on the failure path too, so the button is re-enabled. A failed check
            // records no LastChecked, so the next start tries again.
            IsChecking = false;
        }

        // Even up to date: that is the answer to a question, and it spares the next start the server round-trip.
        Settings.LastChecked = _now().ToUnixTimeMilliseconds();
        _settings.Save();

        if (update is null)
        {
            Status = Texts.Updates.UpToDate;
            ShowsDownloadPage = false;
            return;
        }

        Status = Texts.Updates.Available(update.Version);
        // The download-page link appears only when a newer version exists but this installation
        // cannot apply it.
        ShowsDownloadPage = _updater.CannotInstallReason is not null;
        await OfferAsync(update, askedByUser);
    }

    private async Task OfferAsync(AppUpdate update, bool askedByUser)
    {
        var reason = _updater.CannotInstallReason;
        if (reason is not null)
        {
            if (await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Updates.OfferTitle,
                Message = Texts.Updates.CannotInstall(update.Version, reason),
                ConfirmText = Texts.Updates.OpenDownloadPage,
                CancelText = Texts.Updates.NotNow,
            }))
            {
                await OpenDownloadPageAsync();
            }
            return;
        }

        if (await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Updates.OfferTitle,
            Message = Texts.Updates.Offer(update.Version, _updater.CurrentVersion),
            ConfirmText = Texts.Updates.Install,
            CancelText = Texts.Updates.NotNow,
        }))
        {
            await InstallAsync(update);
        }
        else if (askedByUser)
        {
            // A question the user asked gets an answer; a background start check does not overwrite a possibly
            // useful status line.
            Status = Texts.Updates.Available(update.Version);
        }
    }

    private async Task InstallAsync(AppUpdate update)
    {
        // Like a save: one window, always finished, so the file is never left half-moved.
        var progress = new ProgressDialogViewModel
        {
            Title = Texts.Updates.InstallingTitle(update.Version),
            Message = Texts.Updates.Downloading(update.Version),
            ConfirmText = "",
        };
        // The dialog task is started but not awaited yet, so the download runs while the window is
        // open. It is awaited after Finish, so the window is closed before any later dialog
        // appears.
        var shown = _showDialog(progress);
        string? failure = null;
        var installed = false;
        try
        {
            await _updater.InstallAsync(
                update,
                new Progress<double>(p => progress.Progress = p),
                progress.CancellationToken);
            installed = true;
        }
        catch (OperationCanceledException)
        {
            // The user cancelled the download; nothing was changed.
        }
        catch (Exception exception) when (exception is System.IO.IOException or InvalidOperationException
            or UnauthorizedAccessException or System.Net.Http.HttpRequestException)
        {
            failure = exception.Message;
        }
        finally
        {
            // Finish runs on every outcome, including cancellation and unexpected exceptions, so
            // the awaited dialog always completes.
            progress.Finish();
            await shown;
        }

        if (failure is not null)
        {
            Status = Texts.Updates.InstallFailed(update.Version, failure);
            await _showDialog(new MessageDialogViewModel
            {
                Title = Texts.Updates.OfferTitle,
                Message = Status,
                CancelText = "",
            });
            return;
        }

        // This is reached only on cancellation, where neither flag was set, and the status line is
        // left as it was.
        if (!installed)
        {
            return;
        }

        Status = Texts.Updates.Installed(update.Version);

        if (Restart is not null)
        {
            await Restart();
            return;
        }

        // No way for the shell to exit the program (never the case in the app; kept for tests and robustness).
        await _showDialog(new MessageDialogViewModel
        {
            Title = Texts.Updates.OfferTitle,
            Message = Texts.Updates.InstalledStartAgain(update.Version),
            CancelText = "",
        });
    }

    /// <summary>
    /// The constructor's assignment also triggers this handler, and the comparison avoids rewriting
    /// settings when nothing changed.
    /// </summary>
    partial void OnCheckAtStartChanged(bool value)
    {
        if (Settings.CheckAtStart != value)
        {
            Settings.CheckAtStart = value;
            _settings.Save();
        }
    }
}
