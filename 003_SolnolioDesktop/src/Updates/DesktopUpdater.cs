using System.Runtime.InteropServices;
using Solnolio.Core.Updates;
using Solnolio.UI.Services;

namespace Solnolio.Desktop.Updates;

/// <summary>
/// Looks for a new release in the manifest at the address the settings name, and puts it in place of
/// this program through <see cref="UpdateInstaller"/>. The program restarts into it afterwards.
/// </summary>
internal sealed class DesktopUpdater : IAppUpdater
{
    private readonly Func<string> _manifestAddress;
    private readonly InstallTarget? _target = FindTarget();
    private readonly string? _platform = Platform();
    private readonly HttpClient _http = new();
    private bool _releasedHere = true;

    public DesktopUpdater(Func<string> manifestAddress)
    {
        _manifestAddress = manifestAddress;
        try { _http.DefaultRequestHeaders.UserAgent.ParseAdd("Solnolio/" + CurrentVersion); }
        catch (FormatException) { }
    }

    public string CurrentVersion => Credits.AppVersion;

    /// <summary>The folder the manifest is in, where the releases are offered.</summary>
    public string DownloadPage =>
        Uri.TryCreate(_manifestAddress(), UriKind.Absolute, out var manifest) ? new Uri(manifest, ".").ToString() : "";

    public string? CannotInstallReason =>
        _target is null || !_releasedHere ? Texts.Updates.NotReleasedHere
        : _target.Path.Contains("/AppTranslocation/", StringComparison.Ordinal) ? Texts.Updates.Translocated
        : !IsWritable(_target.Folder) ? Texts.Updates.NotWritable(_target.Folder)
        : null;

    public async Task<AppUpdate?> CheckAsync(CancellationToken cancellationToken)
    {
        if (!Uri.TryCreate(_manifestAddress(), UriKind.Absolute, out var address))
            throw new IOException(Texts.Updates.CouldNotCheck);
        ReleaseManifest manifest;
        try
        {
            manifest = ReleaseManifests.Parse(await _http.GetStringAsync(address, cancellationToken).ConfigureAwait(false));
        }
        catch (Exception e) when (e is HttpRequestException or FormatException
                                      || e is TaskCanceledException && !cancellationToken.IsCancellationRequested)
        {
            throw new IOException(Texts.Updates.CouldNotCheck, e);
        }

        if (!ReleaseManifests.IsNewer(manifest.Version, CurrentVersion)) return null;
        // A release with no build for this computer is still news; installing it is what cannot be done.
        _releasedHere = _platform is not null && manifest.Platforms.ContainsKey(_platform);
        if (!_releasedHere) return new AppUpdate(manifest.Version, "", 0, "");
        var package = manifest.Platforms[_platform!];
        return new AppUpdate(manifest.Version, new Uri(address, package.Url).ToString(), package.Size, package.Sha256);
    }

    public async Task InstallAsync(AppUpdate update, IProgress<double> progress, CancellationToken cancellationToken)
    {
        if (CannotInstallReason is { } reason) throw new InvalidOperationException(reason);
        var target = _target!;
        var download = UpdateInstaller.DownloadPath(target, update);
        await UpdateInstaller.DownloadAsync(_http, update, download, progress, cancellationToken).ConfigureAwait(false);
        await Task.Run(() => UpdateInstaller.Install(target, download), CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// What an update replaces: the .app bundle on macOS, the program file elsewhere. Only the
    /// program as released, named Solnolio, replaces itself; a build run from the source does not.
    /// </summary>
    public static InstallTarget? FindTarget()
    {
        var program = Environment.ProcessPath;
        if (program is null || Path.GetFileName(program) != (OperatingSystem.IsWindows() ? "Solnolio.exe" : "Solnolio")) return null;
        if (OperatingSystem.IsWindows()) return new InstallTarget(InstallKind.Executable, program);
        if (!OperatingSystem.IsMacOS()) return new InstallTarget(InstallKind.TarredExecutable, program);
        // The program is Solnolio.app/Contents/MacOS/Solnolio.
        var bundle = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(program)));
        return bundle is not null && bundle.EndsWith(".app", StringComparison.Ordinal)
            ? new InstallTarget(InstallKind.MacBundle, bundle)
            : null;
    }

    /// <summary>The manifest's key for this computer's releases.</summary>
    private static string? Platform() => ReleaseManifests.PlatformKey(
        OperatingSystem.IsWindows() ? "windows" : OperatingSystem.IsMacOS() ? "macos" : "linux",
        RuntimeInformation.OSArchitecture);

    private static bool IsWritable(string folder)
    {
        var probe = Path.Combine(folder, ".solnolio-write-" + Guid.NewGuid().ToString("N"));
        try
        {
            File.WriteAllBytes(probe, []);
            File.Delete(probe);
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }
}
