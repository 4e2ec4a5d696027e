/*
 * Packs a tree, its manifest and its image files into a zip archive, and unpacks such archives
 * again. From builds a package object with a fresh manifest and a unique temp folder path. Before
 * recording that path, it deletes the temp folders recorded earlier for the same package path in
 * the TreePackagesTempFolders map. TreePackageToFile writes package.json, the baked tree under
 * tree/, and existing images under images/. PackageFromFile goes the other way: it finds a tree
 * entry, extracts it, loads a TreePack from it, then extracts the images that pack lists.
 */
using System.IO.Compression;
using System.Text.Json;
using Solnolio.Graph.Serialization;

namespace Solnolio.Data.Library;


/// <summary>
/// Serialized as package.json; MadeAt holds Unix seconds and MediaFiles the number of image paths
/// in the pack.
/// </summary>
public record TreePackageManifest(
    string Format,
    int Version,
    string TreeId,
    string Name,
    long MadeAt,
    string Program,
    int Schema,
    int MediaFiles);

/// <summary>
/// Class for managing .trpkg packages (same concept as .msglib but for Aet trees).
/// </summary>
public partial class TreePackage
{
    public string Path { get; }
    public TreePack? Pack { get; }
    public TreePackageManifest? Manifest { get; }
    public string TempRoot { get; }

    /// <summary>
    /// Stored as Schema in every manifest built by From.
    /// </summary>
    private const int PackageSchema = 1;
    private const string ManifestEntryName = "package.json";

    /// <summary>
    /// Private, so packages are made only through From inside this class.
    /// </summary>
    private TreePackage(string path, TreePack? pack, TreePackageManifest? manifest, string tempRoot)
    {
        Path = path;
        Pack = pack;
        Manifest = manifest;
        TempRoot = tempRoot;
    }

    /// <summary>
    /// The temp path is only built and recorded here, never created; for a path ending in
    /// "oak.trpkg" the folder name is "tmp_tree_oak_" followed by 32 hex digits.
    /// </summary>
    public static TreePackage From(TreePack pack, string path, string tempBasePath)
    {
        // Build a unique temp folder path for this package
        var tempRootBase = System.IO.Path.Combine(
            tempBasePath,
            string.Format("tmp_tree_{0}_{1}", System.IO.Path.GetFileNameWithoutExtension(path), Guid.NewGuid().ToString("N")));

        // Clear previous temp folders for this path
        TreePackagesTempFolders.TryAdd(path, new List<string>());
        var tempFolders = TreePackagesTempFolders[path];
        // Walks backwards so RemoveAt does not shift entries not yet visited; a folder whose
        // deletion throws stays in the list and is tried again on the next call.
        for (int i = tempFolders.Count - 1; i >= 0; --i)
        {
            try
            {
                if (Directory.Exists(tempFolders[i]))
                    Directory.Delete(tempFolders[i], true);
                tempFolders.RemoveAt(i);
            }
            catch { }
        }

        // Record the new temp folder
        TreePackagesTempFolders[path].Add(tempRootBase);

        // TreeId falls back to FitMap, then to an empty string, when the pack manifest lacks it.
        var manifest = new TreePackageManifest(
            Format: "solnolio-trpkg",
            Version: 1,
            TreeId: pack.Manifest.TreeId ?? pack.Manifest.FitMap ?? string.Empty,
            Name: pack.Manifest.Name ?? string.Empty,
            MadeAt: DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            Program: "Solnolio",
            Schema: PackageSchema,
            MediaFiles: pack.ImagePaths.Count);
            
        return new TreePackage(path, pack, manifest, tempRootBase);
    }

    private static readonly System.Text.Json.JsonSerializerOptions packageJsonOptions = new System.Text.Json.JsonSerializerOptions(TreePackageJsonContext.Default.Options); // preserve context

    /// <summary>
    /// Throws before touching the disk if the manifest or the pack is missing; FileMode.Create
    /// overwrites any existing target.
    /// </summary>
    public static void TreePackageToFile(TreePackage pkg, string targetFile)
    {
        if (pkg.Manifest is null || pkg.Pack is null)
            throw new Exception("Cannot write package without manifest and archive");

        // create target directory if needed
        var dir = System.IO.Path.GetDirectoryName(targetFile);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);

