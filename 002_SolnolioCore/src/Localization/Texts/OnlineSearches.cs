namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Texts of the Online searches menu: the names of the person's facts a search can
/// send, the choices, and the caption that reports what was sent.
/// </summary>
public static class OnlineSearches
{
    /// <summary>Labels of the person's facts a search can send.</summary>
    public static string FieldGiven => _area.Text(0);
    /// <summary>
    /// Only the first of the given names, where FieldGiven is all of them.
    /// </summary>
    public static string FieldGivenFirst => _area.Text(1);
    /// <summary>
    /// The person's surname alone.
    /// </summary>
    public static string FieldSurname => _area.Text(2);
    /// <summary>
    /// Given names and surname together.
    /// </summary>
    public static string FieldName => _area.Text(3);
    /// <summary>
    /// A single year, sent as it is, with no margin.
    /// </summary>
    public static string FieldYear => _area.Text(4);

    /// <summary>The year less the search's margin of years: the start of a range of years.</summary>
    public static string FieldFromYear => _area.Text(5);

    /// <summary>The year plus the search's margin of years: the end of a range of years.</summary>
    public static string FieldToYear => _area.Text(6);
    /// <summary>
    /// A date to the day, written in one of the date formats OptionDayMonthYear, OptionMonthDayYear
    /// or OptionIso.
    /// </summary>
    public static string FieldDate => _area.Text(7);
    /// <summary>
    /// A place, sent whole or by one part, as OptionWholePlace to OptionCountry choose.
    /// </summary>
    public static string FieldPlace => _area.Text(8);

    /// <summary>How many years a search's years are widened by, sent as a number.</summary>
    public static string FieldMargin => _area.Text(9);

    /// <summary>The facts of the birth, the death or the marriage; <paramref name="what"/> is a fact such as <see cref="FieldFromYear"/> or <see cref="FieldPlace"/>.</summary>
    public static string OfBirth(object what) => _area.Format(10, what);

    /// <summary><paramref name="what"/> is a fact such as <see cref="FieldYear"/> or <see cref="FieldPlace"/>.</summary>
    public static string OfDeath(object what) => _area.Format(11, what);

    /// <summary><paramref name="what"/> is a fact such as <see cref="FieldYear"/> or <see cref="FieldPlace"/>.</summary>
    public static string OfMarriage(object what) => _area.Format(12, what);

    /// <summary>The parts of a parent's name; <paramref name="what"/> is a part such as <see cref="FieldSurname"/>.</summary>
    public static string OfFather(object what) => _area.Format(13, what);

    /// <summary><paramref name="what"/> is a part of the name such as <see cref="FieldSurname"/>.</summary>
    public static string OfMother(object what) => _area.Format(14, what);

    /// <summary><paramref name="what"/> is a part of the name such as <see cref="FieldSurname"/>.</summary>
    public static string OfPartner(object what) => _area.Format(15, what);

    /// <summary>Sends only the first word of a name: Ole of Ole Johan.</summary>
    public static string OptionFirstWord => _area.Text(16);

    /// <summary>Adds * after the value, so the site finds names that start with it.</summary>
    public static string OptionWildcard => _area.Text(17);

    /// <summary>A date format: day, month, year with dots. Keep the example date.</summary>
    public static string OptionDayMonthYear => _area.Text(18);

    /// <summary>A date format: month, day, year with slashes. Keep the example date.</summary>
    public static string OptionMonthDayYear => _area.Text(19);

    /// <summary>A date format: year, month, day with hyphens. Keep the example date.</summary>
    public static string OptionIso => _area.Text(20);

    /// <summary>A place sent as it is shown, with all its parts.</summary>
    public static string OptionWholePlace => _area.Text(21);

    /// <summary>Of a place written as Flåm, Aurland, Vestland, Norway: Flåm.</summary>
    public static string OptionPart1 => _area.Text(22);

