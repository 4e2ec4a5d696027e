/*
 * Supplies the texts of the Sources page through one TextArea named "Sources". Each static member
 * passes a fixed number to that area: Text for fixed strings, and Format for texts with
 * placeholders, with the arguments after the number. The number is the member's position both in
 * the key list and in the default English entry list of _area, so members, keys and entries have
 * to stay in the same order. The class keeps no state of its own. Each read asks _area again, and
 * _area is built by its static initializer before any member can reach it.
 */
namespace Solnolio.Core.Localization.Texts
{
    /// <summary>The texts of the Sources page: its lists, filters, details, dialogs and messages.</summary>
    public static class Sources
    {
        /// <summary>
        /// Indices 0 to 3 name the four lists in the order sources, citations, repositories,
        /// collections. The Search, Select and NoYet groups below repeat that same order.
        /// </summary>
        public static string ViewSources => _area.Text(0);
        public static string ViewCitations => _area.Text(1);
        public static string ViewRepositories => _area.Text(2);
        public static string ViewCollections => _area.Text(3);
        /// <summary>
        /// Format fills entry 4, "{list} ({count})", with list and count in the order of the
        /// entry's placeholder names. List "Sources" and count 12 give "Sources (12)". count is
        /// typed object because the entry has one form; only members whose entries are plural take
        /// a long count.
        /// </summary>
        public static string Heading(object list, object count) => _area.Format(4, list, count);
        /// <summary>
        /// Entry 5 adds shown before count, so list "Citations", shown 3 and count 40 give
        /// "Citations (3 of 40)". The caller chooses between this and Heading, and nothing here
        /// checks that shown is no larger than count.
        /// </summary>
        public static string HeadingFiltered(object list, object shown, object count) => _area.Format(5, list, shown, count);
        /// <summary>
        /// Indices 6 to 11 are filter choices. AllRepositories and AllCollections mean no
        /// filtering. NoRepository, InNoCollection and NoType pick the sources that lack a
        /// repository, a collection or a type.
        /// </summary>
        public static string AllRepositories => _area.Text(6);
        public static string NoRepository => _area.Text(7);
        public static string AllCollections => _area.Text(8);
        /// <summary>
        /// AllSources belongs to the source filter of the citations list, not to the sources list,
        /// as its entry's note says.
        /// </summary>
        public static string AllSources => _area.Text(9);
        public static string InNoCollection => _area.Text(10);
        public static string NoType => _area.Text(11);
        /// <summary>
        /// Indices 12 to 18 are plain texts with no note. Sources, repositories and collections
        /// each get an Add and an Edit text here, while citations get only AddCitation. The
        /// citation editing texts come later, as EditTheCitation and EditCitationNamed.
        /// </summary>
        public static string AddSource => _area.Text(12);
        public static string AddCitation => _area.Text(13);
        public static string AddRepository => _area.Text(14);
        public static string AddCollection => _area.Text(15);
        public static string EditSource => _area.Text(16);
        public static string EditRepository => _area.Text(17);
        public static string EditCollection => _area.Text(18);
        /// <summary>
        /// The search placeholders at 19 to 22 end in the single ellipsis character (…), not three
        /// dots, as do the export choices at 108 to 112 and FromAFile at 148.
        /// </summary>
        public static string SearchSources => _area.Text(19);
        public static string SearchCitations => _area.Text(20);
        public static string SearchRepositories => _area.Text(21);
        public static string SearchCollections => _area.Text(22);
        /// <summary>
        /// Indices 23 to 26 fill the details pane while nothing is selected, one per list and in
        /// the same order as the list names at 0 to 3.
        /// </summary>
        public static string SelectSource => _area.Text(23);
        public static string SelectCitation => _area.Text(24);
        public static string SelectRepository => _area.Text(25);
        public static string SelectCollection => _area.Text(26);
        /// <summary>
        /// Indices 27 to 30 are the empty-list texts, one per list in the same order.
        /// NothingMatches at 31 is a single text for all four lists when the filters leave nothing,
        /// not one per list.
        /// </summary>
        public static string NoSourcesYet => _area.Text(27);
        public static string NoCitationsYet => _area.Text(28);
        public static string NoRepositoriesYet => _area.Text(29);
        public static string NoCollectionsYet => _area.Text(30);
        public static string NothingMatches => _area.Text(31);
        /// <summary>
        /// Entry 32, "{source}, {page}", joins a source title and a page. Source "Parish register"
        /// and page "p. 12" give "Parish register, p. 12". The arguments go source first, then
        /// page, as in the placeholder names.
        /// </summary>
        public static string CitationName(object source, object page) => _area.Format(32, source, page);
        /// <summary>
        /// YearOfRecord labels the year filter of citations and YearsCovered the year filter of
        /// sources. From and To at 139 and 140 label the two ends of such a filter.
        /// </summary>
        public static string YearOfRecord => _area.Text(33);
        public static string YearsCovered => _area.Text(34);
        /// <summary>
        /// OnlyPersonInView is the person filter's label while no person is open in the tab.
        /// OnlyFor takes over once a person is open, with that person's name.
        /// </summary>
        public static string OnlyPersonInView => _area.Text(35);
        /// <summary>
        /// names is one string built by the caller: a single name, or two names joined by NamesAnd.
        /// For example, NamesAnd("X", "Y") gives "X and Y", and OnlyFor of that gives "Only for X
        /// and Y".
        /// </summary>
        public static string OnlyFor(object names) => _area.Format(36, names);
        /// <summary>
        /// first and second are passed in placeholder order. The entry's note allows first to be a
        /// list of names already joined, so NamesAnd only ever adds the last "and".
        /// </summary>
        public static string NamesAnd(object first, object second) => _area.Format(37, first, second);
        /// <summary>
        /// The three tips go with the person filter. Entry 38 is for the citations list, 39 for the
        /// sources list, and 40 for when no person is open to filter by.
        /// </summary>
        public static string OnlyPersonsCitationsTip => _area.Text(38);
        public static string OnlyPersonsSourcesTip => _area.Text(39);
        public static string OnlyPersonsNoneTip => _area.Text(40);
        /// <summary>
        /// CopyTip at 41 speaks of the selected source, like the note of the Copy button at 144.
        /// CopySourceTip at 158 speaks of "the source" and has its own key, so the two can be
        /// worded apart.
        /// </summary>
        public static string CopyTip => _area.Text(41);
        /// <summary>
        /// Entry 42 shows some facts followed by a remainder. Facts "Birth of X, Death of X" and
        /// count 3 give "Birth of X, Death of X +3 more". The note makes count the number left
        /// over, not the total, and the entry has a single form, so count is an object.
        /// </summary>
        public static string FactsAndMore(object facts, object count) => _area.Format(42, facts, count);
        public static string UnknownPerson => _area.Text(43);
        /// <summary>
        /// Entry 44 takes an event type, then persons. Type "Birth" and persons "X" give "Birth of
        /// X". FactEvent at 45 is the text for an event that belongs to no one, so it has no "of"
        /// part.
        /// </summary>
        public static string FactEventOf(object type, object persons) => _area.Format(44, type, persons);
        public static string FactEvent => _area.Text(45);
        /// <summary>
        /// FactNameOf and FactParentsOf take only persons. FactAssociation, FactSiblings, FactMedia
        /// and FactNote at 48 to 51 are fixed and name the kind of fact with no persons.
        /// </summary>
        public static string FactNameOf(object persons) => _area.Format(46, persons);
        public static string FactParentsOf(object persons) => _area.Format(47, persons);
        public static string FactAssociation => _area.Text(48);
        public static string FactSiblings => _area.Text(49);
        public static string FactMedia => _area.Text(50);
        public static string FactNote => _area.Text(51);
        /// <summary>
        /// Indices 52 to 57 label citation details, 58 to 64 label source details, and 65 and 66
        /// are phone and email. RecordedAtTheTime and RecordedLater are the two values shown under
        /// FieldRecorded.
        /// </summary>
        public static string FieldInformant => _area.Text(52);
        public static string FieldRecorded => _area.Text(53);
        public static string RecordedAtTheTime => _area.Text(54);
        public static string RecordedLater => _area.Text(55);
        public static string FieldConsulted => _area.Text(56);
        public static string FieldRecordSays => _area.Text(57);
        public static string FieldShortTitle => _area.Text(58);
        public static string FieldAuthor => _area.Text(59);
        public static string FieldClassification => _area.Text(60);
        public static string FieldPublication => _area.Text(61);
        public static string FieldPublisher => _area.Text(62);
        public static string FieldRecords => _area.Text(63);
        public static string FieldAgency => _area.Text(64);
        public static string FieldPhone => _area.Text(65);
        public static string FieldEmail => _area.Text(66);
        /// <summary>
        /// NoPageGiven stands in for a citation that gives no page or entry, which CitationName
        /// would otherwise put after the title.
        /// </summary>
        public static string NoPageGiven => _area.Text(67);
        /// <summary>
        /// FactCount is the first plural entry. TextEntry.Plural takes the one form, the other
        /// form, the placeholder names and a note: here "{count} fact" and "{count} facts". Every
        /// member whose entry is plural takes its count as long, and in each of them count is the
        /// last argument and the last placeholder.
        /// </summary>
        public static string FactCount(long count) => _area.Format(68, count);
        /// <summary>
        /// Indices 69 to 74 are failure messages. The same "could not be" shape repeats for
        /// repositories at 80 to 82, collections at 86 to 88, citations at 92, notes at 98,
        /// censuses at 115, export and import at 121 and 122, and merges at 209.
        /// </summary>
        public static string CitationsNotMerged => _area.Text(69);
        public static string SourceNotCopied => _area.Text(70);
        public static string SourceNotOpened => _area.Text(71);
        public static string SourceNotAdded => _area.Text(72);
        public static string SourceNotSaved => _area.Text(73);
        public static string SourceNotDeleted => _area.Text(74);
        /// <summary>
        /// DeleteSourceTitle is the dialog title. One of the four messages at 76 to 79 goes under
        /// it.
        /// </summary>
        public static string DeleteSourceTitle => _area.Text(75);
        /// <summary>
        /// DeleteSourceMessage is the plain form with no counts. The three members below add
        /// citation and fact counts, and the caller picks which of the four applies.
        /// </summary>
        public static string DeleteSourceMessage(object source) => _area.Format(76, source);
        /// <summary>
        /// In entry 77 count is the number of the source's citations. Its one form names no number,
        /// which suits a count of 1, and count 5 gives "Its 5 citations go too, and the facts lose
        /// them."
        /// </summary>
        public static string DeleteSourceWithCitations(object source, long count) => _area.Format(77, source, count);
        /// <summary>
        /// Per its note, entry 78 is for a source with exactly one citation. Here count is the
        /// number of facts that citation supports, not a number of citations.
        /// </summary>
        public static string DeleteSourceWithCitationFacts(object source, long count) => _area.Format(78, source, count);
        /// <summary>
        /// Entry 79 takes two numbers. citations is an object and more than one per the note, and
        /// only fills text. count, the long last argument, is the number of facts. Citations 3 and
        /// count 7 give "Its 3 citations, which support 7 facts, go too, and the facts lose them."
        /// </summary>
        public static string DeleteSourceWithCitationsFacts(object source, object citations, long count) => _area.Format(79, source, citations, count);
        public static string RepositoryNotAdded => _area.Text(80);
        public static string RepositoryNotSaved => _area.Text(81);
        public static string RepositoryNotDeleted => _area.Text(82);
        /// <summary>
        /// The repository dialog mirrors the source dialog, but with two messages instead of four,
        /// since a repository's deletion counts only the sources held there.
        /// </summary>
        public static string DeleteRepositoryTitle => _area.Text(83);
        public static string DeleteRepositoryMessage(object repository) => _area.Format(84, repository);
        /// <summary>
        /// count is the number of sources held in the repository. The text says those sources stay
        /// and only lose this repository, unlike the source messages, where citations are deleted.
        /// </summary>
        public static string DeleteRepositoryWithSources(object repository, long count) => _area.Format(85, repository, count);
        public static string CollectionNotAdded => _area.Text(86);
        public static string CollectionNotSaved => _area.Text(87);
        public static string CollectionNotDeleted => _area.Text(88);
        public static string DeleteCollectionTitle => _area.Text(89);
        /// <summary>
        /// Entries 90 and 91 put the word "collection" before the name themselves, so the caller
        /// passes the bare collection name.
        /// </summary>
        public static string DeleteCollectionMessage(object collection) => _area.Format(90, collection);
        /// <summary>
        /// In entry 91 count is the number of sources in the collection. Both forms say the sources
        /// stay.
        /// </summary>
        public static string DeleteCollectionWithSources(object collection, long count) => _area.Format(91, collection, count);
        public static string CitationNotOpened => _area.Text(92);
        public static string AddNote => _area.Text(93);
        /// <summary>
        /// Per the note, kind is a note kind in lower case, so "research note" gives "Edit research
        /// note". EditNoteNamed at 166 has the same wording but its note expects a capitalized
        /// kind, for screen readers.
        /// </summary>
        public static string EditNote(object kind) => _area.Format(94, kind);
        public static string DeleteNoteTitle(object kind) => _area.Format(95, kind);
        /// <summary>
        /// Entry 96 is for a note that other records also carry: it is removed from this source and
        /// the others keep it. DeleteNoteMessage at 97 says the note is deleted. Both take kind,
        /// then the source's title.
        /// </summary>
        public static string DeleteSharedNoteMessage(object kind, object source) => _area.Format(96, kind, source);
        public static string DeleteNoteMessage(object kind, object source) => _area.Format(97, kind, source);
        public static string NoteNotSaved => _area.Text(98);
        /// <summary>
        /// NotCitedYet is the tip on a source's citation count when the source has none. The plural
        /// tips at 100 and 101 cover one citation and several.
        /// </summary>
        public static string NotCitedYet => _area.Text(99);
        /// <summary>
        /// Entry 100 is for a source with one citation, so "1 citation" is fixed text and the
        /// plural turns on count, the facts. Count 1 gives "1 citation, supporting 1 fact", and
        /// count 4 gives "1 citation, supporting 4 facts".
        /// </summary>
        public static string OneCitationSupporting(long count) => _area.Format(100, count);
        /// <summary>
        /// With several citations, citations is a plain object argument and count, the facts, comes
        /// last. Citations 3 and count 1 give "3 citations, supporting 1 fact".
        /// </summary>
        public static string CitationsSupporting(object citations, long count) => _area.Format(101, citations, count);
        /// <summary>
        /// Entries 102 and 103 are single-form texts with an object count. Their notes ask for 2 or
        /// more and 4 or more, and nothing in this class checks either range.
        /// </summary>
        public static string IdenticalOneGroup(object count) => _area.Format(102, count);
        public static string IdenticalGroups(object count) => _area.Format(103, count);
        /// <summary>
        /// IdenticalOthers counts the other identical citations of the source. Count 1 gives "1
        /// other citation of this source says exactly the same."
        /// </summary>
        public static string IdenticalOthers(long count) => _area.Format(104, count);
        public static string Supports => _area.Text(105);
        /// <summary>
        /// HoldsSources has no form for zero, so an empty repository takes HoldsNoSources instead.
        /// </summary>
        public static string HoldsNoSources => _area.Text(106);
        public static string HoldsSources(long count) => _area.Format(107, count);
        /// <summary>
        /// Among the export choices at 108 to 112, the selected and shown counts are plural and
        /// ExportAll is fixed. ExportCollectionNamed needs the collection's name, and
        /// ExportCollection is the form without one.
        /// </summary>
        public static string ExportSelected(long count) => _area.Format(108, count);
        public static string ExportShown(long count) => _area.Format(109, count);
        public static string ExportAll => _area.Text(110);
        public static string ExportCollectionNamed(object collection) => _area.Format(111, collection);
        public static string ExportCollection => _area.Text(112);
        /// <summary>
        /// Entry 113 passes country, first, last and count in placeholder order. Three censuses
        /// from 1900 to 1920 give "Norway: 3 censuses, 1900–1920", with an en dash between the
        /// years.
        /// </summary>
        public static string CensusSet(object country, object first, object last, long count) => _area.Format(113, country, first, last, count);
        /// <summary>
        /// CensusSetAdded is the same text with "(added)" at the end, for a country whose censuses
        /// are already in the tree.
        /// </summary>
        public static string CensusSetAdded(object country, object first, object last, long count) => _area.Format(114, country, first, last, count);
        public static string CensusesNotAdded => _area.Text(115);
        public static string CensusesAdded => _area.Text(116);
        /// <summary>
        /// SourcesFileName repeats the wording of ViewSources at 0 but has its own key and entry,
        /// so a file name and a list name can be translated apart.
        /// </summary>
        public static string SourcesFileName => _area.Text(117);
        public static string SourcesExported => _area.Text(118);
        /// <summary>
        /// After an export, SourcesWereExported gives how many sources were written and
        /// PrivateLeftOut how many private ones were left out. Count 1 of the latter gives "1
        /// source marked private was left out."
        /// </summary>
        public static string SourcesWereExported(long count) => _area.Format(119, count);
        public static string PrivateLeftOut(long count) => _area.Format(120, count);
        public static string SourcesNotExported => _area.Text(121);
        public static string SourcesNotImported => _area.Text(122);
        public static string SourcesImported => _area.Text(123);
        /// <summary>
        /// NoSourcesAdded is the text for an import that added nothing, because SourcesAdded has no
        /// zero form. SourcesExisting reports the sources that were already in the tree and left as
        /// they were.
        /// </summary>
        public static string NoSourcesAdded => _area.Text(124);
        public static string SourcesAdded(long count) => _area.Format(125, count);
        public static string RepositoriesAdded(long count) => _area.Format(126, count);
        public static string SourcesExisting(long count) => _area.Format(127, count);
        /// <summary>
        /// NewCollection and NewCollections are a pair the caller chooses between, for one name or
        /// several. Per the note, names is a single comma-separated string, not a list.
        /// </summary>
        public static string NewCollection(object name) => _area.Format(128, name);
        public static string NewCollections(object names) => _area.Format(129, names);
        /// <summary>
        /// PutInCollection and PutInCollections repeat that pair for existing collections, again
        /// taking one name or one comma-separated string.
        /// </summary>
        public static string PutInCollection(object name) => _area.Format(130, name);
        public static string PutInCollections(object names) => _area.Format(131, names);
        /// <summary>
        /// Entries 132 and 133 are the two states of one toggle: show, then collapse.
        /// </summary>
        public static string ShowListsAndFilters => _area.Text(132);
        public static string CollapseListsAndFilters => _area.Text(133);
        /// <summary>
        /// ListShown, Search and SourceTypes are labels for screen readers, per their notes.
        /// SourceType and Collection are the visible filter labels.
        /// </summary>
        public static string ListShown => _area.Text(134);
        public static string Search => _area.Text(135);
        public static string SourceType => _area.Text(136);
        public static string SourceTypes => _area.Text(137);
        public static string Collection => _area.Text(138);
        public static string From => _area.Text(139);
        public static string To => _area.Text(140);
        /// <summary>
        /// CoversYearsFrom and CoversYearsTo are fuller labels for the two ends of the years a
        /// source covers.
        /// </summary>
        public static string CoversYearsFrom => _area.Text(141);
        public static string CoversYearsTo => _area.Text(142);
        /// <summary>
        /// EditTip names the Enter key in its text, so the text has to stay in step with the key
        /// the page binds.
        /// </summary>
        public static string EditTip => _area.Text(143);
        public static string Copy => _area.Text(144);
        /// <summary>
        /// ImportTip names two paths, a file and a country's national censuses. They match the
        /// FromAFile and CensusSources texts at 148 and 147.
        /// </summary>
        public static string ImportTip => _area.Text(145);
        /// <summary>
        /// ExportTip says citations are left out. The result texts at 119 and 120 count only
        /// sources.
        /// </summary>
        public static string ExportTip => _area.Text(146);
        public static string CensusSources => _area.Text(147);
        public static string FromAFile => _area.Text(148);
        /// <summary>
        /// Years and Cited are column headers of the sources list; Where and Facts at 152 and 153
        /// are headers of the citations list. ColumnCitedTip explains Cited, and FactsTip at 175
        /// explains Facts.
        /// </summary>
        public static string ColumnYears => _area.Text(149);
        public static string ColumnCited => _area.Text(150);
        public static string ColumnCitedTip => _area.Text(151);
        public static string ColumnWhere => _area.Text(152);
        public static string ColumnFacts => _area.Text(153);
        /// <summary>
        /// The task texts come in pairs of a tip and a label. The tips say "this source" or "this
        /// citation", the labels "the source" or "the citation".
        /// </summary>
        public static string AddTaskSourceTip => _area.Text(154);
        public static string AddTaskSource => _area.Text(155);
        public static string AddTaskCitationTip => _area.Text(156);
        public static string AddTaskCitation => _area.Text(157);
        public static string CopySourceTip => _area.Text(158);
        public static string CopySource => _area.Text(159);
        /// <summary>
        /// Indices 160 to 164 give one edit text per kind of item. The named forms at 165 and 166
        /// carry a page or a note kind, for screen readers.
        /// </summary>
        public static string EditTheSource => _area.Text(160);
        public static string EditTheCitation => _area.Text(161);
        public static string EditTheRepository => _area.Text(162);
        public static string EditTheCollection => _area.Text(163);
        public static string EditTheNote => _area.Text(164);
        /// <summary>
        /// page is where in the source the citation is, so "p. 12" gives "Edit citation p. 12".
        /// </summary>
        public static string EditCitationNamed(object page) => _area.Format(165, page);
        public static string EditNoteNamed(object kind) => _area.Format(166, kind);
        /// <summary>
        /// title is a source's title, for a link to that source. OpenNamed at 168 takes a web
        /// link's label or address instead.
        /// </summary>
        public static string ShowNamed(object title) => _area.Format(167, title);
        public static string OpenNamed(object link) => _area.Format(168, link);
        /// <summary>
        /// Link and import media each come as a tip followed by a label.
        /// </summary>
        public static string LinkMediaTip => _area.Text(169);
        public static string LinkMedia => _area.Text(170);
        public static string ImportMediaTip => _area.Text(171);
        public static string ImportMedia => _area.Text(172);
        /// <summary>
        /// AddCitationTip, AddACitation, and AddCitation at 13 are three separate wordings under
        /// three keys.
        /// </summary>
        public static string AddCitationTip => _area.Text(173);
        public static string AddACitation => _area.Text(174);
        public static string FactsTip => _area.Text(175);
        /// <summary>
        /// NotCitedYetSentence ends with a full stop and is used in a source's details. NotCitedYet
        /// at 99 is the tip on the count. They differ by that stop and by key.
        /// </summary>
        public static string NotCitedYetSentence => _area.Text(176);
        /// <summary>
        /// MergeTip tells the user that merging identical citations loses nothing and can be
        /// undone. The compare messages at 192, 202 and 204 promise undo too.
        /// </summary>
        public static string MergeTip => _area.Text(177);
        public static string MergeIdentical => _area.Text(178);
        public static string AddANote => _area.Text(179);
        public static string NoNotes => _area.Text(180);
        /// <summary>
        /// SupportsNothing is the text for a citation with no facts. CollectionEmpty at 186 is the
        /// text for a collection with no sources.
        /// </summary>
        public static string SupportsNothing => _area.Text(181);
        /// <summary>
        /// Per its note, ShowThemInList is used in a repository's details. ShowInList at 184 is
        /// shared by a collection's details and a source's details, each with its own tip at 183
        /// and 185.
        /// </summary>
        public static string ShowThemInList => _area.Text(182);
        public static string ShowCollectionSourcesTip => _area.Text(183);
        public static string ShowInList => _area.Text(184);
        public static string ShowSourceCitationsTip => _area.Text(185);
        public static string CollectionEmpty => _area.Text(186);
        /// <summary>
        /// Entry 187 takes an object count, 2 or more per its note, of citations at the same place
        /// in the source that differ in something else. LikelyOthers at 188 is the single-citation
        /// text.
        /// </summary>
        public static string Likely(object count) => _area.Format(187, count);
        public static string LikelyOthers => _area.Text(188);
        /// <summary>
        /// Indices 189 to 200 serve the dialog that compares two citations. The button is
        /// CompareLikely, and its tip is CompareLikelyName.
        /// </summary>
        public static string CompareLikely => _area.Text(189);
        public static string CompareLikelyName => _area.Text(190);
        public static string CompareTitle => _area.Text(191);
        /// <summary>
        /// CompareMessage says that only differing fields are chosen and everything each citation
        /// supports is kept. CompareSame is the text when no field differs.
        /// </summary>
        public static string CompareMessage => _area.Text(192);
        public static string CompareSame => _area.Text(193);
        public static string CompareConfirm => _area.Text(194);
        public static string CompareFirst => _area.Text(195);
        public static string CompareSecond => _area.Text(196);
        /// <summary>
        /// The placeholder of entry 197 carries the N0 format specifier, as does CompareCitations
        /// at 200. No other plural entry here formats its count.
        /// </summary>
        public static string CompareSupports(long count) => _area.Format(197, count);
        /// <summary>
        /// CompareNothing, "(nothing)", stands in for a field that one of the two compared
        /// citations leaves empty.
        /// </summary>
        public static string CompareNothing => _area.Text(198);
        public static string FieldPage => _area.Text(199);
        /// <summary>
        /// Per its note, CompareCitations counts a source's citations when two sources are
        /// compared. The citation compare uses CompareSupports instead.
        /// </summary>
        public static string CompareCitations(long count) => _area.Format(200, count);
        /// <summary>
        /// Indices 201 to 204 give the title and message for merging sources, then for merging
        /// repositories. Each message lists what goes to the merged item.
        /// </summary>
        public static string CompareSourcesTitle => _area.Text(201);
        public static string CompareSourcesMessage => _area.Text(202);
        public static string CompareRepositoriesTitle => _area.Text(203);
        public static string CompareRepositoriesMessage => _area.Text(204);
        /// <summary>
        /// LikelySource takes the other source's title and LikelyRepository the other repository's
        /// name. Each has its own entry, so the grammar of a translation can differ between them.
        /// </summary>
        public static string LikelySource(object title) => _area.Format(205, title);
        public static string LikelyRepository(object name) => _area.Format(206, name);
        /// <summary>
        /// CompareSourceName and CompareRepositoryName are the tips of the compare buttons that
        /// open the dialogs at 201 and 203.
        /// </summary>
        public static string CompareSourceName => _area.Text(207);
        public static string CompareRepositoryName => _area.Text(208);
        /// <summary>
        /// SourcesNotMerged has the last index, 209. A new text goes at 210, with its key and its
        /// entry appended at that same position in both arrays below.
        /// </summary>
        public static string SourcesNotMerged => _area.Text(209);

