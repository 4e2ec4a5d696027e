/*
 * Answers every sync request without doing any syncing. Status is fixed at Off and never changes.
 * Reads return empty lists or false. Calls that would set up, join, pair, revoke, replace or
 * remove fail with the same localized message. SyncNowAsync, ResumeAsync and TurnOffAsync complete
 * at once. No state is kept.
 */
using Solnolio.Core.Changes;

namespace Solnolio.UI.Services;

/// <summary>
/// What the app does when this feature isn't there (LITE): it still opens,
/// the rest still works, and this just says so when asked. It has to
/// promise nothing and want nothing — heavier device code has no place
/// running here.
/// </summary>
public sealed class UnavailableSyncService : ISyncService
{
    public bool IsAvailable => false;
    public SyncStatus Status => SyncStatus.Off;
    /// <summary>
    /// The accessors are empty, so subscribing stores nothing: handlers are never held or raised,
    /// and no reference to the subscriber is kept.
    /// </summary>
    public event EventHandler? StatusChanged { add { } remove { } }
    public string DefaultServer => "";

    public Task TurnOnAsync(string server, string setupPassword, CancellationToken cancellationToken = default)
        => Unavailable();

    /// <summary>
    /// Completes with nothing done, so routine sync triggers see success rather than an error.
    /// </summary>
    public Task SyncNowAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task<JoinedTree> JoinAsync(string server, string code, CancellationToken cancellationToken = default)
        => Unavailable<JoinedTree>();

    public Task<IReadOnlyList<SyncConflict>> ReadConflictsAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<SyncConflict>>(Array.Empty<SyncConflict>());

    public Task ResolveConflictAsync(SyncConflict conflict, bool useOther) => Unavailable();

    public Task<PairingCode> CreatePairingCodeAsync(bool canPush, CancellationToken cancellationToken = default)
        => Unavailable<PairingCode>();

    public Task<IReadOnlyList<SyncDeviceInfo>> ReadDevicesAsync(CancellationToken cancellationToken = default)
        => Task.FromResult<IReadOnlyList<SyncDeviceInfo>>(Array.Empty<SyncDeviceInfo>());

    public Task RevokeAsync(Guid deviceId, CancellationToken cancellationToken = default) => Unavailable();

    public Task ResumeAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task ReplaceAsync(CancellationToken cancellationToken = default) => Unavailable();

    public Task TurnOffAsync() => Task.CompletedTask;

    public Task RemoveFromServerAsync(CancellationToken cancellationToken = default) => Unavailable();

    public Task<bool> IsSyncedOnlyFromHereAsync(string databasePath, CancellationToken cancellationToken = default)
        => Task.FromResult(false);

    public Task RemoveFromServerAsync(string databasePath, CancellationToken cancellationToken = default)
        => Unavailable();

    /// <summary>
    /// Builds a faulted task instead of throwing. The exception therefore surfaces when the caller
    /// awaits, not at the call itself, and a try around the await catches it.
    /// </summary>
    private static Task Unavailable()
        => Task.FromException(new InvalidOperationException(Core.Localization.Texts.SettingsSync.Unavailable));

    private static Task<T> Unavailable<T>()
        => Task.FromException<T>(new InvalidOperationException(Core.Localization.Texts.SettingsSync.Unavailable));
}