    /// <summary>Of a place written as Flåm, Aurland, Vestland, Norway: Aurland.</summary>
    public static string OptionPart2 => _area.Text(23);

    /// <summary>Of a place written as Flåm, Aurland, Vestland, Norway: Vestland.</summary>
    public static string OptionPart3 => _area.Text(24);

    /// <summary>The last part of a place.</summary>
    public static string OptionCountry => _area.Text(25);

    /// <summary>Errors of the Add search dialog. The address must start with http or https.</summary>
    public static string NeedsName => _area.Text(26);

    /// <summary>
    /// Has the same rule as AddressInvalid, worded as a requirement rather than as an error about
    /// what was typed.
    /// </summary>
    public static string NeedsAddress => _area.Text(27);

    /// <summary>Said when the search is not there any more; it may have been deleted on another device.</summary>
    public static string SearchGone => _area.Text(28);

    /// <summary>The Online searches tool: its heading and its help text.</summary>
    public static string Heading => _area.Text(29);

    /// <summary>
    /// Is kept apart from Heading and List, though the English texts of Heading and List are the
    /// same, so each can be translated on its own.
    /// </summary>
    public static string Help => _area.Text(30);

    /// <summary>Of the Online searches tool.</summary>
    public static string List => _area.Text(31);

    /// <summary>
    /// The button that opens AddTitle's dialog.
    /// </summary>
    public static string Add => _area.Text(32);

    /// <summary>A search shipped with the app, unchanged.</summary>
    public static string Shipped => _area.Text(33);

    /// <summary>A search shipped with the app that the user changed.</summary>
    public static string ChangedByYou => _area.Text(34);

    /// <summary>A search the user added.</summary>
    public static string Own => _area.Text(35);

    /// <summary>A search left out of the menus.</summary>
    public static string HiddenLabel => _area.Text(36);

    /// <summary>Said when the app has a new address for a search.</summary>
    public static string NewAddress => _area.Text(37);

    /// <summary>
    /// The answer to NewAddress that takes the app's address.
    /// </summary>
    public static string UseNewAddress => _area.Text(38);

    /// <summary>
    /// The answer to NewAddress that keeps the user's own address.
    /// </summary>
    public static string KeepMine => _area.Text(39);

    /// <summary>Leaves a search out of the person page's menu.</summary>
    public static string Hide => _area.Text(40);

    /// <summary>Puts a hidden search back in the person page's menu.</summary>
    public static string Show => _area.Text(41);

    /// <summary>Undoes the user's changes to a search shipped with the app.</summary>
    public static string Restore => _area.Text(42);

    /// <summary>Makes a new search of the user's own from this one.</summary>
    public static string Duplicate => _area.Text(43);

    /// <summary>The name of a duplicated search; <paramref name="name"/> is the search's name.</summary>
    public static string CopyName(object name) => _area.Format(44, name);

    /// <summary>
    /// A confirmation before Restore; name is the search's name. RestoreMessage is its body.
    /// </summary>
    public static string RestoreTitle(object name) => _area.Format(45, name);

    /// <summary>
    /// Says that the user's changes are lost.
    /// </summary>
    public static string RestoreMessage => _area.Text(46);

    /// <summary>
    /// A confirmation before deleting a search; name is the search's name.
    /// </summary>
    public static string DeleteTitle(object name) => _area.Format(47, name);

    /// <summary>
    /// Says that the delete reaches every synced device, not just this one.
    /// </summary>
    public static string DeleteMessage => _area.Text(48);

    /// <summary>Where a search is added.</summary>
    public static string AddTitle => _area.Text(49);

    /// <summary><paramref name="name"/> is the search's name, such as Geni.</summary>
    public static string EditTitle(object name) => _area.Format(50, name);

    /// <summary>
    /// The dialog's instructions: the site's fields are read from the pasted address.
    /// </summary>
    public static string DialogHelp => _area.Text(51);

