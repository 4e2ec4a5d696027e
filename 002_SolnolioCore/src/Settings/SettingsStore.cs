using System.Text.Json;

namespace Solnolio.Core.Settings;

/// <summary>Reads and writes cross-database app settings as human-editable JSON.</summary>
public static class SettingsStore
{
    /// <summary>A settings file that cannot be read must never stop the app: it falls
    /// back to defaults, and the bad copy is set aside rather than destroyed.</summary>
    public static AppSettings Load(string path)
    {
        // A missing file is the normal first run, not damage, so nothing is set aside.
        if (!File.Exists(path)) return new AppSettings();
        try
        {
            using var stream = File.OpenRead(path);
            // A file holding the JSON literal null deserializes to null and is treated like an
            // empty file.
            return JsonSerializer.Deserialize<AppSettings>(stream, SettingsJsonContext.Default.AppSettings) ?? new AppSettings();
        }
        catch (JsonException)
        {
            // Overwrites any earlier bad copy, so only the most recent damaged file is kept; I/O
            // errors other than JSON ones still propagate.
            File.Copy(path, path + ".bad", overwrite: true);
            return new AppSettings();
        }
    }

    /// <summary>Writes via a temporary file and an atomic rename, so an interrupted
    /// save cannot leave a half-written settings file behind.</summary>
    public static void Save(string path, AppSettings settings)
    {
        // A bare file name has an empty directory part, so CreateDirectory is guarded against it.
        if (Path.GetDirectoryName(path) is { Length: > 0 } directory) Directory.CreateDirectory(directory);
        var temporary = path + ".tmp";
        using (var stream = File.Create(temporary))
            JsonSerializer.Serialize(stream, settings, SettingsJsonContext.Default.AppSettings);
        // The stream is closed by the using block before the move; renaming an open file can fail.
        File.Move(temporary, path, overwrite: true);
    }
}
