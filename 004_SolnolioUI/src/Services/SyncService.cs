namespace Solnolio.UI.Services;

/// <summary>Where this device is, in words that say what you can do about it.</summary>
public sealed record SyncStatus(
	SyncState State,
	DateTimeOffset? LastSynced = null,
	string? Problem = null,
	SyncPause Pause = SyncPause.None,
	bool CanPush = true,
	int Conflicts = 0,
	string? Notice = null)
{
	/// <summary>
	/// One shared instance, so comparing against Off needs no allocation; defaults mean no last
	/// sync, problem, pause or conflicts.
	/// </summary>
	public static SyncStatus Off { get; } = new(SyncState.Off);
}

public sealed record SyncDeviceInfo(Guid Id, string Name, bool CanPush, DateTimeOffset LastSeen, bool IsThisDevice);
public sealed record JoinedTree(string Name, bool WasHere);
/// <summary>
/// Link is optional and set apart from the constructor, so a code can exist without one.
/// </summary>
public sealed record PairingCode(string Code, DateTimeOffset ExpiresAt) { public string? Link { get; init; } }