    /// <summary>
    /// Is a separate key from KindName, though the English text "Name" is the same, because one
    /// names the search and the other the person's name.
    /// </summary>
    public static string NameLabel => _area.Text(52);

    /// <summary>
    /// Label of the address box that the fields are read from.
    /// </summary>
    public static string AddressLabel => _area.Text(53);

    /// <summary>
    /// Shown at once in the dialog; NeedsAddress states the same rule.
    /// </summary>
    public static string AddressInvalid => _area.Text(54);

    /// <summary>Above the list of the site's fields.</summary>
    public static string FieldsLabel => _area.Text(55);

    /// <summary>
    /// Shown when the pasted address carries no fields to fill.
    /// </summary>
    public static string FieldsEmpty => _area.Text(56);

    /// <summary>A field of a search that is sent empty.</summary>
    public static string SendNothing => _area.Text(57);

    /// <summary>A field of a search that is sent with text the user writes.</summary>
    public static string SendText => _area.Text(58);

    /// <summary>A field whose value mixes the person's facts and text; it is kept as written in the address.</summary>
    public static string SendAsWritten => _area.Text(59);

    /// <summary>
    /// Has the same English text as FieldMargin but is a separate key: this one labels the setting,
    /// the other a value sent.
    /// </summary>
    public static string MarginLabel => _area.Text(60);

    /// <summary>
    /// With a margin of 5, a year of 1850 is sent as 1845 to 1855.
    /// </summary>
    public static string MarginHelp => _area.Text(61);

    /// <summary>
    /// Label of the choice of how the address's characters are encoded.
    /// </summary>
    public static string EncodingLabel => _area.Text(62);

    /// <summary>
    /// The usual choice of encoding.
    /// </summary>
    public static string EncodingUtf8 => _area.Text(63);

    /// <summary>
    /// For sites that read addresses in ISO-8859-1.
    /// </summary>
    public static string EncodingLatin1 => _area.Text(64);

    /// <summary>When every search is hidden.</summary>
    public static string NoSearches => _area.Text(65);

    /// <summary>
    /// Shown with NoSearches, so every hidden search can be shown again.
    /// </summary>
    public static string ManageSearches => _area.Text(66);

    /// <summary>Button in the Online searches section's header: opens the Online searches tool.</summary>
    public static string Manage => _area.Text(67);

    /// <summary>
    /// The tooltip of Manage.
    /// </summary>
    public static string ManageTip => _area.Text(68);

    /// <summary><paramref name="field"/> is the site's field; <paramref name="value"/> is the value sent.</summary>
    public static string SendDetail(object field, object value) => _area.Format(69, field, value);

    /// <summary>Label of the dropdown that chooses an online search.</summary>
    public static string ChooseSearch => _area.Text(70);

    /// <summary>
    /// Heading of the list of values a search sends; each line is one SendDetail.
    /// </summary>
    public static string Values => _area.Text(71);

    /// <summary>
    /// The tooltip of the Search button; only ticked values are sent.
    /// </summary>
    public static string SearchTip => _area.Text(72);

    /// <summary>Which of the person's names a search sends.</summary>
    public static string KindName => _area.Text(73);

    /// <summary>Which of the person's births (or baptisms) a search sends.</summary>
    public static string KindBirth => _area.Text(74);

    /// <summary>Which of the person's deaths (or burials) a search sends.</summary>
    public static string KindDeath => _area.Text(75);

    /// <summary>Which of the person's marriages a search sends.</summary>
    public static string KindMarriage => _area.Text(76);

    /// <summary>Which father a search sends, when more than one is recorded.</summary>
    public static string KindFather => _area.Text(77);

    /// <summary>
    /// Which mother a search sends, when more than one is recorded.
    /// </summary>
    public static string KindMother => _area.Text(78);

    /// <summary>Which of the person's partners a search sends.</summary>
    public static string KindPartner => _area.Text(79);

