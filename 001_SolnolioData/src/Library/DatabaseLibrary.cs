using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Solnolio.Core;

namespace Solnolio.Data.Library;

public sealed class DatabaseLibrary
{
    private AppPaths paths;
    public DatabaseLibrary(AppPaths paths)
    {
        this.paths = paths;
        MoveFile = File.Move;
        RenameFolder = Directory.Move;
        CopyFile = File.Copy;
    }

    public string DefaultFolder => paths.DatabasesFolder;

    /// <summary>
    /// Where databases that moved are kept before they are really thrown 'away'.
    /// </summary>
    public string DeletedFolder => Path.Combine(paths.Root, "deleted");

    /// <summary>The media folder of a database, next to it and named
    /// after it.</summary>
    public static string MediaFolder(string databasePath) => Path.ChangeExtension(databasePath, ".media");

    /// <summary>A path no database has yet: named after <paramref name="name"/>
    /// (made fit for a filename, numbered when it is taken), in the
    /// databases folder unless another folder is given.</summary>
    public string NewDatabasePath(string name, string? folder = null)
    {
        if (folder is null)
        {
            folder = DefaultFolder;
        }
        var safe = SafeFileName(name);
        var path = Path.Combine(folder, safe + ".solnolio");
        var copy = 2;
        while (File.Exists(path) || Directory.Exists(MediaFolder(path)))
        {
            path = Path.Combine(folder, $"{safe} ({copy}).solnolio");
            copy++;
        }
        return path;
    }

    /// <summary>Moves a database, its journals and its media folder into a
    /// folder of their own in the deleted area, next to a `deleted.txt` with
    /// the original path, the name and the moment, which
    /// <see cref="ListDeleted"/> reads and <see cref="Restore"/> needs. If a
    /// move fails, what was moved is put back. Returns the new entry.</summary>
    public DeletedDatabase MoveToDeleted(string databasePath, string name, DateTimeOffset? now = null)
    {
        var moment = now ?? DateTimeOffset.UtcNow;
        var database = Path.GetFullPath(databasePath);
        // Entries are named for the moment first, so they sort in time; a number is added when two
        // are deleted in the same millisecond under one name.
        var folder = Path.Combine(DeletedFolder, $"{moment:yyyyMMdd-HHmmss-fff} {SafeFileName(name)}");
        var copy = 2;
        while (Directory.Exists(folder))
        {
            folder = Path.Combine(DeletedFolder, $"{moment:yyyyMMdd-HHmmss-fff} {SafeFileName(name)} ({copy})");
            copy++;
        }
        Directory.CreateDirectory(folder);
        // The title goes in first, before anything is moved.
        var titleFile = Path.Combine(folder, "deleted.txt");
        // Written before any move, so a failure halfway through leaves a folder that ListDeleted
        // can still read and Restore can undo.
        File.WriteAllLines(titleFile, [database, name, moment.ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture)]);

        var moves = new Moves(this);
        try
        {
            foreach (var file in DatabaseFiles(database))
            {
                moves.File(file, Path.Combine(folder, Path.GetFileName(file)));
            }

            var media = MediaFolder(database);
            if (Directory.Exists(media))
            {
                moves.Folder(media, Path.Combine(folder, Path.GetFileName(media)));
            }
        }
        catch (Exception x) when (x is IOException or UnauthorizedAccessException)
        {
            // The entry folder is removed only when every move was undone; otherwise it still
            // holds files, kept for recovery with their title.
            if (moves.TryUndo())
            {
                Directory.Delete(folder, recursive: true);
            }
            throw;
        }