        // open archive file for create/overwrite
        using var fs = new FileStream(targetFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        using var archive = new ZipArchive(fs, ZipArchiveMode.Create, leaveOpen: false);

        // write manifest
        var manifestEntry = archive.CreateEntry(ManifestEntryName, CompressionLevel.Optimal);
        using (var outStream = manifestEntry.Open())
        {
            // Uses options copied from the source-generated TreePackageJsonContext.
            System.Text.Json.JsonSerializer.Serialize(outStream, pkg.Manifest, packageJsonOptions);
        }

        // write baked .aet tree folder
        var treeEntryPath = $"tree/{System.IO.Path.GetFileName(pkg.Pack.Path) ?? "default"}.aet";

        // BakeTree returns a file path whose bytes are read into memory, after which the file is
        // deleted; a pack path ending in "oak" gives the entry "tree/oak.aet".
        var bakedTreeFile = Tree.BakeTree(pkg.Pack.Tree, true);
        var mainTreeBytes = System.IO.File.ReadAllBytes(bakedTreeFile);
        System.IO.File.Delete(bakedTreeFile);
        var jsonEntry = archive.CreateEntry(treeEntryPath, CompressionLevel.Optimal);
        using (var outStream = jsonEntry.Open())
        {
            outStream.Write(mainTreeBytes, 0, mainTreeBytes.Length);
        }

        // write images folder if any
        if (pkg.Pack.ImagePaths is not null && pkg.Pack.ImagePaths.Count > 0)
        {
            // Each image is stored under images/ with only its file name, so the source folders
            // are not kept.
            foreach (var kv in pkg.Pack.ImagePaths)
            {
                try
                {
                    var srcPath = kv.Value;
                    var name = System.IO.Path.GetFileName(srcPath);
                    if (string.IsNullOrEmpty(name))
                        throw new Exception($"Cannot decode image name from: {srcPath}. Images MUST have a name.");
                    var dest = $"images/{name}";
                    // A listed image that no longer exists on disk is left out without error; any
                    // other failure is wrapped as "Failed to save image".
                    if (!System.IO.File.Exists(srcPath))
                    {
                        continue; // skip missing files
                    }
                    else
                    {
                        archive.CreateEntryFromFile(srcPath, dest, CompressionLevel.Optimal);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Failed to save image", ex);
                }
            }
        }
    }

    /// <summary>
    /// Returns a TreePack loaded from files extracted into tempTargetFolder; throws
    /// ArgumentException if the source is blank or does not exist.
    /// </summary>
    public static TreePack PackageFromFile(string tempTargetFolder, string sourceFile)
    {
        if (string.IsNullOrWhiteSpace(sourceFile) || !File.Exists(sourceFile))
        {
            throw new ArgumentException("Source file not found", nameof(sourceFile));
        }

        // Combine with one argument returns that folder unchanged.
        var extractDir = System.IO.Path.Combine(tempTargetFolder);
        Directory.CreateDirectory(extractDir);

        using var fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read);
        using var archive = new ZipArchive(fs, ZipArchiveMode.Read);

        // find tree manifest (be tolerant to fit-map.json for older packages)
        var manifestEntry = archive.Entries.FirstOrDefault(e =>
            (e.FullName.StartsWith("tree/", StringComparison.OrdinalIgnoreCase) && e.Name.EndsWith(".aet", StringComparison.OrdinalIgnoreCase)) ||
            e.Name.EndsWith("tree.json", StringComparison.OrdinalIgnoreCase) ||
            e.Name.EndsWith("fit-map.json", StringComparison.OrdinalIgnoreCase));
        if (manifestEntry == null)
        {
            // Backward-compat heuristics: legacy/mis-tagged packages may contain root JSON map files.

            // Prefer a root-level JSON file that looks like a tree graph.
            var rootJsonGraphEntry = archive.Entries.FirstOrDefault(e =>
                !string.IsNullOrEmpty(e.Name) &&
                !e.FullName.Contains('/') && !e.FullName.Contains('\\') &&
                e.Name.EndsWith(".json", StringComparison.OrdinalIgnoreCase));

            if (rootJsonGraphEntry != null)
                manifestEntry = rootJsonGraphEntry;
        }

        if (manifestEntry is null)
            throw new Exception("No manifest found in package");

        // build synthesized manifest
        manifestEntry.ExtractToFile(System.IO.Path.Combine(extractDir, manifestEntry.Name), true);
        // The pack is loaded from the extracted entry, and its ImagePaths decide which images are
        // pulled from the archive next.
        var treePack = new TreePack(System.IO.Path.Combine(tempTargetFolder, manifestEntry.Name));

        // extract images if any
        if (treePack.ImagePaths is not null && treePack.ImagePaths.Count > 0)
        {
            foreach (var kv in treePack.ImagePaths)
            {
                try
                {
                    var srcPath = kv.Value;
                    var name = System.IO.Path.GetFileName(srcPath);
                    if (string.IsNullOrEmpty(name))
                        throw new Exception($"Cannot decode image name from: {srcPath}. Images MUST have a name.");
                    var dest = $"images/{name}";

                    // The lookup key is images/ plus the file name alone, which matches the way
                    // TreePackageToFile names entries.
                    var entry = archive.GetEntry(dest);
                    var target = System.IO.Path.Combine(extractDir, dest);
                    // Missing entries are skipped, and images already extracted to the target are
                    // not overwritten.
                    if (entry != null && !File.Exists(target))
                    {
                        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target)!);
                        entry.ExtractToFile(target);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Failed to extract image", ex);
                }
            }
        }

        // The returned pack refers to files in the extract folder; the archive stream is closed
        // when the method returns.
        return treePack;
    }
}
