namespace Solnolio.Core;

/// <summary>
/// Where Solnolio keeps its files. They are resolved once, at startup, and do not change
/// afterwards. Create <c>solnolio.portable</c> next to the executable and everything moves
/// into a <c>data</c> folder there, the database included, so the app runs off a USB stick
/// without leaving a trace on the host computer. Otherwise the database is per-user in
/// AppData. Nothing irreplaceable belongs in <see cref="CacheRoot"/>: map tiles and
/// generated website media can be deleted wholesale without losing a record.
/// </summary>
public sealed class AppPaths
{
    private readonly bool _isPortable;

    private AppPaths(string root, string cacheRoot, bool isPortable)
    {
        Root = root;
        CacheRoot = cacheRoot;
        _isPortable = isPortable;
    }

    public string Root { get; }

    public string CacheRoot { get; }
    public string SettingsFile => Path.Combine(Root, "settings.json");
    public string DatabasesFolder => Path.Combine(Root, "databases");
    public string BackupsFolder => Path.Combine(Root, "backups");
    public string LogsFolder => Path.Combine(Root, "logs");
    public string MapTilesFolder => Path.Combine(CacheRoot, "map-tiles");
    public string SheetsFolder => Path.Combine(CacheRoot, "sheets");
    public string MediaCopiesFolder => Path.Combine(CacheRoot, "media-copies");
    public string OldMapTilesFolder => Path.Combine(Root, "cache", "map-tiles");
    public string MapsFolder => Path.Combine(Root, "maps");

    public static AppPaths Resolve() => Resolve(AppContext.BaseDirectory,
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify),
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));

    public static AppPaths Resolve(string executableFolder, string userAppDataFolder, string? localAppDataFolder = null)
    {
        if (File.Exists(Path.Combine(executableFolder, "solnolio.portable")))
        {
            var data = Path.Combine(executableFolder, "data");
            return new AppPaths(data, Path.Combine(data, "cache"), true);
        }
        var localRoot = string.IsNullOrEmpty(localAppDataFolder) ? userAppDataFolder : localAppDataFolder;
        return new AppPaths(Path.Combine(userAppDataFolder, "Solnolio"),
            Path.Combine(localRoot, "Solnolio", "cache"), false);
    }

    /// <summary>
    /// Paths rooted at a given data folder, with its cache inside it — for working on
    /// someone else's data, inspecting a backup by hand, or tools and tests.
    /// </summary>
    public static AppPaths ForDataFolder(string folder)
    {
        var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        return new AppPaths(root, Path.Combine(root, "cache"), false);
    }

    public void EnsureCreated()
    {
        Directory.CreateDirectory(Root);
        Directory.CreateDirectory(DatabasesFolder);
    }
}
