/*
 * Sync contract whose Status is paired with a StatusChanged event. Turning sync on takes a server
 * and setup password, joining takes a server and code, and CreatePairingCodeAsync issues codes
 * with a flag for push rights. Conflicts are read as a list and resolved one at a time by choosing
 * whether to use the other side.
 */
using Solnolio.Core.Changes;

namespace Solnolio.UI.Services;

public interface ISyncService
{
    bool IsAvailable { get; }

    SyncStatus Status { get; }

    event EventHandler? StatusChanged;

    string DefaultServer { get; }

    Task TurnOnAsync(string server, string setupPassword, CancellationToken cancellationToken = default);

    Task SyncNowAsync(CancellationToken cancellationToken = default);

    Task<JoinedTree> JoinAsync(string server, string code, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<SyncConflict>> ReadConflictsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the rest, ResolveConflictAsync and TurnOffAsync take no cancellation token.
    /// </summary>
    Task ResolveConflictAsync(SyncConflict conflict, bool useOther);

    Task<PairingCode> CreatePairingCodeAsync(bool canPush, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<SyncDeviceInfo>> ReadDevicesAsync(CancellationToken cancellationToken = default);

    Task RevokeAsync(Guid deviceId, CancellationToken cancellationToken = default);

    Task ResumeAsync(CancellationToken cancellationToken = default);

    Task ReplaceAsync(CancellationToken cancellationToken = default);

    Task TurnOffAsync();

    Task RemoveFromServerAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// These two take a database path, unlike the parameterless RemoveFromServerAsync above.
    /// </summary>
    Task<bool> IsSyncedOnlyFromHereAsync(string databasePath, CancellationToken cancellationToken = default);

    Task RemoveFromServerAsync(string databasePath, CancellationToken cancellationToken = default);
}
