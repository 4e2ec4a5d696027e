/*
 * Exercises pieces of the desktop host: the crash handler on the UI thread, printing to PDF, the
 * disk cache for map tiles, the update download and the TIFF decoder. Each test instance gets its
 * own temporary data folder, created in the constructor. Dispose clears the SQLite connection
 * pools before deleting that folder, so no pooled connection keeps a file open. Tests that need
 * the UI run inside Headless.Run; the cache and updater tests run directly on the test thread.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using BitMiracle.LibTiff.Classic;
using Solnolio.Core;
using Solnolio.Core.Diagnostics;
using Solnolio.Core.Updates;
using Solnolio.Desktop;
using Solnolio.Desktop.Maps;
using Solnolio.Desktop.Media;
using Solnolio.Desktop.Printing;
using Solnolio.Desktop.Updates;
using Solnolio.UI;
using Solnolio.UI.Services;
using Solnolio.UI.ViewModels;
using Xunit;

namespace Solnolio.Tests;

public sealed class HostTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own uniquely named folder.
    /// </summary>
    private readonly AppPaths _paths = AppPaths.ForDataFolder(Directory.CreateTempSubdirectory("solnolio-host-").FullName);

    public HostTests() => _paths.EnsureCreated();

    public void Dispose()
    {
        // Pooled connections can keep database files open; clearing the pools first lets the
        // recursive delete go through.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_paths.Root, recursive: true);
    }

    [Fact]
    public Task AnExceptionOnTheUiThreadIsLoggedShownAndEndsWithOne() => Headless.Run(async () =>
    {
        await using var app = new TempApp();
        var crashes = new CrashLog(app.Paths);
        // DispatchProxy builds an object that implements the lifetime interface and sends every
        // call to EndedLifetime.Invoke. The cast on the next line gets the proxy back as its own
        // class, so ExitCode can be read.
        var desktop = DispatchProxy.Create<IClassicDesktopStyleApplicationLifetime, EndedLifetime>();
        var ended = (EndedLifetime)(object)desktop;
        // CatchUiCrashes is a private static method, so it is reached by reflection and given the
        // crash log, the view model and the proxy lifetime.
        typeof(App).GetMethod("CatchUiCrashes", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [crashes, app.ViewModel, desktop]);

        // The posted action throws on the dispatcher, where the handler hooked above has to catch
        // it.
        Dispatcher.UIThread.Post(() => throw new InvalidOperationException("a fault on the UI thread"));
        await Headless.Until(() => app.ViewModel.Dialog is MessageDialogViewModel);

        var report = Assert.Single(Directory.GetFiles(app.Paths.LogsFolder, "crash-*.txt"));
        Assert.Contains("a fault on the UI thread", File.ReadAllText(report));
        // The crash log file and the dialog's message both name the path of the one report.
        Assert.Contains(report, File.ReadAllText(crashes.LogFile));
        Assert.Contains(report, ((MessageDialogViewModel)app.ViewModel.Dialog!).Message);
        // Confirming the crash dialog shuts the program down with exit code 1.
        app.ViewModel.Dialog!.ConfirmCommand.Execute(null);
        await Headless.Until(() => ended.ExitCode is not null);
        Assert.Equal(1, ended.ExitCode);
    });

    [Fact]
    public Task TheHomePersonPrintsToAPdf() => Headless.Run(async () =>
    {
        // This test builds its own service and view model so it can pass in a PDF printer; the
        // service is closed in the finally block even if an assert fails.
        var databases = new DesktopDatabaseService(_paths);
        var shell = new MainViewModel(SettingsService.FromFile(_paths.SettingsFile), new AppearanceService(), databases,
            printer: new PdfSheetWriter(_paths.SheetsFolder));
        try
        {
            // With no window there is no launcher to open the sheet, so the program says where it is.
            shell.Databases.FileDialogs = new StorageFileDialogs(() => null);
            await shell.Databases.OpenSampleCommand.ExecuteAsync(null);
            var pane = shell.Workspace.ActiveTab.ActivePane;
            var page = Assert.IsType<PersonViewModel>(pane.Page);
            page.Attach();
            pane.ShowRecord(Assert.Single(await databases.FindPersonsAsync("Ole Haugen", 1)));
            await Headless.Until(() => page.HasRecord);
            page.ToggleHomeCommand.Execute(null);
            Assert.True(page.IsHome);

            // Printing is started but not awaited, because it first waits on the print dialog and
            // then on the message dialog.
            var printing = page.PrintCommand.ExecuteAsync(null);
            await Headless.Until(() => shell.Dialog is PrintDialogViewModel);
            shell.Dialog!.ConfirmCommand.Execute(null);
            await Headless.Until(() => shell.Dialog is MessageDialogViewModel);
            // The message is read before confirming, while the dialog is still shown.
            var told = ((MessageDialogViewModel)shell.Dialog!).Message;
            shell.Dialog.ConfirmCommand.Execute(null);
            await printing;

            // Exactly one PDF anywhere under the sheets folder. It must be the file the message
            // names, be named after the person, and start with the PDF signature in its first
            // eight characters.
            var sheet = Assert.Single(Directory.GetFiles(_paths.SheetsFolder, "*.pdf", SearchOption.AllDirectories));
            Assert.Contains(sheet, told);
            Assert.Equal(page.Name + ".pdf", Path.GetFileName(sheet));
            Assert.StartsWith("%PDF", File.ReadAllText(sheet)[..8]);
        }
        finally
        {
            await databases.CloseAsync();
        }
    });

    [Fact]
    public async Task TheTileCacheStoresAndPrunesTheLeastRecentlyDrawn()
    {
        var cache = new DiskTileCache(_paths);
        const string server = "http://tiles.test/{z}/{x}/{y}.png";
        // Four keys that differ only in their second field, all stored under the same server
        // template.
        var tiles = Enumerable.Range(0, 4).Select(x => new TileKey(3, x, 1)).ToList();
        // Four tiles of 1000 bytes each make 4000 bytes, as the size check below confirms.
        foreach (var tile in tiles) await cache.WriteAsync(server, tile, new byte[1000]);
        var drawn = await cache.ReadAsync(server, tiles[0], default);
        Assert.Equal(1000, drawn!.Value.Item1.Length);
        Assert.Equal(4000, await cache.SizeAsync(default));

        // The tile read last counts as drawn now, so it stays while the others go down to 90% of the limit.
        await cache.PruneAsync(2500, default);

        Assert.Equal(2000, await cache.SizeAsync(default));
        Assert.NotNull(await cache.ReadAsync(server, tiles[0], default));
        // The same key under another server template misses, so entries are kept apart by server
        // as well as by key.
        Assert.Null(await cache.ReadAsync("http://other.test/{z}/{x}/{y}.png", tiles[0], default));
    }

    [Fact]
    public async Task TheUpdaterRejectsADownloadWhoseHashDiffers()
    {
        var package = "not the release"u8.ToArray();
        // Port 0 lets the system choose a free port, which the local listener then takes.
        var port = FreePort();
        using var server = new HttpListener { Prefixes = { $"http://127.0.0.1:{port}/" } };
        server.Start();
        // The server answers exactly one request with the package bytes and then closes the
        // response.
        var serving = Task.Run(async () =>
        {
            var context = await server.GetContextAsync();
            await context.Response.OutputStream.WriteAsync(package);
            context.Response.Close();
        });
        // The declared size equals the served body's length.
        var update = new AppUpdate("9.0.0", $"http://127.0.0.1:{port}/Solnolio.tar.gz", package.Length, new string('0', 64));
        var download = Path.Combine(_paths.Root, "Solnolio-9.0.0.tar.gz.download");

        // The download has to fail with an IOException.
        await Assert.ThrowsAsync<IOException>(() =>
            UpdateInstaller.DownloadAsync(new HttpClient(), update, download, new Progress<double>(), default));

        // Awaiting the server task makes sure the request was actually served before the file is
        // checked.
        await serving;
        // No file is left at the download path after the rejection.
        Assert.False(File.Exists(download));
    }

    [Fact]
    public Task TheDecoderTurnsATiffIntoABitmap() => Headless.Run(() =>
    {
        // Writes a 40 × 30 RGB TIFF with 8 bits per sample, interleaved, in one strip of all 30
        // rows. Each row is 40 copies of the same 3 bytes, 120 bytes in all.
        var path = Path.Combine(_paths.Root, "scan.tif");
        using (var tiff = Tiff.Open(path, "w"))
        {
            tiff.SetField(TiffTag.IMAGEWIDTH, 40);
            tiff.SetField(TiffTag.IMAGELENGTH, 30);
            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tiff.SetField(TiffTag.ROWSPERSTRIP, 30);
            var row = Enumerable.Repeat(new byte[] { 200, 40, 40 }, 40).SelectMany(b => b).ToArray();
            for (var y = 0; y < 30; y++) tiff.WriteScanline(row, y);
        }
        var decoder = new DesktopMediaDecoder();

        using var stream = File.OpenRead(path);
        using var bitmap = decoder.Decode(stream, "image/tiff", 100);

        Assert.True(decoder.CanDecode("image/tiff"));
        Assert.NotNull(bitmap);
        // The lambda is not async, so it hands back a completed task itself.
        return Task.CompletedTask;
    });

    /// <summary>A desktop lifetime that notes how it was shut down, leaving the test's dispatcher running.</summary>
    public class EndedLifetime : DispatchProxy
    {
        /// <summary>
        /// Null until Shutdown is called through the proxy.
        /// </summary>
        public int? ExitCode { get; private set; }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // Only Shutdown is noted, with its first argument taken as the exit code; every other
            // call returns null.
            if (method?.Name == nameof(IControlledApplicationLifetime.Shutdown)) ExitCode = (int)args![0]!;
            return null;
        }
    }

    private static int FreePort()
    {
        // Binding to port 0 makes the system pick a free loopback port, which is read and then
        // released for the test server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
