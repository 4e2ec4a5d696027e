/*
 * Shows open, save and folder pickers through Avalonia's storage provider and hands files and
 * folders to the system launcher, turning each result into a local path, a yes or no, or a list of
 * paths. Every call asks the stored function for the top-level again, then checks that its
 * provider can do the action before showing anything. With no top-level or no such ability, the
 * answer is null, false or an empty list, not an exception. Each public pick or save method pairs
 * a localized title with a filter that is built fresh by one of the small factory methods.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace Solnolio.UI.Services;

/// <summary>
/// The native-file-dialog service, over Avalonia's Storage API, which is the only file
/// dialog that works the same on the desktop and on the phone (see IFileDialogs).
/// </summary>
public sealed class StorageFileDialogs : IFileDialogs
{
    /// <summary>
    /// Called on every request, not once when built, so a top-level that appears later is still
    /// found.
    /// </summary>
    private readonly Func<TopLevel?> _topLevel;

    /// <summary>topLevel is a function, not a value: a phone creates its top-level
    /// lazily, so it may not exist yet when we are wired up.</summary>
    public StorageFileDialogs(Func<TopLevel?> topLevel) => _topLevel = topLevel;

    /// <summary>
    /// Each factory returns a new file type on every call; its patterns decide which files the
    /// picker lists under that label.
    /// </summary>
    private static FilePickerFileType DatabaseFiles() =>
        new(Solnolio.Core.Localization.Texts.App.DatabaseOrPackageFiles)
        {
            Patterns = ["*.solnolio", "*.aettirz"],
        };
    private static FilePickerFileType TreePackageFile() =>
        new(Solnolio.Core.Localization.Texts.App.TreePackageFile) { Patterns = ["*.aettirz"] };

    private static FilePickerFileType GedcomFiles() =>
        new(Solnolio.Core.Localization.Texts.App.GedcomFiles)
            { Patterns = ["*.ged", "*.gedcom", "*.gdz"] };

    private static FilePickerFileType GedcomFile() =>
        new(Solnolio.Core.Localization.Texts.App.GedcomFile) { Patterns = ["*.ged"] };
    private static FilePickerFileType GedcomArchive() =>
        new(Solnolio.Core.Localization.Texts.App.GedcomArchive) { Patterns = ["*.gdz"] };
    private static FilePickerFileType SourceFiles() =>
        new(Solnolio.Core.Localization.Texts.App.SourceFiles)
            { Patterns = ["*.json"], MimeTypes = ["application/json"] };
    private static FilePickerFileType ImageFiles() =>
        new(Solnolio.Core.Localization.Texts.App.ImageFiles)
        {
            Patterns = ["*.jpg", "*.jpeg", "*.png", "*.gif", "*.bmp", "*.webp", "*.tif", "*.tiff", "*.heic"],
        };
    private static FilePickerFileType DocumentFiles() =>
        new(Solnolio.Core.Localization.Texts.App.DocumentFiles)
        {
            Patterns = ["*.pdf", "*.txt", "*.rtf", "*.doc", "*.docx", "*.odt"],
        };

    public Task<string?> PickDatabaseAsync() => PickFileAsync(
        Solnolio.Core.Localization.Texts.App.OpenDatabaseTitle, DatabaseFiles());

    public Task<string?> PickTreePackageAsync() => PickFileAsync(
        Solnolio.Core.Localization.Texts.App.OpenTreePackageTitle, TreePackageFile());

    public Task<string?> PickGedcomAsync() => PickFileAsync(
        Solnolio.Core.Localization.Texts.App.ImportGedcomTitle, GedcomFiles());

    public Task<string?> PickSourcesFileAsync() => PickFileAsync(
        Solnolio.Core.Localization.Texts.App.ImportSourcesTitle, SourceFiles());

    /// <summary>
    /// The extension is given without a dot and becomes the picker's default extension, so a name
    /// typed without one still ends in ".json".
    /// </summary>
    public Task<string?> SaveSourcesFileAsync(string suggestedName) => SaveFileAsync(
        Solnolio.Core.Localization.Texts.App.ExportSourcesTitle, suggestedName, "json", SourceFiles());

    public Task<string?> PickTranslationAsync() => PickFileAsync(
        Solnolio.Core.Localization.Texts.Language.OpenTitle, TranslationFiles());

    public Task<string?> SaveTranslationAsync(string suggestedName) => SaveFileAsync(
        Solnolio.Core.Localization.Texts.Language.SaveTitle, suggestedName, "po", TranslationFiles());

    private static FilePickerFileType TranslationFiles() =>
        new(Solnolio.Core.Localization.Texts.Language.FileType) { Patterns = ["*.po"] };

    /// <summary>
    /// With archive true the name gets "gdz" and only the archive filter is offered; with false,
    /// "ged" and only the plain GEDCOM filter.
    /// </summary>
    public Task<string?> SaveGedcomAsync(string suggestedName, bool archive) => SaveFileAsync(
        Solnolio.Core.Localization.Texts.App.ExportGedcomTitle, suggestedName,
        archive ? "gdz" : "ged",
        archive ? GedcomArchive() : GedcomFile());

    public Task<string?> SaveTreePackageAsync(string suggestedName) => SaveFileAsync(
        Solnolio.Core.Localization.Texts.App.ExportTreePackageTitle, suggestedName,
        "aettirz", TreePackageFile());

    private async Task<string?> SaveFileAsync(
        string title, string suggestedName, string extension, FilePickerFileType type)
    {
        var provider = _topLevel()?.StorageProvider;
        // No provider, or one that cannot save, returns null, the same as a cancelled picker, so a
        // caller cannot tell the two apart.
        if (provider is null || !provider.CanSave)
        {
            return null;
        }
        // The overwrite prompt makes the user confirm before an existing file is chosen; the
        // picker gives null when cancelled, which the null check below passes on.
        var file = await provider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = title,
            SuggestedFileName = suggestedName,
            DefaultExtension = extension,
            FileTypeChoices = [type],
            ShowOverwritePrompt = true,
        });
        // A chosen item counts only if it has a path on the local disk; an item without one gives
        // null.
        return file?.TryGetLocalPath();
    }

    public async Task<bool> OpenFileAsync(string path)
    {
        var launcher = _topLevel()?.Launcher;
        if (launcher is null)
        {
            return false;
        }
        // Only the three listed exception types become false; any other exception reaches the
        // caller.
        try
        {
            // The answer is the launcher's own, whether it managed to open the file.
            return await launcher.LaunchFileInfoAsync(new FileInfo(path));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    public async Task<bool> OpenFolderAsync(string path)
    {
        var launcher = _topLevel()?.Launcher;
        if (launcher is null)
        {
            return false;
        }
        try
        {
            // Same handling as OpenFileAsync, for a folder.
            return await launcher.LaunchDirectoryInfoAsync(new DirectoryInfo(path));
        }
        catch (Exception e) when (e is InvalidOperationException or IOException or UnauthorizedAccessException)
        {
            return false;
        }
    }

    public async Task<string?> PickFolderAsync(string? startFolder)
    {
        var storage = _topLevel()?.StorageProvider;
        if (storage is null || !storage.CanPickFolder)
        {
            return null;
        }
        // A missing start folder is plain (the picker falls back to the usual place).
        IStorageFolder? start = startFolder is null
            ? null
            : await storage.TryGetFolderFromPathAsync(startFolder);
        // start stays null when no start folder was given or none could be found at that path.
        var picked = await storage.OpenFolderPickerAsync(new FolderPickerOpenOptions
        {
            Title = Solnolio.Core.Localization.Texts.App.ChooseFolderTitle,
            SuggestedStartLocation = start,
        });
        // Only the first picked folder is used; an empty list means the user cancelled and gives
        // null.
        return picked.Count > 0 ? picked[0].TryGetLocalPath() : null;
    }

    public async Task<IReadOnlyList<string>> PickMediaAsync()
    {
        var provider = _topLevel()?.StorageProvider;
        if (provider is null || !provider.CanOpen)
        {
            return [];
        }
        // Any file, since a document is a source too; everything-at-once is the first
        // option, with the images and the documents offered after it.
        var picked = await provider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = Solnolio.Core.Localization.Texts.App.ImportMediaTitle,
            AllowMultiple = true,
            FileTypeFilter = [FilePickerFileTypes.All, ImageFiles(), DocumentFiles()],
        });
        // Items without a local path are dropped by OfType<string>, so the list can be shorter
        // than what was picked, and is empty on cancel.
        var paths = new List<string>();
        paths.AddRange(picked.Select(f => f.TryGetLocalPath()).OfType<string>());
        return paths;
    }

    private async Task<string?> PickFileAsync(string title, FilePickerFileType type)
    {
        // Null when there is no top-level yet, for example before the window is shown.
        var provider = _topLevel()?.StorageProvider;
        if (provider is null || !provider.CanOpen)
        {
            return null;
        }
        // Here the specific type is listed before All, the reverse of PickMediaAsync, and only one
        // file can be chosen.
        var picked = await provider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = title,
            AllowMultiple = false,
            FileTypeFilter = [type, FilePickerFileTypes.All],
        });
        // As in PickFolderAsync, an empty result or a file without a local path gives null.
        return picked.Count > 0 ? picked[0].TryGetLocalPath() : null;
    }
}
