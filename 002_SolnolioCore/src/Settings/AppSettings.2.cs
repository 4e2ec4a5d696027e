namespace Solnolio.Core.Settings;

/// <summary>
/// Persisted setup/settings state for rebuilding an Solnolio deployment on any supported OS/container runtime.
/// The removable drive is the portable install root; Packages/, Data/, Blobs/, Cache/, and Logs/ are meant to
/// travel with it. Runtime paths may be absolute for first-run/admin override, but relative paths are preferred.
/// </summary>
public class AppSettings
{
    /// <summary>
    /// Version starts at 2 for new settings; deserialized files keep whatever value they were
    /// written with.
    /// </summary>
    public int Version { get; set; } = 2;
    /// <summary>
    /// DriveRoot starts from the default root normalized against itself, so a fresh settings object
    /// already holds a usable portable install root before any wizard or move request runs.
    /// </summary>
    public string DriveRoot { get; set; } = DrivePaths.NormalizePath(DrivePaths.DefaultDriveRoot, DrivePaths.DefaultDriveRoot);
    public RuntimePaths Paths { get; set; } = new();
    public ServiceSettings Services { get; set; } = new();
    public RuntimeEnvironmentSettings Environment { get; set; } = new();
    public AuthSettings Auth { get; set; } = new();
    
    public SetupSettings Setup { get; set; } = new();
    /// <summary>
    /// A new instance always carries the current schema block, so only files read back from disk
    /// can hold an older schema for the migrator to handle.
    /// </summary>
    public SettingsSchemaBlock Schema { get; set; } = AppSettingsMigrator.CurrentSchema();
    public string? Audio { get; set; }
}

/// <summary>
/// Runtime locations stored in the drive's settings file. These are safe to keep relative to the drive so the
/// app can be picked up and restarted without depending on Windows/macOS/Linux-specific absolute paths.
/// </summary>
public class RuntimePaths
{
    /// <summary>
    /// Null leaves the location unset rather than pointing at an empty path.
    /// </summary>
    public string? DataDir { get; set; }
    public string? BlobsDir { get; set; }
    public string? CacheDir { get; set; }
    public string? PackagesDir { get; set; }
    public string? LogsDir { get; set; }
}

public class ServiceSettings
{
    public string Runtime { get; set; } = "docker";
    public string ServiceName { get; set; } = "solnolio-backend";
    /// <summary>
    /// Ports are kept as strings, so nothing here checks they are numeric or in range.
    /// </summary>
    public string InternalPort { get; set; } = "8080";
    public string ExternalPort { get; set; } = "5000";
    /// <summary>
    /// Null means no host was chosen; the other service values fall back to the defaults above.
    /// </summary>
    public string? Host { get; set; }
    public string? ImageTag { get; set; }
}

public class RuntimeEnvironmentSettings
{
    /// <summary>
    /// Keys match case-insensitively, so "PATH" and "Path" name the same variable; the comparer is
    /// set only by this initializer, so the serializer's own dictionary handling decides whether it
    /// survives a load.
    /// </summary>
    public Dictionary<string, string?> Variables { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}

public class AuthSettings
{
    public string? AdminUserName { get; set; }
    /// <summary>
    /// Only a hash is stored here; the plain admin password arrives in the save request.
    /// </summary>
    public string? AdminPasswordHash { get; set; }
    public DateTimeOffset? CreatedAtUtc { get; set; }
    public DateTimeOffset? UpdatedAtUtc { get; set; }
}

// ── SetupSettings ───────────────────────────────────────────────────────────
//
// `Setup` is the wizard's big JSON blob — config-keyed by the browser setup wizard
// and the native desktop wizard.
// Stored as `JsonElement` rather than a strongly-typed object so the schema can evolve
// without forcing a server-side code change.

/// <summary>
/// Setup-wizard configuration. Just the thin carrier — the contents come and go without
/// server-side schema updates. <see cref="Extensions"/> is App-level persistence that
/// isn't modelled as a typed property yet.
/// </summary>
public class SetupSettings
{
    /// <summary>
    /// Native-wizard-owned state. Round-trips untouched via
    /// <see cref="System.Text.Json.JsonElement"/> so a future schema tweak doesn't require a server change.
    /// </summary>
    public System.Text.Json.JsonElement Wizard { get; set; }

    /// <summary>
    /// Browser-setup-client-owned state.
    /// Kept separate so the native/browser legs don't clobber each other when both touch setup.
    /// </summary>
    public System.Text.Json.JsonElement Client { get; set; }

    /// <summary>
    /// One-off App-level extensions.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, System.Text.Json.JsonElement>? Extensions { get; set; }
}

// ── Typed request DTOs ──────────────────────────────────────────────────────

/// <summary>
/// Body of <c>POST /settings</c> — the wizard's <c>save_settings</c> payload.
/// </summary>
public class SaveSettingsRequest
{
    public string? DataDir { get; set; }
    public string? BlobsDir { get; set; }
    public string? CacheDir { get; set; }
    public string? PackagesDir { get; set; }
    public string? LogsDir { get; set; }

    public string? Runtime { get; set; }
    public string? ServiceName { get; set; }
    public string? InternalPort { get; set; }
    public string? ExternalPort { get; set; }

    public string? DbProvider { get; set; }
    public string? DbHost { get; set; }
    public string? DbPort { get; set; }
    public string? DbName { get; set; }
    public string? DbUser { get; set; }
    /// <summary>
    /// Database credentials live only on the request body and have no matching property in the
    /// persisted settings.
    /// </summary>
    public string? DbPassword { get; set; }
    public string? DbSsl { get; set; }

    public string? BootstrapToken { get; set; }
    public string? AdminUser { get; set; }
    public string? AdminPassword { get; set; }
}

/// <summary>
/// Body of <c>PUT /api/settings/destination</c> — the desktop shell's "Move Solnolio…" flow.
/// </summary>
public class DestinationSettingsRequest
{
    public string? DriveRoot { get; set; }
}
