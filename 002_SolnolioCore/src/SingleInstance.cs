using System.IO.Pipes;
using System.Security.Cryptography;
using System.Text;

namespace Solnolio.Core;

/// <summary>
/// The claim on a data folder: an exclusive lock on solnolio.lock, and a named pipe the
/// owner listens on, so a second launch can ask it to come forward before it gives up
/// instead of opening a second window.
///
/// The pipe is per claim, derived from the folder: two data folders may legitimately run
/// from one installation, and waking one must never wake the other.
/// </summary>
public sealed class SingleInstance : IDisposable
{
    private readonly FileStream? _lock;
    private readonly string _pipeName;
    private Task? _listening;
    private readonly CancellationTokenSource _stop = new();

    private SingleInstance(FileStream? lockFile, string pipeName)
    {
        _lock = lockFile;
        _pipeName = pipeName;
    }

    /// <summary>
    /// A share-nothing lock: exactly one process can hold it, and the OS releases it when
    /// that process dies, however it dies — so there is no stale claim to clean up.
    /// Null means another instance holds it.
    /// </summary>
    public static SingleInstance? TryClaim(string folder)
    {
        var pipe = PipeName(folder);
        try
        {
            Directory.CreateDirectory(folder);
            var file = new FileStream(Path.Combine(folder, "solnolio.lock"),
                FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            return new SingleInstance(file, pipe);
        }
        catch (UnauthorizedAccessException)
        {
            // Read-only media is the portable case the pipe exists for: there is no lock
            // to take, so ownership is simply whoever answers the pipe first. Two such
            // launches on one stick can both give up — an accepted price, not a correctness
            // problem, because nothing was written to be corrupted.
            return new SingleInstance(null, pipe);
        }
        catch (IOException)
        {
            return null;
        }
    }

    /// <summary>For a relaunch: the previous instance lets go a moment after it has woken us.</summary>
    public static SingleInstance? WaitToClaim(string folder, TimeSpan timeout)
    {
        var deadline = DateTime.UtcNow + timeout;
        while (true)
        {
            var claim = TryClaim(folder);
            if (claim != null) return claim;
            if (DateTime.UtcNow >= deadline) return null;
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Ask the owner of the folder to come forward.
    /// False when nobody is listening — the previous one is still on its way out, or this
    /// claim was taken without one (see the read-only path in <see cref="TryClaim"/>) — or
    /// when the owner could not show its window.
    /// </summary>
    public static bool Wake(string folder, TimeSpan timeout)
    {
        try
        {
            using var cancel = new CancellationTokenSource(timeout);
            using var pipe = new NamedPipeClientStream(".", PipeName(folder),
                PipeDirection.InOut, PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
            pipe.ConnectAsync(cancel.Token).GetAwaiter().GetResult();
            var reply = new byte[1];
            return pipe.ReadAsync(reply, cancel.Token).AsTask().GetAwaiter().GetResult() == 1 && reply[0] == 1;
        }
        catch (Exception e) when (e is IOException or OperationCanceledException or TimeoutException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    /// <summary>
    /// Start answering. <paramref name="show"/> is asked to bring the window forward and says
    /// whether it could; the answer is sent back as 1 or 0, so a launch whose wake was not
    /// honoured knows to start up in its own place.
    /// </summary>
    public void Listen(Func<bool> show)
    {
        if (_listening != null) throw new InvalidOperationException("Already listening.");
        _listening = Task.Run(() => ListenAsync(show, _stop.Token));
    }

    private async Task ListenAsync(Func<bool> show, CancellationToken stop)
    {
        while (!stop.IsCancellationRequested)
        {
            try
            {
                await using var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1,
                    PipeTransmissionMode.Byte, PipeOptions.Asynchronous | PipeOptions.CurrentUserOnly);
                await server.WaitForConnectionAsync(stop);
                await server.WriteAsync(new[] { (byte)(show() ? 1 : 0) }, stop);
                await server.FlushAsync(stop);
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // A client that vanished between connecting and being heard is its own
                // problem; going back to listening is what matters.
                await Task.Delay(100);
            }
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        try { _listening?.Wait(TimeSpan.FromSeconds(1)); }
        catch (AggregateException) { }

        _lock?.Dispose();
        _stop.Dispose();
    }

    /// <summary>
    /// From the canonical, upper-cased path, so that a differently-cased spelling of the
    /// same folder reaches the same pipe — a wake that misses would start a second
    /// instance on the very database this pipe is meant to keep to one.
    /// </summary>
    internal static string PipeName(string folder)
    {
        var canonical = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        canonical = canonical.ToUpperInvariant();

        var digest = SHA256.HashData(Encoding.UTF8.GetBytes(canonical));
        return "solnolio-" + Convert.ToHexStringLower(digest, 0, 8);
    }
}