    /// <summary><paramref name="name"/> is the person's name; <paramref name="site"/> is the search's name, such as Geni.</summary>
    public static string LivingWarning(object name, object site) => _area.Format(80, name, site);

    /// <summary>
    /// Has the same arguments as LivingWarning, for a person marked private.
    /// </summary>
    public static string PrivateWarning(object name, object site) => _area.Format(81, name, site);

    /// <summary>
    /// The button that runs the search. Its key is kept apart from ChooseSearch, which has the same
    /// English text but labels the dropdown.
    /// </summary>
    public static string Search => _area.Text(82);

    /// <summary>Shown after a search opened in the browser, with buttons to note it.</summary>
    public static string Searched(object site, object name) => _area.Format(83, site, name);

    /// <summary>
    /// The choice after Searched that notes the search with NoteNothingFound.
    /// </summary>
    public static string NothingFound => _area.Text(84);

    /// <summary>
    /// The choice after Searched that notes the search with NoteFound.
    /// </summary>
    public static string FoundSomething => _area.Text(85);

    /// <summary>
    /// The heading of the note made from a search.
    /// </summary>
    public static string NoteTitle => _area.Text(86);

    /// <summary>A research note. <paramref name="details"/> is a line per field sent; <paramref name="address"/> the search's web address.</summary>
    public static string NoteNothingFound(object site, object date, object name, object details, object address) => _area.Format(87, site, date, name, details, address);

    /// <summary>A research note; the user writes what was found on the empty line. <paramref name="details"/> is a line per field sent; <paramref name="address"/> the search's web address.</summary>
    public static string NoteFound(object site, object date, object name, object details, object address) => _area.Format(88, site, date, name, details, address);

