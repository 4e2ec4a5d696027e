namespace Solnolio.Core.Localization.Texts;

/// <summary>The page that checks for a new version, and offers to put it in.</summary>
public static class Updates
{
    /// <summary>
    /// The 23 keys match the 23 entries by position and each property passes its own index. The
    /// last four entries are reasons why installing cannot go on, and they are read by
    /// DownloadBroken, NotWritable, Translocated and NotReleasedHere.
    /// </summary>
    internal static readonly TextArea _area = new("Updates",
    keys:
    [
        "Heading", "CheckAtStart", "CheckNow", "Checking", "UpToDate", "Available", "CouldNotCheck",
        "OfferTitle", "Offer", "Install", "NotNow", "CannotInstall", "OpenDownloadPage",
        "DownloadPage", "InstallingTitle", "Downloading", "InstallFailed", "Installed",
        "InstalledStartAgain", "DownloadBroken", "NotWritable", "Translocated", "NotReleasedHere",
    ],
    entries:
    [
        new("Updates"),
        new("Look for new versions when Ættir starts"),
        new("Look for a new version"),
        new("Looking for a new version…"),
        new("You have the newest version."),
        new("Ættir {version} is available.", "version")
        {
            Note = "version is a version number, such as 0.3.0.",
        },
        new(
            "Could not reach the Ættir website to look for a new version. Check your internet " +
            "connection."),
        new("A new version of Ættir"),
        new(
            "Ættir {version} is available (you have {current}). Download and install it now? Ættir " +
            "restarts when it is done.",
            "version", "current")
        {
            Note = "version and current are version numbers, such as 0.3.0 and 0.2.0.",
        },
        new("Install"),
        new("Not now"),
        new("Ættir {version} is available. {reason}", "version", "reason")
        {
            Note = "version is a version number; reason is a sentence or two saying why Ættir cannot " +
                "update itself.",
        },
        new("Open the download page"),
        new("Download page"),
        new("Installing Ættir {version}", "version")
        {
            Note = "version is a version number, such as 0.3.0.",
        },
        new("Downloading Ættir {version}…", "version")
        {
            Note = "version is a version number, such as 0.3.0.",
        },
        new("Ættir {version} could not be installed. {reason}", "version", "reason")
        {
            Note = "version is a version number; reason says what went wrong.",
        },
        new("Ættir {version} is installed.", "version")
        {
            Note = "version is a version number, such as 0.3.0.",
        },
        new("Ættir {version} is installed. Close Ættir and start it again to use it.", "version")
        {
            Note = "version is a version number, such as 0.3.0.",
        },
        new("The download did not arrive whole. Try again later."),
        new(
            "Ættir cannot replace itself in the folder it is in ({folder}). Download the new version " +
            "from the website instead.",
            "folder")
        {
            Note = "folder is a folder on the computer.",
        },
        new(
            "macOS runs Ættir from a temporary copy, since it was not moved to the Applications " +
            "folder. Move Ættir to Applications and start it from there, and it can update itself."),
        new("Ættir is not released for this kind of computer, so it cannot update itself."),
    ]);

    /// <summary>The page's name.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>The switch that checks once for a new version when Ættir opens.</summary>
    public static string CheckAtStart => _area.Text(1);

    /// <summary>The button that checks now.</summary>
    public static string CheckNow => _area.Text(2);

    /// <summary>Shown while checking.</summary>
    public static string Checking => _area.Text(3);

    /// <summary>Shown when the installed version is the newest.</summary>
    public static string UpToDate => _area.Text(4);

    /// <summary>[version] is the one just found.</summary>
    public static string Available(object? version)
    {
        // version is written as given; the note's example is 0.3.0.
        return _area.Format(5, version);
    }

    /// <summary>An answer that did not finish, not "no update exists".</summary>
    public static string CouldNotCheck => _area.Text(6);

    /// <summary>The offer's title.</summary>
    public static string OfferTitle => _area.Text(7);

    /// <summary>[version] is the new one, [current] what is running now.</summary>
    public static string Offer(object? version, object? current)
    {
        // Two arguments in the order the entry lists them: the new version first, then current,
        // the one running now.
        return _area.Format(8, version, current);
    }

    /// <summary>Accepts the offer.</summary>
    public static string Install => _area.Text(9);

    /// <summary>Declines the offer.</summary>
    public static string NotNow => _area.Text(10);

    /// <summary>[version] cannot be installed here; [reason] says what to do instead.</summary>
    public static string CannotInstall(object? version, object? reason)
    {
        // reason is a full sentence put after the version, such as the text of NotWritable or
        // Translocated, so it carries its own punctuation.
        return _area.Format(11, version, reason);
    }

    /// <summary>The button that opens the site's download page.</summary>
    public static string OpenDownloadPage => _area.Text(12);

    /// <summary>The link title of that page.</summary>
    public static string DownloadPage => _area.Text(13);

    /// <summary>Title of the window that downloads and swaps, with [version].</summary>
    public static string InstallingTitle(object? version)
    {
        return _area.Format(14, version);
    }

    /// <summary>The label above the bar; [version] is the one downloaded.</summary>
    public static string Downloading(object? version)
    {
        return _area.Format(15, version);
    }

    /// <summary>[version] was offered but the install failed; [reason] why.</summary>
    public static string InstallFailed(object? version, object? reason)
    {
        // reason follows the first sentence as it stands, in the same way as in CannotInstall.
        return _area.Format(16, version, reason);
    }

    /// <summary>Title of the note that the update is in place.</summary>
    public static string Installed(object? version)
    {
        return _area.Format(17, version);
    }

    /// <summary>Same, when Ættir was running while the update went in.</summary>
    public static string InstalledStartAgain(object? version)
    {
        // Index 18 differs from Installed at index 17 only by the sentence about starting Ættir
        // again.
        return _area.Format(18, version);
    }

    /// <summary>The download finished but failed its check: nothing was replaced.</summary>
    public static string DownloadBroken => _area.Text(19);

    /// <summary>[folder] cannot be replaced by this account.</summary>
    public static string NotWritable(object? folder)
    {
        // folder is a path on this computer, and it is shown in brackets inside the sentence.
        return _area.Format(20, folder);
    }

    /// <summary>macOS started Ættir from a temporary copy.</summary>
    public static string Translocated => _area.Text(21);

    /// <summary>No build released for this platform and processor.</summary>
    public static string NotReleasedHere => _area.Text(22);
}
