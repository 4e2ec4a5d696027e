namespace Solnolio.Core.Localization.Texts;

// Généré par Phrase d'après Historical.xml. Ne pas modifier : lancer \dop text.
public static class Historical
{
    public static string World => _area.Text(0);
    public static string National => _area.Text(1);
    public static string BornDuring => _area.Text(2);
    public static string BornAndDiedDuring => _area.Text(3);
    // {age}, died during it. age is the person's age at it (age 24).
    public static string DiedDuring(object age) => _area.Format(4, age);
    // age {from}–{to}. The person's age through a historical period.
    public static string Ages(object from, object to) => _area.Format(5, from, to);
    // age ~{from}–{to}. The person's age through a historical period, when the dates allow more than one age; ~ means about.
    public static string AgesAbout(object from, object to) => _area.Format(6, from, to);
    public static string RegionEurope => _area.Text(7);
    public static string RegionAsia => _area.Text(8);
    public static string RegionAfrica => _area.Text(9);
    // With Central America and the Caribbean.
    public static string RegionNorthAmerica => _area.Text(10);
    public static string RegionSouthAmerica => _area.Text(11);
    public static string RegionOceania => _area.Text(12);
    // Denmark, Finland, Iceland, Norway and Sweden, with the Faroes, Greenland and Åland.
    public static string RegionNordic => _area.Text(13);
    public static string NeedsTitle => _area.Text(14);
    public static string NeedsDate => _area.Text(15);
    public static string EventGone => _area.Text(16);
    // The heading of the tool for the user's own historical events.
    public static string OwnHeading => _area.Text(17);
    public static string OwnHelp => _area.Text(18);
    public static string OwnEmpty => _area.Text(19);
    public static string OwnList => _area.Text(20);
    // A button.
    public static string AddOwn => _area.Text(21);
    public static string AddOwnTitle => _area.Text(22);
    // Edit {title}. title is the historical event's title.
    public static string EditOwnTitle(object title) => _area.Format(23, title);
    public static string OwnDialogHelp => _area.Text(24);
    // Where a historical event of the user's own is shown when it has no place.
    public static string Region => _area.Text(25);
    public static string RegionTip => _area.Text(26);
    // Delete {title}? title is the historical event's title.
    public static string DeleteOwnTitle(object title) => _area.Format(27, title);
    public static string DeleteOwnMessage => _area.Text(28);

    internal static readonly TextArea _area = new("Historical",
        new string[] { "World", "National", "BornDuring", "BornAndDiedDuring", "DiedDuring", "Ages", "AgesAbout", "RegionEurope", "RegionAsia", "RegionAfrica", "RegionNorthAmerica", "RegionSouthAmerica", "RegionOceania", "RegionNordic", "NeedsTitle", "NeedsDate", "EventGone", "OwnHeading", "OwnHelp", "OwnEmpty", "OwnList", "AddOwn", "AddOwnTitle", "EditOwnTitle", "OwnDialogHelp", "Region", "RegionTip", "DeleteOwnTitle", "DeleteOwnMessage" },
        new TextEntry("World") { Note = "The tag beside a global historical event among a person's events." },
        new TextEntry("National") { Note = "The tag beside a national historical event when the country is not known." },
        new TextEntry("born during it") { Note = "Beside a historical event (a war) that went on when the person was born." },
        new TextEntry("born and died during it") { Note = "Beside a historical event that went on through the person's whole life." },
        new TextEntry("{age}, died during it", new[] { "age" }) { Note = "Beside a historical event; age is the person's age at it (age 24)." },
        new TextEntry("age {from}–{to}", new[] { "from", "to" }) { Note = "The person's age through a historical period." },
        new TextEntry("age ~{from}–{to}", new[] { "from", "to" }) { Note = "The person's age through a historical period, when the dates allow more than one age; ~ means about." },
        new TextEntry("Europe") { Note = "A region a historical event of the user's own is shown for." },
        new TextEntry("Asia"),
        new TextEntry("Africa"),
        new TextEntry("North America") { Note = "With Central America and the Caribbean." },
        new TextEntry("South America"),
        new TextEntry("Oceania"),
        new TextEntry("The Nordic countries") { Note = "Denmark, Finland, Iceland, Norway and Sweden, with the Faroes, Greenland and Åland." },
        new TextEntry("A historical event needs a title."),
        new TextEntry("A historical event needs a date or a period, so it can be placed among a person's events."),
        new TextEntry("This historical event is not in the database. It may have been deleted."),
        new TextEntry("Historical events") { Note = "The heading of the tool for the user's own historical events." },
        new TextEntry("Local events, shown among the events of persons who lived there at the time."),
        new TextEntry("No historical events of your own yet."),
        new TextEntry("Your historical events"),
        new TextEntry("Add historical event") { Note = "A button." },
        new TextEntry("Add a historical event"),
        new TextEntry("Edit {title}", new[] { "title" }) { Note = "title is the historical event's title." },
        new TextEntry("Give a date or a period (from … to …), and the place it happened: a farm, a parish, a county or a country. Leave the place empty to show it for a whole region instead."),
        new TextEntry("Region") { Note = "Where a historical event of the user's own is shown when it has no place." },
        new TextEntry("Used when no place is given: the event is shown for those who were in one of the region's countries."),
        new TextEntry("Delete {title}?", new[] { "title" }) { Note = "title is the historical event's title." },
        new TextEntry("It is no longer shown among anyone's events."));
}