        return new DeletedDatabase(folder, database, name, moment);
    }

    /// <summary>The entries of the deleted area, newest first; a folder
    /// without a readable `deleted.txt` is passed over.</summary>
    public IReadOnlyList<DeletedDatabase> ListDeleted()
    {
        if (!Directory.Exists(DeletedFolder))
        {
            return [];
        }
        var deleted = new List<DeletedDatabase>();
        foreach (var folder in Directory.GetDirectories(DeletedFolder))
        {
            // every entity that has no deleted.txt in its folder is just ignored
            var titleFile = Path.Combine(folder, "deleted.txt");
            if (!File.Exists(titleFile))
            {
                continue;
            }
            var lines = File.ReadAllLines(titleFile);
            // Fewer than three lines means an interrupted or foreign title, and the entry is
            // passed over rather than failing the whole list.
            if (lines is null || lines.Length < 3)
            {
                continue;
            }
            var (originalPath, originalName, time) = (lines[0], lines[1], lines[2]);
            if (!long.TryParse(time, NumberStyles.Integer, CultureInfo.InvariantCulture, out var milliseconds))
            {
                continue;
            }
            deleted.Add(new DeletedDatabase(folder, originalPath, originalName, DateTimeOffset.FromUnixTimeMilliseconds(milliseconds)));
        }
        return deleted.OrderByDescending(d => d.DeletedAt).ToList();
    }

    /// <summary>Puts a deleted database back where it was, with its
    /// journals and media folder; if that place is taken now, under a new
    /// name in the same folder. Returns the path it got.</summary>
    public string Restore(DeletedDatabase deleted)
    {
        var folder = Path.GetDirectoryName(deleted.OriginalPath) ?? DefaultFolder;
        Directory.CreateDirectory(folder);
        var media = Path.Combine(deleted.Folder, Path.GetFileName(MediaFolder(deleted.OriginalPath)));
        var hasMedia = Directory.Exists(media);
        // Media is only in the way when this entry has some to bring back; a free database path
        // with a taken media folder forces a new name only then.
        var target = File.Exists(deleted.OriginalPath) || hasMedia && Directory.Exists(MediaFolder(deleted.OriginalPath))
            ? NewDatabasePath(Path.GetFileNameWithoutExtension(deleted.OriginalPath), folder)
            : deleted.OriginalPath;
        var root = Path.GetFileName(deleted.OriginalPath);

        var moves = new Moves(this);
        try
        {
            // The database with its journals, the title aside.
            foreach (var file in Directory.GetFiles(deleted.Folder).Where(f => Path.GetFileName(f) is not "deleted.txt"))
            {
                // Stripping the original file name keeps "-wal" and "-shm", so each journal
                // follows its database to the new name, such as "Tree (2).solnolio-wal".
                var rest = Path.GetFileName(file)[root.Length..];
                moves.File(file, target + rest);
            }

            if (hasMedia)
            {
                moves.Folder(media, MediaFolder(target));
            }
        }
        catch (Exception x) when (x is IOException or UnauthorizedAccessException)
        {
            // The result is ignored and the entry folder is kept, since it still holds the title
            // and any file not moved back.
            moves.TryUndo();
            throw;
        }
        
        // Only the title should be left now, so the folder goes once everything has moved.
        Directory.Delete(deleted.Folder, recursive: true);
        return target;
    }

    /// <summary>Removes an entry of the deleted area for good, the
    /// database and its media folder with it.</summary>
    public void DeleteForever(DeletedDatabase deleted)
    {
        if (Directory.Exists(deleted.Folder))
        {
            Directory.Delete(deleted.Folder, recursive: true);
        }
    }

    /// <summary>The moves a database and its media folder get, and the
    /// copy a folder move falls back on: a seam, so the tests of
    /// <see cref="MoveToDeleted"/> and <see cref="Restore"/> can make one
    /// of them fail and see what is left behind.</summary>
    internal Action<string, string> MoveFile { get; }
    internal Action<string, string> RenameFolder { get; }
    internal Action<string, string, bool> CopyFile { get; }

    /// <summary>Moves a folder: as a rename where the filesystem will, and
    /// where that fails while the target is still free -- the folders may
    /// sit on two devices -- copies it across and takes the original away.
    /// A copy that fails is removed again; an original that cannot be
    /// removed is copied back and the copy removed.</summary>
    private void MoveFolder(string from, string to)
    {
        // Taken before the rename, so the fallback runs only when the target was free before and
        // is still free; an occupied target is never copied over.
        var nowhere = !Directory.Exists(to) && !File.Exists(to);
        try
        {
            RenameFolder(from, to);
        }
        catch (IOException) when (nowhere && Directory.Exists(from) && !Directory.Exists(to) && !File.Exists(to))
        {
            try
            {
                // No overwrite, so a target that appears in the meantime makes the copy fail
                // rather than be merged into.
                CopyFolder(from, to, overwrite: false);
            }
            catch (Exception y) when (y is IOException or UnauthorizedAccessException)
            {
                // Leave no half copy behind; one that cannot be removed
                // is still seen at the target by the caller.
                TryDeleteFolder(to);
                throw;
            }

            try
            {
                Directory.Delete(from, recursive: true);
            }
            catch (Exception y) when (y is IOException or UnauthorizedAccessException)
            {
                // The source was partly deleted; copying back with overwrite makes it whole again
                // before the copy is removed, so only one place holds the folder.
                CopyFolder(to, from, overwrite: true);
                Directory.Delete(to, recursive: true);
                throw;
            }
        }
    }

    /// <summary>Copies a folder, subfolders and all, through
    /// <see cref="CopyFile"/>.</summary>
    private void CopyFolder(string from, string to, bool overwrite)
    {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from))
        {
            CopyFile(file, Path.Combine(to, Path.GetFileName(file)), overwrite);
        }
        foreach (var folder in Directory.GetDirectories(from))
        {
            CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)), overwrite);
        }
    }

    private static void TryDeleteFolder(string path)
    {
        try
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, recursive: true);
            }
        }
        catch (Exception x) when (x is IOException or UnauthorizedAccessException)
        {
            // Whatever could not be taken away stays where it is: the
            // caller reports the move as it stands.
        }
    }

    /// <summary>The database and its two SQLite journal files, those of
    /// them that exist.</summary>
    private static IEnumerable<string> DatabaseFiles(string databasePath)
        => new[] { databasePath, databasePath + "-wal", databasePath + "-shm" }
            .Where(File.Exists);

    /// <summary>The moves done so far, so they can be undone in reverse.</summary>
    private sealed class Moves(DatabaseLibrary library)
    {
        private readonly List<(string From, string To, bool Folder)> _done = [];
        private bool _leftBehind;

        public void File(string from, string to)
        {
            library.MoveFile(from, to);
            _done.Add((from, to, false));
        }

        public void Folder(string from, string to)
        {
            try
            {
                library.MoveFolder(from, to);
            }
            catch (Exception x) when (x is IOException or UnauthorizedAccessException)
            {
                // A failed move that left the folder at its target marks the undo as incomplete,
                // so the caller keeps the entry folder rather than deleting it.
                _leftBehind = Directory.Exists(to);
                throw;
            }

            _done.Add((from, to, true));
        }

        /// <returns>Whether everything was undone.</returns>
        public bool TryUndo()
        {
            // A failed folder move that left something at its target
            // cannot count as undone.
            var everything = !_leftBehind;
            // Undone in reverse order, so the media folder goes back before the files it followed.
            for (var i = _done.Count - 1; i >= 0; i--)
            {
                var (from, to, folder) = _done[i];
                try
                {
                    if (folder)
                    {
                        library.MoveFolder(to, from);
                    }
                    else
                    {
                        library.MoveFile(to, from);
                    }
                }
                catch (Exception x) when (x is IOException or UnauthorizedAccessException)
                {
                    everything = false;
                }
            }
            return everything;
        }
    }

    /// <summary>Turns a name into something the file system accepts, while keeping it readable (no hash-codes!).</summary>
    public static string SafeFileName(string name)
    {
        // Windows' invalid characters are added to the platform's own list, so a name made on one
        // system stays valid on another.
        var invalid = Path.GetInvalidFileNameChars().Concat(['<', '>', ':', '"', '/', '\\', '|', '?', '*']).ToHashSet();
        var safe = new string((name.Trim().Select(c => invalid.Contains(c) || char.IsControl(c) ? '_' : c)).ToArray()).Trim('.', ' ');
        // A name made only of invalid characters, dots or spaces falls back to the default name,
        // never an empty file name.
        return safe.Length is 0 ? Texts.Databases.DefaultFileName : safe;
    }
}
