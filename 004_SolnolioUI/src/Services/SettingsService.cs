using Solnolio.Core.Localization.Texts;
using Solnolio.Core.Settings;

namespace Solnolio.UI.Services;

/// <summary>
/// The settings file as the interface sees it — loaded once, edited in this run, written back on
/// save. Saving failures (a read-only shelf, a lost permission) reach the person rather than
/// escaping; the next save tries again.
/// </summary>
public sealed class SettingsService
{
    private readonly string? _path;
    private readonly Action<Exception>? _saveFailed;

    private SettingsService(string? path, AppSettings current, Action<Exception>? saveFailed)
    {
        _path = path;
        Current = current;
        _saveFailed = saveFailed;
    }

    public AppSettings Current { get; }

    public static SettingsService FromFile(string path, Action<Exception>? saveFailed = null) =>
        new(path, SettingsStore.Load(path), saveFailed);

    /// <summary>In-memory only, for tests: Save writes nothing.</summary>
    public static SettingsService InMemory() => new(null, new AppSettings(), null);

    public void Save()
    {
        // The in-memory instance has no path, so Save returns before any write.
        if (_path is null)
        {
            return;
        }

        try
        {
            SettingsStore.Save(_path, Current);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // With no handler given, a failed save is silent and the settings stay unsaved until
            // the next save succeeds.
            _saveFailed?.Invoke(e);
        }
    }
}
