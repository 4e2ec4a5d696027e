namespace Solnolio.Core.Localization.Texts;

/// <summary>About (Info) page: the tagline, the version, and the licence notices about the program and what it builds on.</summary>
public static class About
{
    /// <summary>
    /// The keys and the entries must stay in the same order. The index passed to each Text or
    /// Format below is the entry's position here.
    /// </summary>
    internal static readonly TextArea _area = new(
        "About",
        [nameof(Tagline), nameof(Version), nameof(VersionBeta), nameof(Intro), nameof(Website), nameof(LicenceOnWeb), nameof(WebsiteOf), nameof(LicenceOf), nameof(ShowOrHideText)],
        [
            new TextEntry("Genealogy software that keeps your research on your own computer and works offline."),
            new TextEntry("Version {version}", ["version"]) { Note = "The app's version, such as 0.2.0." },
            new TextEntry("Version {version} (beta)", ["version"]) { Note = "The app's version, such as 0.2.0, in a build for beta testers." },
            new TextEntry("Ættir is built on the work of others: the programs, fonts and data below."),
            new TextEntry("Website"),
            new TextEntry("Licence on the web"),
            new TextEntry("Website of {name}", ["name"]) { Note = "Read by screen readers; name is a program, font or data source." },
            new TextEntry("Licence of {name} on the web", ["name"]) { Note = "Read by screen readers; name is a program, font or data source." },
            new TextEntry("Show or hide the text: {title}", ["title"]) { Note = "Read by screen readers; title is a licence text's name, such as MIT License." },
        ]);
    /// <summary>The tagline that describes the program, below its name.</summary>
    public static string Tagline => _area.Text(0);
    /// <summary>Version number.</summary>
    public static string Version(object version) => _area.Format(1, version);
    /// <summary>The number of a beta version of the program.</summary>
    public static string VersionBeta(object version) => _area.Format(2, version);
    /// <summary>The page's introduction to the programs, fonts and data listed below it.</summary>
    public static string Intro => _area.Text(3);

    /// <summary>The title of a website link in the About page.</summary>
    public static string Website => _area.Text(4);

    /// <summary>Link to the licence on the web.</summary>
    public static string LicenceOnWeb => _area.Text(5);

    /// <summary>The accessible name of the link to a program's, font's or data source's website.</summary>
    public static string WebsiteOf(object name) => _area.Format(6, name);

    /// <summary>The accessible name of the link to a licence, to read it online.</summary>
    public static string LicenceOf(object name) => _area.Format(7, name);

    /// <summary>The accessible name of the button that shows or hides a licence's text, such as MIT License.</summary>
    public static string ShowOrHideText(object title) => _area.Format(8, title);
}
