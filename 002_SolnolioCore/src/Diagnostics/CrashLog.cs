using System.Globalization;
using System.Runtime.InteropServices;

namespace Solnolio.Core.Diagnostics;

/// <summary>
/// Writes down what went wrong, under <see cref="AppPaths.LogsFolder"/>: errors the app lived
/// through go to one running log, and a crash gets a report file of its own that the person
/// can send. Writing never throws; a log that cannot be written is given up on.
/// </summary>
public sealed class CrashLog(AppPaths paths)
{
    private readonly object _lock = new();

    /// <summary>The running log of errors the app kept going after.</summary>
    public string LogFile => Path.Combine(paths.LogsFolder, "errors.log");

    /// <summary>Adds an error, with what was being done when it happened, to the running log.</summary>
    public void Append(Exception exception, string context)
    {
        lock (_lock)
        {
            try
            {
                Directory.CreateDirectory(paths.LogsFolder);
                File.AppendAllText(LogFile, Entry(exception, context));
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
            }
        }
    }

    /// <summary>
    /// Writes a report of a crash to a file of its own, named for the moment, and notes it in the
    /// running log. Returns the report's path, or null when it could not be written.
    /// </summary>
    public string? WriteCrash(Exception exception, string where)
    {
        var now = DateTimeOffset.Now;
        var path = Path.Combine(paths.LogsFolder, "crash-" + now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".txt");
        try
        {
            Directory.CreateDirectory(paths.LogsFolder);
            File.WriteAllText(path,
                $"Crash on the {where}{Environment.NewLine}" +
                $"Version: {typeof(CrashLog).Assembly.GetName().Version}{Environment.NewLine}" +
                $"System: {RuntimeInformation.OSDescription} {RuntimeInformation.OSArchitecture}, {RuntimeInformation.FrameworkDescription}{Environment.NewLine}" +
                Entry(exception, where, now));
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            return null;
        }
        Append(exception, "Crash on the " + where + ", reported in " + path);
        return path;
    }

    private static string Entry(Exception exception, string context, DateTimeOffset? at = null) =>
        $"{(at ?? DateTimeOffset.Now).ToString("O", CultureInfo.InvariantCulture)} {context}{Environment.NewLine}{exception}{Environment.NewLine}{Environment.NewLine}";
}
