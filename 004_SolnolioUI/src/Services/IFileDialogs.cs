/*
 * Dialog contract: each Pick and Save method returns a nullable string that callers must check,
 * except PickMediaAsync, which returns a read-only list of strings; the two Open methods report
 * their outcome as a bool.
 */
namespace Solnolio.UI.Services;

public interface IFileDialogs
{
    Task<string?> PickDatabaseAsync();

    Task<string?> PickTreePackageAsync();

    Task<string?> PickGedcomAsync();

    Task<string?> SaveGedcomAsync(string suggestedName, bool archive);

    Task<string?> SaveTreePackageAsync(string suggestedName);

    Task<string?> PickFolderAsync(string? startFolder);

    Task<IReadOnlyList<string>> PickMediaAsync();

    Task<string?> PickSourcesFileAsync();

    Task<string?> SaveSourcesFileAsync(string suggestedName);

    Task<string?> PickTranslationAsync();

    Task<string?> SaveTranslationAsync(string suggestedName);

    Task<bool> OpenFileAsync(string path);

    Task<bool> OpenFolderAsync(string path);
}
