/*
 * CheckAsync yields a nullable AppUpdate; a non-null result is what InstallAsync takes, with
 * progress reported as doubles.
 */
using Solnolio.Core.Updates;

namespace Solnolio.UI.Services;

public interface IAppUpdater
{
    string CurrentVersion { get; }

    string DownloadPage { get; }

    string? CannotInstallReason { get; }

    Task<AppUpdate?> CheckAsync(CancellationToken cancellationToken);

    Task InstallAsync(AppUpdate update, IProgress<double> progress, CancellationToken cancellationToken);
}
