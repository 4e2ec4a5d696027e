using System.Diagnostics;
using Avalonia;
using Solnolio.Core;
using Solnolio.Core.Diagnostics;
using Solnolio.Core.Settings;
using Solnolio.Desktop.Maps;
using Solnolio.Desktop.Media;
using Solnolio.Desktop.Printing;
using Solnolio.Desktop.Updates;
using Solnolio.UI;

namespace Solnolio.Desktop;

internal static class Program
{
    /// <summary>
    /// One program a data folder: a second start wakes the window already open and leaves. A
    /// restart asked for by the app starts the program again once this one has let go.
    /// </summary>
    [STAThread]
    public static int Main(string[] args)
    {
        var paths = AppPaths.Resolve();
        var claim = SingleInstance.TryClaim(paths.Root);
        if (claim is null)
        {
            if (SingleInstance.Wake(paths.Root, TimeSpan.FromSeconds(2))) return 0;
            // Nobody answered: the one before is on its way out, as after a restart.
            claim = SingleInstance.WaitToClaim(paths.Root, TimeSpan.FromSeconds(10));
            if (claim is null) return 1;
        }

        int exitCode;
        using (claim)
        {
            claim.Listen(App.BringToFront);
            if (DesktopUpdater.FindTarget() is { } target) _ = UpdateInstaller.CleanUp(target);

            App.Paths = paths;
            App.DatabaseServiceFactory = p => new DesktopDatabaseService(p);
            App.CrashLog = new CrashLog(paths);
            App.MediaDecoder = new DesktopMediaDecoder();
            App.SheetPrinter = new PdfSheetWriter(paths.SheetsFolder);
            App.MapTileCacheFactory = p => new DiskTileCache(p);
            App.OfflineMapsFactory = p => new DesktopOfflineMaps(p);
            // The address is read when a check is made, so a changed setting counts without a restart.
            App.Updater = new DesktopUpdater(() => SettingsStore.Load(paths.SettingsFile).Updates.ManifestUrl);
            App.CanRestart = true;

            exitCode = BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }

        if (App.RestartRequested && Environment.ProcessPath is { } program)
        {
            var restart = new ProcessStartInfo(program) { UseShellExecute = false };
            foreach (var arg in args) restart.ArgumentList.Add(arg);
            Process.Start(restart)?.Dispose();
        }
        return exitCode;
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().LogToTrace();
}
