#pragma warning disable CS1591
namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Research tasks and suggestions.
/// </summary>
public static class Research
{
    /// <summary>
    /// Task status labels sit at indices 0 to 4: To do, In progress, Waiting, Done, Cancelled. The
    /// index is the position of both the key and the entry, so StatusTodo passes 0, where the key
    /// "StatusTodo" and the entry "To do" both sit. The getters keep no value of their own, so each
    /// read calls _area.Text again.
    /// </summary>
    public static string StatusTodo { get { return _area.Text(0); } }
    public static string StatusInProgress { get { return _area.Text(1); } }
    public static string StatusWaiting { get { return _area.Text(2); } }
    public static string StatusDone { get { return _area.Text(3); } }
    public static string StatusCancelled { get { return _area.Text(4); } }
    /// <summary>
    /// Priority labels sit at 5 to 7, from High down to Low. The "High priority" mark shown on a
    /// board card is a separate entry, HighPriority at 26, not built from PriorityHigh.
    /// </summary>
    public static string PriorityHigh { get { return _area.Text(5); } }
    public static string PriorityMedium { get { return _area.Text(6); } }
    public static string PriorityLow { get { return _area.Text(7); } }
    /// <summary>
    /// Format gets its arguments in the order the placeholder names are declared with entry 8:
    /// year, then country. With 1865 and Norway, the English entry "{year} census, {country}" reads
    /// "1865 census, Norway". Swapping the two arguments would put the country where the year goes.
    /// </summary>
    public static string CensusTitle(object year, object country) { return _area.Format(8, [year, country]); }
    /// <summary>
    /// The search box and filter groups use indices 9 to 12. Search is a key of its own and is the
    /// search box's accessible name. SearchPlaceholder is the hint text shown inside the box.
    /// </summary>
    public static string Search { get { return _area.Text(9); } }
    public static string SearchPlaceholder { get { return _area.Text(10); } }
    public static string Statuses { get { return _area.Text(11); } }
    public static string Priorities { get { return _area.Text(12); } }
    /// <summary>
    /// ShowAs names the choice between two layouts. Their labels follow it at 14 and 15, List then
    /// Board.
    /// </summary>
    public static string ShowAs { get { return _area.Text(13); } }
    public static string LayoutList { get { return _area.Text(14); } }
    /// <summary>
    /// LayoutBoard at 15 and Board at 25 both have "Board" in their key, but they are different
    /// texts. LayoutBoard is the layout option "Board". Board is "Research task board", the
    /// accessible name of the board itself. Renumbering must keep each key paired with its own
    /// entry.
    /// </summary>
    public static string LayoutBoard { get { return _area.Text(15); } }
    /// <summary>
    /// The add-task tooltip says that a new task is about the person in view while the person
    /// filter is on. That filter is the one labelled by OnlyPersonInView and OnlyFor at 53 and 54.
    /// </summary>
    public static string AddTaskTip { get { return _area.Text(16); } }
    public static string AddTask { get { return _area.Text(17); } }
    /// <summary>
    /// The tooltip names Enter as the key that opens the selected task for changing or deleting.
    /// EditTask at 29 is the tooltip of the button that does the same.
    /// </summary>
    public static string EditTip { get { return _area.Text(18); } }
    /// <summary>
    /// Headers of the list layout sit at 19 to 21. About at 20 is also used as a label in a task's
    /// details, and Changed at 21 heads the column of last-change times.
    /// </summary>
    public static string ColumnTask { get { return _area.Text(19); } }
    public static string About { get { return _area.Text(20); } }
    public static string ColumnChanged { get { return _area.Text(21); } }
    public static string Tasks { get { return _area.Text(22); } }
    /// <summary>
    /// Three texts mark a task that was made from a gap which has since been filled. LooksResolved
    /// at 23 is the short mark. LooksResolvedTip at 24 and LooksResolvedHint at 30 have the same
    /// sentence, the tip without a final stop and the hint with one.
    /// </summary>
    public static string LooksResolved { get { return _area.Text(23); } }
    public static string LooksResolvedTip { get { return _area.Text(24); } }
    /// <summary>
    /// These texts belong to the board layout: its accessible name, the high-priority mark on a
    /// card, and the text shown in a status column with no cards.
    /// </summary>
    public static string Board { get { return _area.Text(25); } }
    public static string HighPriority { get { return _area.Text(26); } }
    public static string NothingHere { get { return _area.Text(27); } }
    /// <summary>
    /// Shown in the details area while no task is selected. EditTask follows it as the tooltip of
    /// the button that opens the selected task in the editor.
    /// </summary>
    public static string SelectTask { get { return _area.Text(28); } }
    public static string EditTask { get { return _area.Text(29); } }
    public static string LooksResolvedHint { get { return _area.Text(30); } }
    /// <summary>
    /// MarkDoneTip and MarkDone go with the quick way to close a task. Resolution and SettledBy
    /// label what was found and the citation where the answer was found.
    /// </summary>
    public static string MarkDoneTip { get { return _area.Text(31); } }
    public static string MarkDone { get { return _area.Text(32); } }
    public static string Resolution { get { return _area.Text(33); } }
    public static string SettledBy { get { return _area.Text(34); } }
    /// <summary>
    /// Takes the display name of a linked person as the only argument, filling {name} in "Open
    /// {name}". The result is the accessible name of the link to that person.
    /// </summary>
    public static string OpenLink(object name) { return _area.Format(35, [name]); }
    /// <summary>
    /// Shown when a task links to no record. NotLinkedYet at 74 is a near twin that adds "yet", and
    /// it belongs with the list of records a task is about.
    /// </summary>
    public static string NotLinkedInTree { get { return _area.Text(36); } }
    /// <summary>
    /// Texts for a task's notes. AddNote is both a button and the title of the dialog it opens.
    /// EditNote is given the note's title, or its kind when it has no title.
    /// </summary>
    public static string AddNoteTip { get { return _area.Text(37); } }
    public static string AddNote { get { return _area.Text(38); } }
    public static string EditNote(object note) { return _area.Format(39, [note]); }
    public static string NoNotes { get { return _area.Text(40); } }
    /// <summary>
    /// The copy-note dialog uses indices 41 to 48. CopyNoteName takes a note's title or kind, and
    /// CopyNoteTitle takes a lower-case kind such as "analysis". CopyNoteNone is for when no other
    /// task exists, while CopyNoteNoMatch is for when tasks exist but the search hides them all.
    /// </summary>
    public static string CopyNoteTip { get { return _area.Text(41); } }
    public static string CopyNoteName(object note) { return _area.Format(42, [note]); }
    public static string CopyNoteTitle(object kind) { return _area.Format(43, [kind]); }
    /// <summary>
    /// CopyNoteHelp tells the user that a copy is a separate note, so editing one does not change
    /// the other. CopyNoteConfirm labels the button that does the copying.
    /// </summary>
    public static string CopyNoteHelp { get { return _area.Text(44); } }
    public static string CopyNoteTasks { get { return _area.Text(45); } }
    public static string CopyNoteNone { get { return _area.Text(46); } }
    public static string CopyNoteNoMatch { get { return _area.Text(47); } }
    public static string CopyNoteConfirm { get { return _area.Text(48); } }
    /// <summary>
    /// Heading fills {count}, so 12 gives "Research tasks (12)". HeadingFiltered takes shown before
    /// count, so 3 shown of 12 reads "Research tasks (3 of 12)". Passing them the other way round
    /// would swap the figures.
    /// </summary>
    public static string Heading(object count) { return _area.Format(49, [count]); }
    public static string HeadingFiltered(object shown, object count) { return _area.Format(50, [shown, count]); }
    /// <summary>
    /// Two empty-list texts. EmptyNone is for when there are no tasks at all. EmptyFilters is for
    /// when tasks exist but the filters hide every one.
    /// </summary>
    public static string EmptyNone { get { return _area.Text(51); } }
    public static string EmptyFilters { get { return _area.Text(52); } }
    /// <summary>
    /// The person filter. OnlyPersonInView is its plain label, and OnlyFor names the persons.
    /// OnlyForDisabledTip explains how to turn the filter on: open a person in this tab or beside
    /// it in split view.
    /// </summary>
    public static string OnlyPersonInView { get { return _area.Text(53); } }
    /// <summary>
    /// names arrives as one string that is already joined. The entry's note says the names are
    /// joined with "and", which is what AndJoin at 85 produces.
    /// </summary>
    public static string OnlyFor(object names) { return _area.Format(54, [names]); }
    public static string OnlyForTip { get { return _area.Text(55); } }
    public static string OnlyForDisabledTip { get { return _area.Text(56); } }
    /// <summary>
    /// Board column heading, with status first and count second: "Done" and 4 give "Done (4)".
    /// </summary>
    public static string ColumnHeading(object status, object count) { return _area.Format(57, [status, count]); }
    /// <summary>
    /// The only accessor that takes a long, and the only entry built with TextEntry.Plural. That
    /// entry holds a singular form, "Also on {count} other record", and a plural form, "Also on
    /// {count} other records", both with the single placeholder count. The singular wording fits a
    /// count of 1 and the plural fits 3.
    /// </summary>
    public static string NoteShared(long count) { return _area.Format(58, [count]); }
    /// <summary>
    /// The three date lines under a task's title all take the added day first. DatesCancelled and
    /// DatesDone name their second placeholder closed, and DatesChanged names it changed. The
    /// English wording ties the first two to the Cancelled and Done statuses.
    /// </summary>
    public static string DatesCancelled(object added, object closed) { return _area.Format(59, [added, closed]); }
    public static string DatesDone(object added, object closed) { return _area.Format(60, [added, closed]); }
    public static string DatesChanged(object added, object changed) { return _area.Format(61, [added, changed]); }
    /// <summary>
    /// Hint texts inside the editor's title, description and resolution fields. The description
    /// hint lists what a task description can hold: where to look, what is known and what would
    /// settle it.
    /// </summary>
    public static string TitlePlaceholder { get { return _area.Text(62); } }
    public static string DescriptionPlaceholder { get { return _area.Text(63); } }
    public static string ResolutionPlaceholder { get { return _area.Text(64); } }
    /// <summary>
    /// Choosing the citation that settled a task happens in steps, with texts at 65 to 71. The user
    /// searches sources by title, picks from the matching sources, then picks one of that source's
    /// citations. A chosen citation can be removed again.
    /// </summary>
    public static string RemoveCitationTip { get { return _area.Text(65); } }
    public static string RemoveCitation { get { return _area.Text(66); } }
    public static string ChooseCitationTip { get { return _area.Text(67); } }
    public static string ChooseCitation { get { return _area.Text(68); } }
    public static string FindSettledSource { get { return _area.Text(69); } }
    public static string MatchingSources { get { return _area.Text(70); } }
    public static string SourceCitations { get { return _area.Text(71); } }
    /// <summary>
    /// LinksName is the accessible name of the list of records a task is about. RemoveLinkName
    /// takes the display text of one record and names its remove button.
    /// </summary>
    public static string LinksName { get { return _area.Text(72); } }
    public static string RemoveLinkName(object name) { return _area.Format(73, [name]); }
    public static string NotLinkedYet { get { return _area.Text(74); } }
    /// <summary>
    /// Linking a task to records: a person is found by name and a source by title. FindSource and
    /// FindPerson are the accessible names of the two search boxes.
    /// </summary>
    public static string LinkPersonTip { get { return _area.Text(75); } }
    public static string LinkSourceTip { get { return _area.Text(76); } }
    public static string FindSource { get { return _area.Text(77); } }
    public static string FindPerson { get { return _area.Text(78); } }
    /// <summary>
    /// Takes a source's title. The message tells the user to cite the source from the fact it
    /// supports before it can be chosen here.
    /// </summary>
    public static string NoCitations(object source) { return _area.Format(79, [source]); }
    /// <summary>
    /// KindParents labels a parent-child link among the records a task is about. ParentsOf at 84
    /// builds the full text for such a link from the child's name.
    /// </summary>
    public static string KindParents { get { return _area.Text(80); } }
    /// <summary>
    /// Stands in for a person whose name could not be read, wherever a task lists what it is about.
    /// </summary>
    public static string UnknownPerson { get { return _area.Text(82); } }
    /// <summary>
    /// Takes the event type first and the persons second. The persons come as one string, for
    /// example joined with AndJoin, so a baptism of two people reads "Baptism of A and B".
    /// </summary>
    public static string EventOf(object type, object persons) { return _area.Format(83, [type, persons]); }
    public static string ParentsOf(object name) { return _area.Format(84, [name]); }
    /// <summary>
    /// Joins only two items. Its note says a longer list is joined again, so three names A, B and C
    /// become AndJoin(AndJoin(A, B), C), which reads "A and B and C".
    /// </summary>
    public static string AndJoin(object first, object second) { return _area.Format(85, [first, second]); }
    /// <summary>
    /// Short labels for what is missing, at 86 to 92. The task titles at 111 to 117 (TitleBirthDate
    /// through TitlePartner) come in the same order, so each gap sits 25 indices before its title.
    /// </summary>
    public static string GapBirthDate { get { return _area.Text(86); } }
    public static string GapBirthPlace { get { return _area.Text(87); } }
    public static string GapFather { get { return _area.Text(88); } }
    public static string GapMother { get { return _area.Text(89); } }
    public static string GapDeathDate { get { return _area.Text(90); } }
    public static string GapDeathPlace { get { return _area.Text(91); } }
    public static string GapPartner { get { return _area.Text(92); } }
    /// <summary>
    /// Takes a source's title. The entry's note gives a census as the kind of source a person
    /// should be found in.
    /// </summary>
    public static string GapLookIn(object source) { return _area.Format(93, [source]); }
    /// <summary>
    /// These three take a lower-case event text, which may carry its year. EventYear at 97 builds
    /// that event text.
    /// </summary>
    public static string GapDateOf(object @event) { return _area.Format(94, [@event]); }
    public static string GapPlaceOf(object @event) { return _area.Format(95, [@event]); }
    public static string GapSourceFor(object @event) { return _area.Format(96, [@event]); }
    /// <summary>
    /// Puts the lower-case event before the year: "census" and 1865 give "census, 1865". Passing
    /// that to GapSourceFor gives "Source for the census, 1865".
    /// </summary>
    public static string EventYear(object @event, object year) { return _area.Format(97, [@event, year]); }
    /// <summary>
    /// Task titles made from an empty or incomplete field, at 98 to 105. Each plain form takes only
    /// the person's name. The matching "Of" form takes a lower-case event before the name, so
    /// FieldDateOf with "burial" reads "Find the date of the burial of" followed by the name.
    /// </summary>
    public static string FieldDate(object name) { return _area.Format(98, [name]); }
    public static string FieldDateOf(object @event, object name) { return _area.Format(99, [@event, name]); }
    public static string FieldExactDate(object name) { return _area.Format(100, [name]); }
    public static string FieldExactDateOf(object @event, object name) { return _area.Format(101, [@event, name]); }
    public static string FieldPlace(object name) { return _area.Format(102, [name]); }
    public static string FieldPlaceOf(object @event, object name) { return _area.Format(103, [@event, name]); }
    public static string FieldIdentifyPlace(object name) { return _area.Format(104, [name]); }
    public static string FieldIdentifyPlaceOf(object @event, object name) { return _area.Format(105, [@event, name]); }
    /// <summary>
    /// FieldValue takes only the name. FieldValueOf takes a lower-case fact type such as
    /// "occupation" first, giving "Find the occupation of" followed by the name.
    /// </summary>
    public static string FieldValue(object name) { return _area.Format(106, [name]); }
    public static string FieldValueOf(object fact, object name) { return _area.Format(107, [fact, name]); }
    /// <summary>
    /// Name fields get their own titles: the given names or the surname of the person passed.
    /// </summary>
    public static string FieldGivenNames(object name) { return _area.Format(108, [name]); }
    public static string FieldSurname(object name) { return _area.Format(109, [name]); }
    /// <summary>
    /// Text for a task's description. Per its note, it records what the field held when the task
    /// was made, as "Recorded now:" followed by that value.
    /// </summary>
    public static string FieldDescription(object value) { return _area.Format(110, [value]); }
    /// <summary>
    /// Titles of tasks made from the gap suggestions. Each takes the person's name and lines up, in
    /// order, with the Gap labels.
    /// </summary>
    public static string TitleBirthDate(object name) { return _area.Format(111, [name]); }
    public static string TitleBirthPlace(object name) { return _area.Format(112, [name]); }
    public static string TitleFather(object name) { return _area.Format(113, [name]); }
    public static string TitleMother(object name) { return _area.Format(114, [name]); }
    public static string TitleDeathDate(object name) { return _area.Format(115, [name]); }
    public static string TitleDeathPlace(object name) { return _area.Format(116, [name]); }
    public static string TitlePartner(object name) { return _area.Format(117, [name]); }
    /// <summary>
    /// The person's name comes first and the source second, for "Find {name} in {source}".
    /// </summary>
    public static string TitleFindIn(object name, object source) { return _area.Format(118, [name, source]); }
    /// <summary>
    /// TitleSource takes the event and the name. TitleSourceYear also takes the year as a third
    /// argument and adds ", {year}" at the end.
    /// </summary>
    public static string TitleSource(object @event, object name) { return _area.Format(119, [@event, name]); }
    public static string TitleSourceYear(object @event, object name, object year) { return _area.Format(120, [@event, name, year]); }
    public static string SourceOfYear(object year) { return _area.Format(121, [year]); }
    public static string TheSource { get { return _area.Text(122); } }
    /// <summary>
    /// Titles of the task editor and the delete prompt. DeleteMessage takes the task's title and
    /// says the records the task is about are kept.
    /// </summary>
    public static string AddTitle { get { return _area.Text(123); } }
    public static string EditTitle { get { return _area.Text(124); } }
    public static string DeleteTitle { get { return _area.Text(125); } }
    public static string DeleteMessage(object title) { return _area.Format(126, [title]); }
    /// <summary>
    /// Error headings at 127 to 137, one for each operation on tasks, suggestions, notes and
    /// citations that can fail.
    /// </summary>
    public static string ErrorAdd { get { return _area.Text(127); } }
    public static string ErrorOpen { get { return _area.Text(128); } }
    public static string ErrorSave { get { return _area.Text(129); } }
    public static string ErrorDelete { get { return _area.Text(130); } }
    public static string ErrorChange { get { return _area.Text(131); } }
    public static string ErrorDismiss { get { return _area.Text(132); } }
    public static string ErrorNoteAdd { get { return _area.Text(133); } }
    public static string ErrorNoteSave { get { return _area.Text(134); } }
    public static string ErrorNoteDelete { get { return _area.Text(135); } }
    public static string ErrorNoteCopy { get { return _area.Text(136); } }
    public static string ErrorCitations { get { return _area.Text(137); } }
    /// <summary>
    /// Titles of the note dialogs, each taking a lower-case note kind. "Remove" takes the note off
    /// this task only. "Delete" deletes the note itself.
    /// </summary>
    public static string EditNoteTitle(object kind) { return _area.Format(138, [kind]); }
    public static string RemoveNoteTitle(object kind) { return _area.Format(139, [kind]); }
    public static string DeleteNoteTitle(object kind) { return _area.Format(140, [kind]); }
    /// <summary>
    /// RemoveNoteMessage and DeleteNoteMessage both take the kind first and the task's title
    /// second. The remove text says the other records the note is on keep it.
    /// </summary>
    public static string RemoveNoteMessage(object kind, object task) { return _area.Format(141, [kind, task]); }
    public static string DeleteNoteMessage(object kind, object task) { return _area.Format(142, [kind, task]); }
    /// <summary>
    /// Tooltips inside an incomplete field. FieldTipAdd is for when no task exists yet.
    /// FieldTipResolved and FieldTipOpen take the title and a lower-case status, so "Find the birth
    /// date of" a person with "in progress" ends with "(in progress). Click to open it."
    /// </summary>
    public static string FieldTipAdd(object title) { return _area.Format(143, [title]); }
    public static string FieldTipResolved(object title, object status) { return _area.Format(144, [title, status]); }
    public static string FieldTipOpen(object title, object status) { return _area.Format(145, [title, status]); }
    /// <summary>
    /// Errors at 146 to 151 cover records deleted in the meantime, a task that already exists for
    /// the same thing, and a task saved with no title.
    /// </summary>
    public static string ErrorPersonGone { get { return _area.Text(146); } }
    public static string ErrorTaskExists { get { return _area.Text(147); } }
    public static string ErrorRecordGone { get { return _area.Text(148); } }
    public static string ErrorCitationGone { get { return _area.Text(149); } }
    public static string ErrorTaskGone { get { return _area.Text(150); } }
    public static string ErrorNoTitle { get { return _area.Text(151); } }
    /// <summary>
    /// Filled once, when the class is first initialized, and read by every accessor above; it is
    /// internal, so other code in the assembly can use it too. The key names and the entries are
    /// positional twins, so the key at position n and the entry at position n belong together. Each
    /// entry with placeholders lists their names in the order its accessor passes the arguments.
    /// </summary>
    internal static readonly TextArea _area = new(
        "Research",
        new[] { "StatusTodo", "StatusInProgress", "StatusWaiting", "StatusDone", "StatusCancelled", "PriorityHigh", "PriorityMedium", "PriorityLow", "CensusTitle", "Search", "SearchPlaceholder", "Statuses", "Priorities", "ShowAs", "LayoutList", "LayoutBoard", "AddTaskTip", "AddTask", "EditTip", "ColumnTask", "About", "ColumnChanged", "Tasks", "LooksResolved", "LooksResolvedTip", "Board", "HighPriority", "NothingHere", "SelectTask", "EditTask", "LooksResolvedHint", "MarkDoneTip", "MarkDone", "Resolution", "SettledBy", "OpenLink", "NotLinkedInTree", "AddNoteTip", "AddNote", "EditNote", "NoNotes", "CopyNoteTip", "CopyNoteName", "CopyNoteTitle", "CopyNoteHelp", "CopyNoteTasks", "CopyNoteNone", "CopyNoteNoMatch", "CopyNoteConfirm", "Heading", "HeadingFiltered", "EmptyNone", "EmptyFilters", "OnlyPersonInView", "OnlyFor", "OnlyForTip", "OnlyForDisabledTip", "ColumnHeading", "NoteShared", "DatesCancelled", "DatesDone", "DatesChanged", "TitlePlaceholder", "DescriptionPlaceholder", "ResolutionPlaceholder", "RemoveCitationTip", "RemoveCitation", "ChooseCitationTip", "ChooseCitation", "FindSettledSource", "MatchingSources", "SourceCitations", "LinksName", "RemoveLinkName", "NotLinkedYet", "LinkPersonTip", "LinkSourceTip", "FindSource", "FindPerson", "NoCitations", "KindParents", "KindFact", "UnknownPerson", "EventOf", "ParentsOf", "AndJoin", "GapBirthDate", "GapBirthPlace", "GapFather", "GapMother", "GapDeathDate", "GapDeathPlace", "GapPartner", "GapLookIn", "GapDateOf", "GapPlaceOf", "GapSourceFor", "EventYear", "FieldDate", "FieldDateOf", "FieldExactDate", "FieldExactDateOf", "FieldPlace", "FieldPlaceOf", "FieldIdentifyPlace", "FieldIdentifyPlaceOf", "FieldValue", "FieldValueOf", "FieldGivenNames", "FieldSurname", "FieldDescription", "TitleBirthDate", "TitleBirthPlace", "TitleFather", "TitleMother", "TitleDeathDate", "TitleDeathPlace", "TitlePartner", "TitleFindIn", "TitleSource", "TitleSourceYear", "SourceOfYear", "TheSource", "AddTitle", "EditTitle", "DeleteTitle", "DeleteMessage", "ErrorAdd", "ErrorOpen", "ErrorSave", "ErrorDelete", "ErrorChange", "ErrorDismiss", "ErrorNoteAdd", "ErrorNoteSave", "ErrorNoteDelete", "ErrorNoteCopy", "ErrorCitations", "EditNoteTitle", "RemoveNoteTitle", "DeleteNoteTitle", "RemoveNoteMessage", "DeleteNoteMessage", "FieldTipAdd", "FieldTipResolved", "FieldTipOpen", "ErrorPersonGone", "ErrorTaskExists", "ErrorRecordGone", "ErrorCitationGone", "ErrorTaskGone", "ErrorNoTitle" },
        new TextEntry[]
        {
            new TextEntry("To do") { Note = "A research task's status." },
            new TextEntry("In progress") { Note = "A research task's status." },
            new TextEntry("Waiting") { Note = "A research task's status: waiting on someone else, such as a reply from an archive." },
            new TextEntry("Done") { Note = "A research task's status." },
            new TextEntry("Cancelled") { Note = "A research task's status." },
            new TextEntry("High") { Note = "A research task's priority." },
            new TextEntry("Medium") { Note = "A research task's priority." },
            new TextEntry("Low") { Note = "A research task's priority." },
            new TextEntry("{year} census, {country}", new[] { "year", "country" }) { Note = "A census known only from census events in the tree: the year and the country it was taken in." },
            new TextEntry("Search") { Note = "Accessible name of the search box on the Research page." },
            new TextEntry("Search tasks…"),
            new TextEntry("Statuses") { Note = "Accessible name of the status filters." },
            new TextEntry("Priorities") { Note = "Accessible name of the priority filters." },
            new TextEntry("Show the tasks as") { Note = "Accessible name of the choice between List and Board." },
            new TextEntry("List") { Note = "Show research tasks as a list." },
            new TextEntry("Board") { Note = "Show research tasks as a board with a column per status." },
            new TextEntry("Add a research task. With the person filter on, it is about the person in view."),
            new TextEntry("Add task"),
            new TextEntry("Change the selected task, or delete it (Enter)"),
            new TextEntry("Task") { Note = "Column header in the list of research tasks." },
            new TextEntry("About") { Note = "What a research task is about (the persons, events, sources it is linked to): a column header and a label." },
            new TextEntry("Changed") { Note = "Column header: when a research task was last changed." },
            new TextEntry("Research tasks") { Note = "Accessible name of the list of research tasks." },
            new TextEntry("Looks resolved") { Note = "A mark on a task made from a gap that is filled since." },
            new TextEntry("What this task was to find is recorded now"),
            new TextEntry("Research task board") { Note = "Accessible name of the board." },
            new TextEntry("High priority") { Note = "A mark on a card of the board." },
            new TextEntry("Nothing here.") { Note = "In an empty column of the board." },
            new TextEntry("Select a task to see its details."),
            new TextEntry("Edit the task") { Note = "Tooltip of the button that opens the selected task in the editor." },
            new TextEntry("What this task was to find is recorded now."),
            new TextEntry("Mark the task done"),
            new TextEntry("Mark done"),
            new TextEntry("Resolution") { Note = "What was found or concluded when a research task was worked on." },
            new TextEntry("Settled by") { Note = "Label: the citation where a research task's answer was found." },
            new TextEntry("Open {name}", new[] { "name" }) { Note = "Accessible name of a link that opens the person a task is about." },
            new TextEntry("Not linked to anything in the tree."),
            new TextEntry("Add a note to this task"),
            new TextEntry("Add note") { Note = "A button, and the title of the dialog it opens." },
            new TextEntry("Edit {note}", new[] { "note" }) { Note = "Accessible name of a note's title in a task's details; note is its title or kind." },
            new TextEntry("No notes yet."),
            new TextEntry("Copy to another task") { Note = "Tooltip of the button beside a note in a task's details." },
            new TextEntry("Copy {note} to another task", new[] { "note" }) { Note = "Accessible name of that button; note is the note's title or kind." },
            new TextEntry("Copy {kind} to a task", new[] { "kind" }) { Note = "Title of the dialog; kind is a kind of note in lower case (research note, analysis)." },
            new TextEntry("The copy is a note of its own: changing one does not change the other."),
            new TextEntry("Tasks") { Note = "Accessible name of the list of tasks to copy a note to." },
            new TextEntry("There are no other tasks to copy it to."),
            new TextEntry("No task matches."),
            new TextEntry("Copy") { Note = "The button that copies a note to the task chosen." },
            new TextEntry("Research tasks ({count})", new[] { "count" }) { Note = "Heading of the Research page." },
            new TextEntry("Research tasks ({shown} of {count})", new[] { "shown", "count" }) { Note = "Heading of the Research page while filtered." },
            new TextEntry("No research tasks yet. Add what you want to find out, or make tasks of the suggestions on a person's page."),
            new TextEntry("Nothing matches the filters."),
            new TextEntry("Only for the person in view"),
            new TextEntry("Only for {names}", new[] { "names" }) { Note = "A filter: only tasks about the persons in view; names are joined with and." },
            new TextEntry("Only tasks about them: the person, their families and their events"),
            new TextEntry("Open a person in this tab (or beside it in split view) to show only the tasks about them"),
            new TextEntry("{status} ({count})", new[] { "status", "count" }) { Note = "Heading of a column of the board: the status and how many tasks it has." },
            TextEntry.Plural("Also on {count} other record", "Also on {count} other records", new[] { "count" }, "Under a note of a task: how many other records it is on."),
            new TextEntry("Added {added} · cancelled {closed}", new[] { "added", "closed" }) { Note = "Under a task's title: the days it was added and cancelled." },
            new TextEntry("Added {added} · done {closed}", new[] { "added", "closed" }) { Note = "Under a task's title: the days it was added and done." },
            new TextEntry("Added {added} · changed {changed}", new[] { "added", "changed" }) { Note = "Under a task's title: the days it was added and last changed." },
            new TextEntry("Such as: Find Anna's confirmation"),
            new TextEntry("Where to look, what is known already, what would settle it"),
            new TextEntry("What was found or concluded, and where"),
            new TextEntry("Remove the citation"),
            new TextEntry("Remove the citation that settled the task"),
            new TextEntry("The citation where the answer was found"),
            new TextEntry("Choose citation"),
            new TextEntry("Find the source by title") { Note = "Search box for the source of the citation that settled a task." },
            new TextEntry("Matching sources"),
            new TextEntry("The source's citations") { Note = "Accessible name of the list of a source's citations to choose from." },
            new TextEntry("What the task is about") { Note = "Accessible name of the list of records a task is linked to." },
            new TextEntry("Remove {name}", new[] { "name" }) { Note = "Accessible name of the button that removes a record from what a task is about." },
            new TextEntry("Not linked to anything yet."),
            new TextEntry("Link a person, found by name"),
            new TextEntry("Link a source, found by title"),
            new TextEntry("Find a source by title") { Note = "Search box for a source to link a task to." },
            new TextEntry("Find a person by name") { Note = "Search box for a person to link a task to." },
            new TextEntry("{source} has no citations yet. Cite it from the fact it supports first.", new[] { "source" }) { Note = "source is a source's title." },
            new TextEntry("Parents") { Note = "The kind of a record a task is about: a parent-child link." },
            new TextEntry("Fact") { Note = "A research suggestion about a missing fact, as against a missing source." },
            new TextEntry("(unknown)") { Note = "A person whose name could not be read, in what a task is about." },
            new TextEntry("{type} of {persons}", new[] { "type", "persons" }) { Note = "What a task is about: an event (type is its type, Baptism) of persons." },
            new TextEntry("Parents of {name}", new[] { "name" }) { Note = "What a task is about: the link between a child and a parent." },
            new TextEntry("{first} and {second}", new[] { "first", "second" }) { Note = "Joins two names in a list; a longer list is joined again." },
            new TextEntry("Birth date") { Note = "A research suggestion: what is missing." },
            new TextEntry("Birth place") { Note = "A research suggestion: what is missing." },
            new TextEntry("Father") { Note = "A research suggestion: what is missing." },
            new TextEntry("Mother") { Note = "A research suggestion: what is missing." },
            new TextEntry("Death date") { Note = "A research suggestion: what is missing." },
            new TextEntry("Death place") { Note = "A research suggestion: what is missing." },
            new TextEntry("Partner") { Note = "A research suggestion: what is missing." },
            new TextEntry("Look in {source}", new[] { "source" }) { Note = "A research suggestion: a source (a census) the person should be found in." },
            new TextEntry("Date of the {event}", new[] { "event" }) { Note = "A research suggestion: event is an event type in lower case, maybe with its year (census, 1865)." },
            new TextEntry("Place of the {event}", new[] { "event" }) { Note = "A research suggestion: event is an event type in lower case, maybe with its year." },
            new TextEntry("Source for the {event}", new[] { "event" }) { Note = "A research suggestion: event is an event type in lower case, maybe with its year (census, 1865)." },
            new TextEntry("{event}, {year}", new[] { "event", "year" }) { Note = "An event type in lower case with its year: census, 1865." },
            new TextEntry("Find the date of {name}", new[] { "name" }) { Note = "A task's title made from an empty date field; name is the person's." },
            new TextEntry("Find the date of the {event} of {name}", new[] { "event", "name" }) { Note = "event is the event type in lower case (burial); name is the person's." },
            new TextEntry("Find the exact date of {name}", new[] { "name" }),
            new TextEntry("Find the exact date of the {event} of {name}", new[] { "event", "name" }) { Note = "event is the event type in lower case." },
            new TextEntry("Find the place of {name}", new[] { "name" }),
            new TextEntry("Find the place of the {event} of {name}", new[] { "event", "name" }) { Note = "event is the event type in lower case." },
            new TextEntry("Identify the place of {name}", new[] { "name" }),
            new TextEntry("Identify the place of the {event} of {name}", new[] { "event", "name" }) { Note = "event is the event type in lower case." },
            new TextEntry("Find the value of {name}", new[] { "name" }),
            new TextEntry("Find the {fact} of {name}", new[] { "fact", "name" }) { Note = "fact is a fact's type in lower case (occupation)." },
            new TextEntry("Find the given names of {name}", new[] { "name" }),
            new TextEntry("Find the surname of {name}", new[] { "name" }),
            new TextEntry("Recorded now: {value}", new[] { "value" }) { Note = "A task's description: what the field held when the task was made." },
            new TextEntry("Find the birth date of {name}", new[] { "name" }),
            new TextEntry("Find the birth place of {name}", new[] { "name" }),
            new TextEntry("Find the father of {name}", new[] { "name" }),
            new TextEntry("Find the mother of {name}", new[] { "name" }),
            new TextEntry("Find the death date of {name}", new[] { "name" }),
            new TextEntry("Find the death place of {name}", new[] { "name" }),
            new TextEntry("Find a partner of {name}", new[] { "name" }),
            new TextEntry("Find {name} in {source}", new[] { "name", "source" }) { Note = "source is a source's title, such as a census." },
            new TextEntry("Find a source for the {event} of {name}", new[] { "event", "name" }) { Note = "event is an event type in lower case." },
            new TextEntry("Find a source for the {event} of {name}, {year}", new[] { "event", "name", "year" }) { Note = "event is an event type in lower case." },
            new TextEntry("the source of {year}", new[] { "year" }) { Note = "A source without a title, by the year it covers, in a sentence." },
            new TextEntry("the source") { Note = "A source without a title or year, in a sentence." },
            new TextEntry("Add research task"),
            new TextEntry("Edit research task"),
            new TextEntry("Delete research task?"),
            new TextEntry("{title} will be deleted. The records it is about stay.", new[] { "title" }) { Note = "title is the research task's title." },
            new TextEntry("The task could not be added"),
            new TextEntry("The task could not be opened"),
            new TextEntry("The task could not be saved"),
            new TextEntry("The task could not be deleted"),
            new TextEntry("The task could not be changed"),
            new TextEntry("The suggestion could not be dismissed"),
            new TextEntry("The note could not be added"),
            new TextEntry("The note could not be saved"),
            new TextEntry("The note could not be deleted"),
            new TextEntry("The note could not be copied"),
            new TextEntry("The citations could not be read"),
            new TextEntry("Edit {kind}", new[] { "kind" }) { Note = "kind is a kind of note in lower case (research note, analysis)." },
            new TextEntry("Remove {kind} from the task?", new[] { "kind" }) { Note = "kind is a kind of note in lower case." },
            new TextEntry("Delete {kind}?", new[] { "kind" }) { Note = "kind is a kind of note in lower case." },
            new TextEntry("The {kind} will be removed from {task}. The other records it is on keep it.", new[] { "kind", "task" }) { Note = "kind is a kind of note in lower case; task is the task's title." },
            new TextEntry("The {kind} of {task} will be deleted.", new[] { "kind", "task" }) { Note = "kind is a kind of note in lower case; task is the task's title." },
            new TextEntry("Add a research task: {title}", new[] { "title" }) { Note = "Tooltip of the button inside an incomplete field; title is the task it makes." },
            new TextEntry("Research task: {title} ({status}). This looks resolved: open it to close it.", new[] { "title", "status" }) { Note = "status is the task's status in lower case." },
            new TextEntry("Research task: {title} ({status}). Click to open it.", new[] { "title", "status" }) { Note = "status is the task's status in lower case." },
            new TextEntry("This person is not in the database. They may have been deleted."),
            new TextEntry("There is a research task for this already."),
            new TextEntry("A record the task is about is not in the database. It may have been deleted."),
            new TextEntry("The citation that settled the task is not in the database. It may have been deleted."),
            new TextEntry("This research task is not in the database. It may have been deleted."),
            new TextEntry("A research task needs a title: what is to be found out."),
        });
}