    /// <summary>
    /// Each property's index picks the entry at that position in both arrays below, so the key
    /// names and the entries must stay in the same order and count. Adding, removing or moving one
    /// text means renumbering every index after it, or the properties return their neighbours'
    /// texts.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "OnlineSearches",
        new string[]
        {
            "FieldGiven", "FieldGivenFirst", "FieldSurname", "FieldName", "FieldYear", "FieldFromYear", "FieldToYear",
            "FieldDate", "FieldPlace", "FieldMargin", "OfBirth", "OfDeath", "OfMarriage", "OfFather", "OfMother",
            "OfPartner", "OptionFirstWord", "OptionWildcard", "OptionDayMonthYear", "OptionMonthDayYear", "OptionIso",
            "OptionWholePlace", "OptionPart1", "OptionPart2", "OptionPart3", "OptionCountry", "NeedsName",
            "NeedsAddress", "SearchGone", "Heading", "Help", "List", "Add", "Shipped", "ChangedByYou", "Own",
            "HiddenLabel", "NewAddress", "UseNewAddress", "KeepMine", "Hide", "Show", "Restore", "Duplicate",
            "CopyName", "RestoreTitle", "RestoreMessage", "DeleteTitle", "DeleteMessage", "AddTitle", "EditTitle",
            "DialogHelp", "NameLabel", "AddressLabel", "AddressInvalid", "FieldsLabel", "FieldsEmpty", "SendNothing",
            "SendText", "SendAsWritten", "MarginLabel", "MarginHelp", "EncodingLabel", "EncodingUtf8",
            "EncodingLatin1", "NoSearches", "ManageSearches", "Manage", "ManageTip", "SendDetail", "ChooseSearch",
            "Values", "SearchTip", "KindName", "KindBirth", "KindDeath", "KindMarriage", "KindFather", "KindMother",
            "KindPartner", "LivingWarning", "PrivateWarning", "Search", "Searched", "NothingFound", "FoundSomething",
            "NoteTitle", "NoteNothingFound", "NoteFound",
        },
        new TextEntry[]
        {
            new TextEntry("Given names") { Note = "A fact an online search can send: all the person's given names." },
            new TextEntry("First given name") { Note = "A fact an online search can send: the first of the given names." },
            new TextEntry("Surname"),
            new TextEntry("Whole name") { Note = "Given names and surname together." },
            new TextEntry("Year"),
            new TextEntry("From year") { Note = "The year less the search's margin of years: the start of a range of years." },
            new TextEntry("To year") { Note = "The year plus the search's margin of years: the end of a range of years." },
            new TextEntry("Full date") { Note = "A date to the day." },
            new TextEntry("Place"),
            new TextEntry("Margin of years") { Note = "How many years a search's years are widened by, sent as a number." },
            new TextEntry("Birth: {what}", new string[] { "what" }) { Note = "what is a fact of the birth, such as From year or Place." },
            new TextEntry("Death: {what}", new string[] { "what" }) { Note = "what is a fact of the death, such as Year or Place." },
            new TextEntry("Marriage: {what}", new string[] { "what" }) { Note = "what is a fact of the marriage, such as Year or Place." },
            new TextEntry("Father: {what}", new string[] { "what" }) { Note = "what is a part of the father's name, such as Surname." },
            new TextEntry("Mother: {what}", new string[] { "what" }) { Note = "what is a part of the mother's name, such as Surname." },
            new TextEntry("Partner: {what}", new string[] { "what" }) { Note = "what is a part of the partner's name, such as Surname." },
            new TextEntry("First word only") { Note = "Sends only the first word of a name: Ole of Ole Johan." },
            new TextEntry("Add a wildcard (*)") { Note = "Adds * after the value, so the site finds names that start with it." },
            new TextEntry("31.12.1895") { Note = "A date format: day, month, year with dots. Keep the example date." },
            new TextEntry("12/31/1895") { Note = "A date format: month, day, year with slashes. Keep the example date." },
            new TextEntry("1895-12-31") { Note = "A date format: year, month, day with hyphens. Keep the example date." },
            new TextEntry("The whole place") { Note = "A place sent as it is shown, with all its parts." },
            new TextEntry("Its first part") { Note = "Of a place written as Flåm, Aurland, Vestland, Norway: Flåm." },
            new TextEntry("Its second part") { Note = "Of a place written as Flåm, Aurland, Vestland, Norway: Aurland." },
            new TextEntry("Its third part") { Note = "Of a place written as Flåm, Aurland, Vestland, Norway: Vestland." },
            new TextEntry("Its country") { Note = "The last part of a place." },
            new TextEntry("A search needs a name."),
            new TextEntry("A search needs a web address that starts with http or https."),
            new TextEntry("The search is not there any more. It may have been deleted on another device."),
            new TextEntry("Online searches"),
            new TextEntry("Searches on genealogy websites, filled in from a person's page."),
            new TextEntry("Online searches"),
            new TextEntry("Add search"),
            new TextEntry("Comes with Ættir") { Note = "Label on a search shipped with the app, unchanged." },
            new TextEntry("Changed by you") { Note = "Label on a search shipped with the app that the user changed." },
            new TextEntry("Your own") { Note = "Label on a search the user added." },
            new TextEntry("Hidden") { Note = "Label on a search left out of the menus." },
            new TextEntry("Ættir has a new address for this search: the site may have changed its address."),
            new TextEntry("Use the new address"),
            new TextEntry("Keep mine"),
            new TextEntry("Hide") { Note = "Leaves a search out of the person page's menu." },
            new TextEntry("Show") { Note = "Puts a hidden search back in the person page's menu." },
            new TextEntry("Restore") { Note = "Undoes the user's changes to a search shipped with the app." },
            new TextEntry("Duplicate") { Note = "Makes a new search of the user's own from this one." },
            new TextEntry("{name} (copy)", new string[] { "name" }) { Note = "The name of a duplicated search." },
            new TextEntry("Restore {name}?", new string[] { "name" }),
            new TextEntry("Your changes to this search are deleted, and it is as it comes with Ættir again."),
            new TextEntry("Delete {name}?", new string[] { "name" }),
            new TextEntry("The search is deleted from the tree, on every device the tree syncs with."),
            new TextEntry("Add online search"),
            new TextEntry("Edit {name}", new string[] { "name" }),
            new TextEntry("Search on the website, copy the address from the browser and paste it here. Then choose what each of the site's fields gets from the person."),
            new TextEntry("Name"),
            new TextEntry("Search address"),
            new TextEntry("This is not a web address. It must start with http or https."),
            new TextEntry("The site's fields"),
            new TextEntry("The address has no fields. Paste the address of a search with something searched for in it."),
            new TextEntry("Nothing") { Note = "A field of a search that is sent empty." },
            new TextEntry("Text") { Note = "A field of a search that is sent with text the user writes." },
            new TextEntry("As in the address") { Note = "A field whose value mixes the person's facts and text; it is kept as written in the address." },
            new TextEntry("Margin of years"),
            new TextEntry("From and to years are widened by this many years on each side, and an about date counts from its own year."),
            new TextEntry("Characters"),
            new TextEntry("UTF-8 (most sites)"),
            new TextEntry("ISO-8859-1 (some older sites)"),
            new TextEntry("Every search is hidden."),
            new TextEntry("Manage searches…"),
            new TextEntry("Manage") { Note = "Button in the Online searches section's header: opens the Online searches tool." },
            new TextEntry("Change the searches, hide them or add your own"),
            new TextEntry("{field}: {value}", new string[] { "field", "value" }) { Note = "One line of what a search sends: the site's field and its value." },
            new TextEntry("Search") { Note = "Label of the dropdown that chooses an online search." },
            new TextEntry("What is sent") { Note = "The list of values an online search sends." },
            new TextEntry("Open the search in your browser, with what is ticked"),
            new TextEntry("Name") { Note = "Label of a dropdown: which of the person's names a search sends." },
            new TextEntry("Birth") { Note = "Label of a dropdown: which of the person's births (or baptisms) a search sends." },
            new TextEntry("Death") { Note = "Label of a dropdown: which of the person's deaths (or burials) a search sends." },
            new TextEntry("Marriage") { Note = "Label of a dropdown: which of the person's marriages a search sends." },
            new TextEntry("Father") { Note = "Label of a dropdown: which father a search sends, when more than one is recorded." },
            new TextEntry("Mother") { Note = "Label of a dropdown: which mother a search sends, when more than one is recorded." },
            new TextEntry("Partner") { Note = "Label of a dropdown: which of the person's partners a search sends." },
            new TextEntry("{name} may be living. What is ticked goes to {site}, and stays in its records and in your browser's history.", new string[] { "name", "site" }) { Note = "site is the search's name, such as Geni." },
            new TextEntry("{name} is marked private. What is ticked goes to {site}, and stays in its records and in your browser's history.", new string[] { "name", "site" }) { Note = "site is the search's name, such as Geni." },
            new TextEntry("Search") { Note = "Button: runs the search." },
            new TextEntry("Searched {site} for {name}.", new string[] { "site", "name" }) { Note = "Shown after a search opened in the browser, with buttons to note it." },
            new TextEntry("Nothing found"),
            new TextEntry("Found something"),
            new TextEntry("Note the search"),
            new TextEntry("Searched {site} on {date} for {name}. Nothing found.\n\n{details}\n\n{address}", new string[] { "site", "date", "name", "details", "address" }) { Note = "A research note. details is a line per field sent; address the search's web address." },
            new TextEntry("Searched {site} on {date} for {name}. Found:\n\n\n{details}\n\n{address}", new string[] { "site", "date", "name", "details", "address" }) { Note = "A research note; the user writes what was found on the empty line. details is a line per field sent; address the search's web address." },
        });
}
