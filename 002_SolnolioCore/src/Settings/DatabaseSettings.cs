namespace Solnolio.Core.Settings;

/// <summary>Settings that decide what happens when the author opens Solnolio.</summary>
public sealed class DatabaseSettings
{
    /// <summary>False until the author passes through or finishes the welcome.</summary>
    public bool WelcomeDone { get; set; }

    /// <summary>
    /// Both default to on, so a fresh or unreadable settings file reopens the last database and
    /// backs up.
    /// </summary>
    public bool ReopenLast { get; set; } = true;
    public bool BackUpAutomatically { get; set; } = true;

    /// <summary>How many dated backup files to keep per database.</summary>
    public int BackupsToKeep { get; set; } = 10;

    /// <summary>Optional second copy of every backup, for a backup drive.</summary>
    public string? SecondBackupFolder { get; set; }

    /// <summary>Most recently opened first. Entries whose file has gone are kept
    /// rather than deleted: the author can see the list still has an answer when a
    /// drive is temporarily unplugged.</summary>
    public List<RecentDatabase> Recent { get; set; } = [];

    /// <summary>Records an opened database at the head of the list, removing any
    /// earlier entry for the same file.</summary>
    public void Remember(string path, string name, long openedAt)
    {
        // Paths are stored absolute so a relative and an absolute spelling of one file match.
        var full = Path.GetFullPath(path);
        // Comparison ignores case, so "C:\Tree.db" and "c:\tree.db" count as one entry.
        Recent.RemoveAll(r => SamePath(r.Path, full));
        Recent.Insert(0, new RecentDatabase { Path = full, Name = name, LastOpened = openedAt });
        // With 13 entries after the insert, RemoveRange(12, 1) drops the oldest, keeping the list
        // at 12.
        const int Limit = 12;
        if (Recent.Count > Limit) Recent.RemoveRange(Limit, Recent.Count - Limit);
    }

    /// <summary>Removes an entry, eg when the author deletes the file itself.</summary>
    public void Forget(string path)
        => Recent.RemoveAll(r => SamePath(r.Path, Path.GetFullPath(path)));

    /// <summary>
    /// Case-insensitive even where the file system is case-sensitive, so two files differing only
    /// in case share one entry.
    /// </summary>
    private static bool SamePath(string a, string b)
        => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}

/// <summary>One entry in the recent-databases list.</summary>
public sealed class RecentDatabase
{
    public string Path { get; set; } = "";
    public string Name { get; set; } = "";
    public long LastOpened { get; set; }
}
