/*
 * Wires up the Avalonia application at startup. Static properties set before launch supply paths,
 * service factories and optional services. On a classic desktop lifetime these are assembled with
 * settings into a main view model shown in a MainWindow, with unavailable database and sync
 * services used when no factory is given. Activity and single-view lifetimes get a parameterless
 * MainViewModel and the system text catalog. Opening the window starts the view model, and closing
 * it disposes sync and then closes the databases.
 */
using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Solnolio.Core;
using Solnolio.Core.Diagnostics;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Solnolio.UI.Views;

namespace Solnolio.UI;

public partial class App : Application
{
    /// <summary>
    /// These are read only in OnFrameworkInitializationCompleted, so they must be assigned before
    /// the framework finishes initializing.
    /// </summary>
    public static AppPaths? Paths { get; set; }
    public static Func<AppPaths, IDatabaseService>? DatabaseServiceFactory { get; set; }
    public static Func<AppPaths, IDatabaseService, ISyncService>? SyncServiceFactory { get; set; }
    public static CrashLog? CrashLog { get; set; }
    public static IMediaDecoder? MediaDecoder { get; set; }
    public static ISheetPrinter? SheetPrinter { get; set; }
    public static Func<AppPaths, IMapTileCache>? MapTileCacheFactory { get; set; }
    public static Func<AppPaths, IOfflineMaps>? OfflineMapsFactory { get; set; }
    public static IAppUpdater? Updater { get; set; }
    public static bool CanRestart { get; set; }

    /// <summary>
    /// Set only by the restart action, just before shutdown, so it can be read after the desktop
    /// lifetime returns.
    /// </summary>
    public static bool RestartRequested { get; private set; }

    public static bool BringToFront()
    {
        // With no application yet there is no window to raise, and that counts as success.
        if (Current is null) return true;
        var task = Dispatcher.UIThread.InvokeAsync(() =>
            Current.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime { MainWindow: MainWindow window }
                || window.BringToFront()).GetTask();
        // Waits up to two seconds for the UI thread. A timeout gives false, as does the window
        // refusing; lifetimes without a MainWindow give true.
        return task.Wait(TimeSpan.FromSeconds(2)) && task.Result;
    }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var paths = Paths ?? AppPaths.Resolve();
            // The folders must exist before the settings file under them is read or saved.
            paths.EnsureCreated();
            var settingsService = SettingsService.FromFile(
                paths.SettingsFile,
                ex => CrashLog?.Append(ex, "Settings could not be saved (the app kept running)"));
            // The language is applied before any view model is built, so their texts come out in
            // the chosen language.
            LanguagePreferences.Apply(settingsService.Current);
            var databases = DatabaseServiceFactory?.Invoke(paths) ?? new UnavailableDatabaseService();
            var sync = SyncServiceFactory?.Invoke(paths, databases) ?? new UnavailableSyncService();
            var viewModel = new MainViewModel(
                settingsService,
                new AppearanceService(),
                databases,
                onUiThread: null,
                mediaDecoder: MediaDecoder,
                mapTileCache: MapTileCacheFactory?.Invoke(paths),
                offlineMaps: OfflineMapsFactory?.Invoke(paths),
                sync: sync,
                printer: SheetPrinter,
                mediaCopiesFolder: DatabaseServiceFactory is null ? null : paths.MediaCopiesFolder,
                updater: Updater);
            var window = new MainWindow(settingsService) { DataContext = viewModel };
            if (viewModel.Updates is not null) viewModel.Updates.OpenLink = url => WebLinks.OpenAsync(window, url);
            if (CanRestart)
            {
                // Exit code 0 marks a normal shutdown, and the flag tells the launcher to start
                // again.
                viewModel.Settings.Restart = () =>
                {
                    RestartRequested = true;
                    desktop.Shutdown(0);
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                if (viewModel.Updates is not null)
                    viewModel.Updates.Restart = () => viewModel.Settings.RestartAppCommand.ExecuteAsync(null);
            }
            window.Opened += async (_, _) => await viewModel.StartAsync();
            window.Closed += async (_, _) =>
            {
                // Sync is disposed before the databases are closed, because the sync service was
                // built on top of them.
                (sync as IDisposable)?.Dispose();
                await databases.CloseAsync();
            };
            desktop.MainWindow = window;
            if (CrashLog is { } crashes)
                CatchUiCrashes(crashes, viewModel, desktop);
        }
        else if (ApplicationLifetime is IActivityApplicationLifetime activity)
        {
            TextCatalog.Use(TextCatalog.ForSystem());
            activity.MainViewFactory = static () => new MainView { DataContext = new MainViewModel() };
        }
        else if (ApplicationLifetime is ISingleViewApplicationLifetime single)
        {
            TextCatalog.Use(TextCatalog.ForSystem());
            single.MainView = new MainView { DataContext = new MainViewModel() };
        }

        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>The first exception reaching the UI dispatcher is logged, shown to the user,
    /// and ends the app cleanly rather than abandoning a half-dead window.</summary>
    static void CatchUiCrashes(
        CrashLog crashes, MainViewModel viewModel, IClassicDesktopStyleApplicationLifetime desktop)
    {
        var crashed = false;
        Dispatcher.UIThread.UnhandledException += (_, e) =>
        {
            // Only the first exception is handled; later ones return without setting Handled.
            if (crashed) return;
            crashed = true;
            e.Handled = true;
            var report = crashes.WriteCrash(e.Exception, "UI thread");
            // Posting lets the handler return first; exit code 1 follows only after the user has
            // seen the report.
            Dispatcher.UIThread.Post(async () =>
            {
                await viewModel.ShowCrashAsync(report);
                desktop.Shutdown(1);
            });
        };
    }
}
