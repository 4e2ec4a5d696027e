using Avalonia;
using Avalonia.Headless;
using Solnolio.Core;
using Solnolio.Desktop;
using Solnolio.UI;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;

namespace Solnolio.Tests;

/// <summary>
/// The program's App on Avalonia.Headless, one session for the whole test run. UI work runs
/// through <see cref="Run"/>, on the session's UI thread, where the view models post their work.
/// </summary>
public static class Headless
{
    private static readonly Lazy<HeadlessUnitTestSession> Session = new(() =>
        HeadlessUnitTestSession.StartNew(typeof(Headless), AvaloniaTestIsolationLevel.PerAssembly));

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).WithInterFont();

    public static Task Run(Func<Task> test) =>
        Session.Value.Dispatch(async () => { await test(); return true; }, CancellationToken.None);

    /// <summary>Waits, letting the UI thread work, until <paramref name="done"/> holds.</summary>
    public static async Task Until(Func<bool> done, int seconds = 10)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end) throw new TimeoutException("The UI did not get there in time.");
            await Task.Delay(20);
        }
    }
}

/// <summary>
/// A MainViewModel as App builds it, over a temporary data folder and the desktop's databases.
/// Build it inside <see cref="Headless.Run"/>.
/// </summary>
public sealed class TempApp : IAsyncDisposable
{
    public TempApp()
    {
        Paths = AppPaths.ForDataFolder(Path.Combine(Path.GetTempPath(), "solnolio-tests", Guid.NewGuid().ToString("N")));
        Paths.EnsureCreated();
        Databases = new DesktopDatabaseService(Paths);
        ViewModel = new MainViewModel(SettingsService.FromFile(Paths.SettingsFile), new AppearanceService(), Databases,
            mediaCopiesFolder: Paths.MediaCopiesFolder);
    }

    public AppPaths Paths { get; }
    public DesktopDatabaseService Databases { get; }
    public MainViewModel ViewModel { get; }

    public async ValueTask DisposeAsync()
    {
        await Databases.CloseAsync();
        Directory.Delete(Paths.Root, recursive: true);
    }
}
