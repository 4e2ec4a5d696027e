namespace Solnolio.Desktop.Updates;

/// <summary>How a release replaces the installed program.</summary>
internal enum InstallKind
{
    /// <summary>The download is the program file itself.</summary>
    Executable,
    /// <summary>The download is a .tar.gz holding the program file.</summary>
    TarredExecutable,
    /// <summary>The download is a zip holding the .app bundle.</summary>
    MacBundle,
}

/// <summary>What an update replaces: the program file, or the bundle on macOS.</summary>
internal sealed record InstallTarget(InstallKind Kind, string Path)
{
    /// <summary>The folder the program or bundle sits in.</summary>
    public string Folder => System.IO.Path.GetDirectoryName(Path)!;
}