        /// <summary>
        /// The constructor takes the area name, the keys and the entries, matched by position to
        /// the numbers above: key 68 is "FactCount" and entry 68 is the plural "{count} fact".
        /// Inserting in the middle of either array shifts every later position away from its
        /// member's number, so members, keys and entries must move together. The field is internal,
        /// so other code in the assembly can read it.
        /// </summary>
        internal static readonly TextArea _area = new TextArea("Sources",
            new string[]
            {
                "ViewSources", "ViewCitations", "ViewRepositories", "ViewCollections", "Heading", "HeadingFiltered",
                "AllRepositories", "NoRepository", "AllCollections", "AllSources", "InNoCollection", "NoType",
                "AddSource", "AddCitation", "AddRepository", "AddCollection", "EditSource", "EditRepository",
                "EditCollection", "SearchSources", "SearchCitations", "SearchRepositories", "SearchCollections",
                "SelectSource", "SelectCitation", "SelectRepository", "SelectCollection", "NoSourcesYet",
                "NoCitationsYet", "NoRepositoriesYet", "NoCollectionsYet", "NothingMatches", "CitationName",
                "YearOfRecord", "YearsCovered", "OnlyPersonInView", "OnlyFor", "NamesAnd", "OnlyPersonsCitationsTip",
                "OnlyPersonsSourcesTip", "OnlyPersonsNoneTip", "CopyTip", "FactsAndMore", "UnknownPerson",
                "FactEventOf", "FactEvent", "FactNameOf", "FactParentsOf", "FactAssociation", "FactSiblings",
                "FactMedia", "FactNote", "FieldInformant", "FieldRecorded", "RecordedAtTheTime", "RecordedLater",
                "FieldConsulted", "FieldRecordSays", "FieldShortTitle", "FieldAuthor", "FieldClassification",
                "FieldPublication", "FieldPublisher", "FieldRecords", "FieldAgency", "FieldPhone", "FieldEmail",
                "NoPageGiven", "FactCount", "CitationsNotMerged", "SourceNotCopied", "SourceNotOpened",
                "SourceNotAdded", "SourceNotSaved", "SourceNotDeleted", "DeleteSourceTitle", "DeleteSourceMessage",
                "DeleteSourceWithCitations", "DeleteSourceWithCitationFacts", "DeleteSourceWithCitationsFacts",
                "RepositoryNotAdded", "RepositoryNotSaved", "RepositoryNotDeleted", "DeleteRepositoryTitle",
                "DeleteRepositoryMessage", "DeleteRepositoryWithSources", "CollectionNotAdded", "CollectionNotSaved",
                "CollectionNotDeleted", "DeleteCollectionTitle", "DeleteCollectionMessage",
                "DeleteCollectionWithSources", "CitationNotOpened", "AddNote", "EditNote", "DeleteNoteTitle",
                "DeleteSharedNoteMessage", "DeleteNoteMessage", "NoteNotSaved", "NotCitedYet",
                "OneCitationSupporting", "CitationsSupporting", "IdenticalOneGroup", "IdenticalGroups",
                "IdenticalOthers", "Supports", "HoldsNoSources", "HoldsSources", "ExportSelected", "ExportShown",
                "ExportAll", "ExportCollectionNamed", "ExportCollection", "CensusSet", "CensusSetAdded",
                "CensusesNotAdded", "CensusesAdded", "SourcesFileName", "SourcesExported", "SourcesWereExported",
                "PrivateLeftOut", "SourcesNotExported", "SourcesNotImported", "SourcesImported", "NoSourcesAdded",
                "SourcesAdded", "RepositoriesAdded", "SourcesExisting", "NewCollection", "NewCollections",
                "PutInCollection", "PutInCollections", "ShowListsAndFilters", "CollapseListsAndFilters", "ListShown",
                "Search", "SourceType", "SourceTypes", "Collection", "From", "To", "CoversYearsFrom", "CoversYearsTo",
                "EditTip", "Copy", "ImportTip", "ExportTip", "CensusSources", "FromAFile", "ColumnYears",
                "ColumnCited", "ColumnCitedTip", "ColumnWhere", "ColumnFacts", "AddTaskSourceTip", "AddTaskSource",
                "AddTaskCitationTip", "AddTaskCitation", "CopySourceTip", "CopySource", "EditTheSource",
                "EditTheCitation", "EditTheRepository", "EditTheCollection", "EditTheNote", "EditCitationNamed",
                "EditNoteNamed", "ShowNamed", "OpenNamed", "LinkMediaTip", "LinkMedia", "ImportMediaTip",
                "ImportMedia", "AddCitationTip", "AddACitation", "FactsTip", "NotCitedYetSentence", "MergeTip",
                "MergeIdentical", "AddANote", "NoNotes", "SupportsNothing", "ShowThemInList",
                "ShowCollectionSourcesTip", "ShowInList", "ShowSourceCitationsTip", "CollectionEmpty", "Likely",
                "LikelyOthers", "CompareLikely", "CompareLikelyName", "CompareTitle", "CompareMessage", "CompareSame",
                "CompareConfirm", "CompareFirst", "CompareSecond", "CompareSupports", "CompareNothing", "FieldPage",
                "CompareCitations", "CompareSourcesTitle", "CompareSourcesMessage", "CompareRepositoriesTitle",
                "CompareRepositoriesMessage", "LikelySource", "LikelyRepository", "CompareSourceName",
                "CompareRepositoryName", "SourcesNotMerged"
            },
            new TextEntry[]
            {
                new TextEntry("Sources") { Note = "The list of sources on the Sources page, as a choice and in its heading." },
                new TextEntry("Citations") { Note = "The list of citations on the Sources page, as a choice and in its heading." },
                new TextEntry("Repositories") { Note = "The list of repositories on the Sources page, as a choice and in its heading." },
                new TextEntry("Collections") { Note = "The list of collections on the Sources page, as a choice and in its heading." },
                new TextEntry("{list} ({count})", new string[] { "list", "count" }) { Note = "The heading of a list on the Sources page: list is its name (Sources), count how many it holds." },
                new TextEntry("{list} ({shown} of {count})", new string[] { "list", "shown", "count" }) { Note = "The heading of a filtered list: list is its name (Sources), shown how many pass the filters." },
                new TextEntry("All repositories") { Note = "Repository filter: no filtering." },
                new TextEntry("No repository") { Note = "Repository filter: sources not held in any repository." },
                new TextEntry("All collections") { Note = "Collection filter: no filtering." },
                new TextEntry("All sources") { Note = "Source filter of the list of citations: no filtering." },
                new TextEntry("In no collection") { Note = "Collection filter: sources in no collection." },
                new TextEntry("No type") { Note = "Source type filter: sources without a type." },
                new TextEntry("Add source"),
                new TextEntry("Add citation"),
                new TextEntry("Add repository"),
                new TextEntry("Add collection"),
                new TextEntry("Edit source"),
                new TextEntry("Edit repository"),
                new TextEntry("Edit collection"),
                new TextEntry("Search sources…"),
                new TextEntry("Search citations…"),
                new TextEntry("Search repositories…"),
                new TextEntry("Search collections…"),
                new TextEntry("Select a source to see its details."),
                new TextEntry("Select a citation to see its details."),
                new TextEntry("Select a repository to see its details."),
                new TextEntry("Select a collection to see its details."),
                new TextEntry("No sources yet. Add the records and books your research is based on."),
                new TextEntry("No citations yet. Cite a source from an event or a name on a person's page, or add one from a source's details."),
                new TextEntry("No repositories yet. Add the archives, libraries and websites where your sources are held."),
                new TextEntry("No collections yet. A collection is your own folder of sources."),
                new TextEntry("Nothing matches the filters."),
                new TextEntry("{source}, {page}", new string[] { "source", "page" }) { Note = "A citation named by its source's title and its page (where in the source)." },
                new TextEntry("Year of the record") { Note = "Filter label in the list of citations." },
                new TextEntry("Years covered") { Note = "Filter label in the list of sources: the years a source records." },
                new TextEntry("Only for the person in view") { Note = "A filter's label while no person is open in the tab." },
                new TextEntry("Only for {names}", new string[] { "names" }) { Note = "A filter's label: names is one person's name, or two joined with and." },
                new TextEntry("{first} and {second}", new string[] { "first", "second" }) { Note = "Two names, or a list of names, joined." },
                new TextEntry("Only citations of what is recorded about them"),
                new TextEntry("Only sources cited for what is recorded about them"),
                new TextEntry("Open a person in this tab (or beside it in split view) to show only what is cited for them"),
                new TextEntry("Make a copy of the selected source to change into a new one"),
                new TextEntry("{facts} +{count} more", new string[] { "facts", "count" }) { Note = "What a citation supports: facts is the first two facts, count how many more there are." },
                new TextEntry("(unknown)") { Note = "A person whose name is not known, in what a citation supports." },
                new TextEntry("{type} of {persons}", new string[] { "type", "persons" }) { Note = "A fact a citation supports: type is an event type (Birth), persons a name or names." },
                new TextEntry("Event") { Note = "A fact a citation supports: an event of no one." },
                new TextEntry("Name of {persons}", new string[] { "persons" }) { Note = "A fact a citation supports: a person's name." },
                new TextEntry("Parents of {persons}", new string[] { "persons" }) { Note = "A fact a citation supports: who a person's parents are." },
                new TextEntry("Association") { Note = "A fact a citation supports: a link between two persons (a godparent, a witness)." },
                new TextEntry("Siblings") { Note = "A fact a citation supports: a group of siblings." },
                new TextEntry("Media") { Note = "A fact a citation supports: a media item." },
                new TextEntry("Note") { Note = "A fact a citation supports: a note." },
                new TextEntry("Informant") { Note = "A citation's detail: who gave the information." },
                new TextEntry("Recorded") { Note = "A citation's detail: whether the record was made at the time or later." },
                new TextEntry("At the time of the events"),
                new TextEntry("Later, from memory"),
                new TextEntry("Consulted") { Note = "A citation's detail: the day the source was looked at." },
                new TextEntry("The record says") { Note = "A citation's detail: the record's words (a transcription)." },
                new TextEntry("Short title"),
                new TextEntry("Author"),
                new TextEntry("Classification") { Note = "A source's detail: original, derivative or authored." },
                new TextEntry("Publication") { Note = "A source's detail: publication facts (publisher, place, date)." },
                new TextEntry("Publisher"),
                new TextEntry("Records") { Note = "A source's detail: what kinds of events it records, when and where." },
                new TextEntry("Agency") { Note = "A source's detail: who was responsible for the records (the parish, the court)." },
                new TextEntry("Phone"),
                new TextEntry("Email"),
                new TextEntry("No page or entry given"),
                TextEntry.Plural("{count} fact", "{count} facts", new string[] { "count" }, "How many facts a citation supports."),
                new TextEntry("The citations could not be merged"),
                new TextEntry("The source could not be copied"),
                new TextEntry("The source could not be opened"),
                new TextEntry("The source could not be added"),
                new TextEntry("The source could not be saved"),
                new TextEntry("The source could not be deleted"),
                new TextEntry("Delete source?"),
                new TextEntry("{source} will be deleted.", new string[] { "source" }),
                TextEntry.Plural("{source} will be deleted. Its citation go too, and the facts lose them.", "{source} will be deleted. Its {count} citations go too, and the facts lose them.", new string[] { "source", "count" }, "count is the number of citations of the source."),
                TextEntry.Plural("{source} will be deleted. Its citation, which support 1 fact, go too, and the facts lose them.", "{source} will be deleted. Its citation, which support {count} facts, go too, and the facts lose them.", new string[] { "source", "count" }, "The source has one citation; count is the number of facts it supports."),
                TextEntry.Plural("{source} will be deleted. Its {citations} citations, which support 1 fact, go too, and the facts lose them.", "{source} will be deleted. Its {citations} citations, which support {count} facts, go too, and the facts lose them.", new string[] { "source", "citations", "count" }, "citations is the number of citations of the source (more than one); count the number of facts they support."),
                new TextEntry("The repository could not be added"),
                new TextEntry("The repository could not be saved"),
                new TextEntry("The repository could not be deleted"),
                new TextEntry("Delete repository?"),
                new TextEntry("{repository} will be deleted.", new string[] { "repository" }),
                TextEntry.Plural("{repository} will be deleted. The source held there stays, without it.", "{repository} will be deleted. The {count} sources held there stay, without it.", new string[] { "repository", "count" }, null),
                new TextEntry("The collection could not be added"),
                new TextEntry("The collection could not be saved"),
                new TextEntry("The collection could not be deleted"),
                new TextEntry("Delete collection?"),
                new TextEntry("The collection {collection} will be deleted.", new string[] { "collection" }),
                TextEntry.Plural("The collection {collection} will be deleted. Its source stays.", "The collection {collection} will be deleted. Its {count} sources stay.", new string[] { "collection", "count" }, null),
                new TextEntry("The citation could not be opened"),
                new TextEntry("Add note"),
                new TextEntry("Edit {kind}", new string[] { "kind" }) { Note = "A dialog's title: kind is a kind of note in lower case (note, biography, research note)." },
                new TextEntry("Delete {kind}?", new string[] { "kind" }) { Note = "kind is a kind of note in lower case (note, research note)." },
                new TextEntry("The {kind} will be removed from {source}. The other records it is on keep it.", new string[] { "kind", "source" }) { Note = "kind is a kind of note in lower case; source a source's title." },
                new TextEntry("The {kind} of {source} will be deleted.", new string[] { "kind", "source" }) { Note = "kind is a kind of note in lower case; source a source's title." },
                new TextEntry("The note could not be saved"),
                new TextEntry("Not cited yet") { Note = "Tip on a source's count of citations." },
                TextEntry.Plural("1 citation, supporting 1 fact", "1 citation, supporting {count} facts", new string[] { "count" }, "Tip on a source's count of citations; count is the number of facts."),
                TextEntry.Plural("{citations} citations, supporting 1 fact", "{citations} citations, supporting {count} facts", new string[] { "citations", "count" }, "Tip on a source's count of citations (more than one); count is the number of facts."),
                new TextEntry("{count} of these citations say exactly the same.", new string[] { "count" }) { Note = "count is 2 or more." },
                new TextEntry("{count} of these citations say exactly the same as another.", new string[] { "count" }) { Note = "count is 4 or more." },
                TextEntry.Plural("1 other citation of this source says exactly the same.", "{count} other citations of this source say exactly the same.", new string[] { "count" }, null),
                new TextEntry("Supports") { Note = "Heading in a citation's details: the facts it supports." },
                new TextEntry("Holds no sources yet.") { Note = "In a repository's details." },
                TextEntry.Plural("Holds 1 source.", "Holds {count} sources.", new string[] { "count" }, "In a repository's details."),
                TextEntry.Plural("Export the selected source…", "Export the {count} selected sources…", new string[] { "count" }, null),
                TextEntry.Plural("Export the 1 source shown…", "Export the {count} sources shown…", new string[] { "count" }, null),
                new TextEntry("Export all sources…"),
                new TextEntry("Export the collection {collection}…", new string[] { "collection" }) { Note = "collection is the collection's name." },
                new TextEntry("Export the collection…"),
                TextEntry.Plural("{country}: 1 census, {first}–{last}", "{country}: {count} censuses, {first}–{last}", new string[] { "country", "first", "last", "count" }, "A country's censuses that can be added; country is its name, first and last the years of the first and last census."),
                TextEntry.Plural("{country}: 1 census, {first}–{last} (added)", "{country}: {count} censuses, {first}–{last} (added)", new string[] { "country", "first", "last", "count" }, "A country's censuses that are in the tree already; country is its name, first and last years."),
                new TextEntry("The census sources could not be added"),
                new TextEntry("Census sources added"),
                new TextEntry("Sources") { Note = "The name a file of exported sources is given." },
                new TextEntry("Sources exported"),
                TextEntry.Plural("1 source was exported.", "{count} sources were exported.", new string[] { "count" }, null),
                TextEntry.Plural("1 source marked private was left out.", "{count} sources marked private were left out.", new string[] { "count" }, null),
                new TextEntry("The sources could not be exported"),
                new TextEntry("The sources could not be imported"),
                new TextEntry("Sources imported"),
                new TextEntry("No new sources were added."),
                TextEntry.Plural("1 source was added.", "{count} sources were added.", new string[] { "count" }, null),
                TextEntry.Plural("1 repository was added.", "{count} repositories were added.", new string[] { "count" }, null),
                TextEntry.Plural("1 source was in the tree already and was left as it is.", "{count} sources were in the tree already and were left as they are.", new string[] { "count" }, null),
                new TextEntry("New collection: {name}.", new string[] { "name" }) { Note = "name is the name of the collection made." },
                new TextEntry("New collections: {names}.", new string[] { "names" }) { Note = "names is the names of the collections made, separated by commas." },
                new TextEntry("The sources were put in the existing collection {name}.", new string[] { "name" }) { Note = "name is the collection's name." },
                new TextEntry("The sources were put in the existing collections {names}.", new string[] { "names" }) { Note = "names is the names of the collections, separated by commas." },
                new TextEntry("Show the lists and filters"),
                new TextEntry("Collapse the lists and filters"),
                new TextEntry("List shown") { Note = "For screen readers: the choice of list (sources, citations, repositories, collections)." },
                new TextEntry("Search") { Note = "For screen readers: the search box." },
                new TextEntry("Source type") { Note = "Filter label." },
                new TextEntry("Source types") { Note = "For screen readers: the source type filter." },
                new TextEntry("Collection") { Note = "Filter label." },
                new TextEntry("From") { Note = "The first year of a filter of years." },
                new TextEntry("To") { Note = "The last year of a filter of years." },
                new TextEntry("Covers years from"),
                new TextEntry("Covers years to"),
                new TextEntry("Change the selected item, or delete it (Enter)"),
                new TextEntry("Copy") { Note = "A button that copies the selected source." },
                new TextEntry("Import sources from a file exported from Ættir, or add the national censuses of a country"),
                new TextEntry("Export sources to a file, without their citations"),
                new TextEntry("Census sources") { Note = "A menu of countries whose censuses can be added as sources." },
                new TextEntry("From a file…") { Note = "A menu item: import sources from a file." },
                new TextEntry("Years") { Note = "Column: the years a source covers." },
                new TextEntry("Cited") { Note = "Column: how many citations of the source there are." },
                new TextEntry("How many citations of the source there are"),
                new TextEntry("Where") { Note = "Column: where in the source a citation is (a page, an entry)." },
                new TextEntry("Facts") { Note = "Column: how many facts a citation supports." },
                new TextEntry("Add a research task about this source"),
                new TextEntry("Add a research task about the source"),
                new TextEntry("Add a research task about this citation"),
                new TextEntry("Add a research task about the citation"),
                new TextEntry("Make a copy of the source to change into a new one"),
                new TextEntry("Copy the source"),
                new TextEntry("Edit the source"),
                new TextEntry("Edit the citation"),
                new TextEntry("Edit the repository"),
                new TextEntry("Edit the collection"),
                new TextEntry("Edit the note"),
                new TextEntry("Edit citation {page}", new string[] { "page" }) { Note = "For screen readers; page is where in the source the citation is." },
                new TextEntry("Edit {kind}", new string[] { "kind" }) { Note = "For screen readers; kind is a kind of note (Note, Research note)." },
                new TextEntry("Show {title}", new string[] { "title" }) { Note = "For screen readers: a link to a source; title is its title." },
                new TextEntry("Open {link}", new string[] { "link" }) { Note = "For screen readers: a web link; link is its label or address." },
                new TextEntry("Link scans or photos from the media library"),
                new TextEntry("Link media"),
                new TextEntry("Import scans or photos and link them here"),
                new TextEntry("Import media"),
                new TextEntry("Add a citation of this source, to cite from facts later"),
                new TextEntry("Add a citation"),
                new TextEntry("How many facts the citation supports"),
                new TextEntry("Not cited yet.") { Note = "In a source's details, when it has no citations." },
                new TextEntry("Make them one citation that supports all their facts. Nothing is lost, and it can be undone."),
                new TextEntry("Merge the identical citations"),
                new TextEntry("Add a note"),
                new TextEntry("No notes."),
                new TextEntry("It supports no fact yet."),
                new TextEntry("Show them in the list") { Note = "A link in a repository's details: list the sources held there." },
                new TextEntry("Show the collection's sources in the list"),
                new TextEntry("Show in list") { Note = "A link in a collection's details (list its sources) and a source's details (list its citations)." },
                new TextEntry("Show the source's citations in the list"),
                new TextEntry("No sources in it yet."),
                new TextEntry("{count} of these citations may be one citation written a little differently.", new string[] { "count" }) { Note = "count is 2 or more: citations of the same place in the source that differ in something else." },
                new TextEntry("Another citation of this source may be this one written a little differently."),
                new TextEntry("Compare") { Note = "A button: compare two citations that may be the same, to merge them." },
                new TextEntry("Compare citations that may be the same"),
                new TextEntry("Merge two citations?"),
                new TextEntry("They have the same place in the source. For each field that differs, choose what the merged citation says. What each supports, and their notes, links and media, are kept from both. You can undo this."),
                new TextEntry("Everything else they say is the same."),
                new TextEntry("Merge") { Note = "A button: merge the two citations compared." },
                new TextEntry("First citation"),
                new TextEntry("Second citation"),
                TextEntry.Plural("Supports {count:N0} fact", "Supports {count:N0} facts", new string[] { "count" }, null),
                new TextEntry("(nothing)") { Note = "A field one of two compared citations leaves empty." },
                new TextEntry("Place in the source"),
                TextEntry.Plural("{count:N0} citation", "{count:N0} citations", new string[] { "count" }, "How many citations a source compared with another has."),
                new TextEntry("Merge two sources?"),
                new TextEntry("They may be the same source entered twice. For each field that differs, choose what the merged source says. The citations, repositories, records, collections, notes and links of both go to the merged source; identical citations can then be merged too. You can undo this."),
                new TextEntry("Merge two repositories?"),
                new TextEntry("They may be the same repository entered twice. For each field that differs, choose what the merged repository says. The sources held by both, and their notes and links, go to the merged repository. You can undo this."),
                new TextEntry("Another source may be this one entered twice: {title}.", new string[] { "title" }) { Note = "title is the other source's title." },
                new TextEntry("Another repository may be this one entered twice: {name}.", new string[] { "name" }) { Note = "name is the other repository's name." },
                new TextEntry("Compare with a source that may be the same"),
                new TextEntry("Compare with a repository that may be the same"),
                new TextEntry("The records could not be merged")
            });
    }
}
