/*
 * Gives the citation editor and its dialogs their display strings. Each static property hands a
 * fixed index to the shared _area, calling Text for plain strings and Format, with the caller's
 * values, for strings with named placeholders. _area holds the area name, a list of keys and a
 * list of default English entries in the same order, so an index points to the same position in
 * both lists. Entries also carry translator notes and placeholder names, and counted messages
 * carry a form for one and a form for more.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>Citations of sources and the citation editor</summary>
public static class Citations
{
    /// <summary>
    /// Indices start at 0 and follow the order of the key list in _area, so EditCitation is 0
    /// because "EditCitation" is the first key. Inserting, removing or reordering a key shifts
    /// every later index, so properties, keys and entries must change together.
    /// </summary>
    public static string EditCitation => _area.Text(0);
    public static string CitationNotSaved => _area.Text(1);
    public static string CitationNotAdded => _area.Text(2);
    public static string CitationNotDeleted => _area.Text(3);
    public static string DeleteCitationTitle => _area.Text(4);
    /// <summary>
    /// The object fills the entry's "citation" placeholder, so the default text becomes "The
    /// citation {citation} will be deleted." with the value in its place.
    /// </summary>
    public static string DeleteCitationMessage(object citation) => _area.Format(5, citation);

    /// <summary>
    /// Arguments go in the order of the entry's placeholder names, citation then count. The plural
    /// entry at 6 has a one-fact form without {count} and a form that uses it, so 3 facts reads
    /// "and the 3 facts it supports lose it."
    /// </summary>
    public static string DeleteCitationWithFacts(object citation, long count) =>
        _area.Format(6, citation, count);
    /// <summary>
    /// NotSet and NotKnown are separate entries. Index 7 is for an evidence analysis with no choice
    /// made, and index 8 is for not knowing whether a record was made at the time of the events.
    /// </summary>
    public static string NotSet => _area.Text(7);
    public static string NotKnown => _area.Text(8);
    public static string NewPersonalSource(object collection) => _area.Format(9, collection);
    public static string NewSource(object source) => _area.Format(10, source);
    public static string PersonalKnowledgeTip(object name) => _area.Format(11, name);
    public static string PersonalKnowledgeNoMeTip => _area.Text(12);
    /// <summary>
    /// The default text tells how to write a day, year-month-day. Its note asks translators to keep
    /// the example date unchanged, since it shows the format the field takes.
    /// </summary>
    public static string AccessedProblem => _area.Text(13);
    /// <summary>
    /// Indices 14 to 22 are help texts for the three analyses: quality on GEDCOM's scale,
    /// information with its primary, secondary and indeterminate kinds, then evidence with direct,
    /// indirect and negative.
    /// </summary>
    public static string QualityHelp => _area.Text(14);
    public static string PrimaryHelp => _area.Text(15);
    public static string SecondaryHelp => _area.Text(16);
    public static string IndeterminateHelp => _area.Text(17);
    public static string InformationHelp => _area.Text(18);
    public static string DirectHelp => _area.Text(19);
    public static string IndirectHelp => _area.Text(20);
    public static string NegativeHelp => _area.Text(21);
    public static string EvidenceHelp => _area.Text(22);
    /// <summary>
    /// The long fills {count}. The entry's one-fact form writes a literal 1, so only the other form
    /// shows the number; 4 gives "supports 4 other facts too".
    /// </summary>
    public static string SharedWith(long count) => _area.Format(23, count);
    public static string ANewCitation => _area.Text(24);
    public static string NoPageGiven => _area.Text(25);
    public static string APersonInTree => _area.Text(26);
    public static string MediaForCitation => _area.Text(27);
    public static string CopyingFiles => _area.Text(28);
    public static string SomeFilesNotImported => _area.Text(29);
    public static string SourcesThatRecordThis => _area.Text(30);
    /// <summary>
    /// types is the type's name in lower case. The entry's note says only English puts it in the
    /// plural, since no rule makes a plural of any name.
    /// </summary>
    public static string SourcesThatRecord(object types) => _area.Format(31, types);
    /// <summary>
    /// type fills {type} with Primary, Secondary or Indeterminate here, or with Direct, Indirect or
    /// Negative in EvidenceOf, giving, for example, "Direct evidence".
    /// </summary>
    public static string InformationOf(object type) => _area.Format(32, type);
    public static string EvidenceOf(object type) => _area.Format(33, type);
    /// <summary>
    /// Indices 34 to 37 are labels for screen readers. Each names the source the control acts on;
    /// for TakeOffCitationNamed, it is the media item's title or file name.
    /// </summary>
    public static string EditCitationOf(object source) => _area.Format(34, source);
    public static string RemoveCitationOf(object source) => _area.Format(35, source);
    public static string CiteNamed(object source) => _area.Format(36, source);
    public static string TakeOffCitationNamed(object item) => _area.Format(37, item);
    /// <summary>
    /// Indices 38 to 45 are tips and buttons for the citation's media and for taking it off a fact.
    /// The text at 43 says the citation stays for its source and any other facts.
    /// </summary>
    public static string TakeOffCitationTip => _area.Text(38);
    public static string FromMediaTip => _area.Text(39);
    public static string FromMedia => _area.Text(40);
    public static string ImportFilesTip => _area.Text(41);
    public static string ImportFiles => _area.Text(42);
    public static string TakeOffFactTip => _area.Text(43);
    public static string NoSourceCited => _area.Text(44);
    public static string CiteSuggestedTip => _area.Text(45);
    /// <summary>
    /// This labels a button in the event and name editors that opens a menu of citations already
    /// used for the person, so one can be cited again.
    /// </summary>
    public static string FromPersonsCitations => _area.Text(46);
    public static string MyPersonalKnowledge => _area.Text(47);
    /// <summary>
    /// Indices 48 to 54 are field labels and placeholders of the editor form: source, citation,
    /// place in the source, record date and the record's words.
    /// </summary>
    public static string SourcePlaceholder => _area.Text(48);
    public static string CitationToUse => _area.Text(49);
    public static string WhereInSource => _area.Text(50);
    public static string WherePlaceholder => _area.Text(51);
    public static string DateOfRecord => _area.Text(52);
    public static string WhatRecordSays => _area.Text(53);
    public static string TranscriptionPlaceholder => _area.Text(54);
    public static string AsEvidence => _area.Text(55);
    public static string Quality => _area.Text(56);
    public static string Information => _area.Text(57);
    public static string Evidence => _area.Text(58);
    /// <summary>
    /// Indices 59 to 65 belong to the informant: the name as written and their relation to the
    /// subject, each with a placeholder hint.
    /// </summary>
    public static string NotThisPerson => _area.Text(59);
    public static string RemoveInformant => _area.Text(60);
    public static string InformantAsWritten => _area.Text(61);
    public static string InformantPlaceholder => _area.Text(62);
    public static string TheirRelation => _area.Text(63);
    public static string RelationPlaceholder => _area.Text(64);
    public static string InformantRelation => _area.Text(65);
    /// <summary>
    /// Today is a button that sets the consulted day to today, and TodayTip is its tip.
    /// </summary>
    public static string ConsultedOn => _area.Text(66);
    public static string Today => _area.Text(67);
    public static string TodayTip => _area.Text(68);
    public static string RemoveFromFact => _area.Text(69);

    /// <summary>
    /// This runs once, before the class is first used, from the area name "Citations", the keys and
    /// the default English entries, which pair by position and so must keep the same length and
    /// order. new(text) is a plain string, and new(text, names) adds placeholder names matched in
    /// order to Format's arguments. Note gives translators context. TextEntry.Plural takes a form
    /// for one, a form for more, the names, and a note or null.
    /// </summary>
    internal static readonly TextArea _area = new("Citations", ["EditCitation", "CitationNotSaved", "CitationNotAdded", "CitationNotDeleted", "DeleteCitationTitle", "DeleteCitationMessage", "DeleteCitationWithFacts", "NotSet", "NotKnown", "NewPersonalSource", "NewSource", "PersonalKnowledgeTip", "PersonalKnowledgeNoMeTip", "AccessedProblem", "QualityHelp", "PrimaryHelp", "SecondaryHelp", "IndeterminateHelp", "InformationHelp", "DirectHelp", "IndirectHelp", "NegativeHelp", "EvidenceHelp", "SharedWith", "ANewCitation", "NoPageGiven", "APersonInTree", "MediaForCitation", "CopyingFiles", "SomeFilesNotImported", "SourcesThatRecordThis", "SourcesThatRecord", "InformationOf", "EvidenceOf", "EditCitationOf", "RemoveCitationOf", "CiteNamed", "TakeOffCitationNamed", "TakeOffCitationTip", "FromMediaTip", "FromMedia", "ImportFilesTip", "ImportFiles", "TakeOffFactTip", "NoSourceCited", "CiteSuggestedTip", "FromPersonsCitations", "MyPersonalKnowledge", "SourcePlaceholder", "CitationToUse", "WhereInSource", "WherePlaceholder", "DateOfRecord", "WhatRecordSays", "TranscriptionPlaceholder", "AsEvidence", "Quality", "Information", "Evidence", "NotThisPerson", "RemoveInformant", "InformantAsWritten", "InformantPlaceholder", "TheirRelation", "RelationPlaceholder", "InformantRelation", "ConsultedOn", "Today", "TodayTip", "RemoveFromFact"],
        [new("Edit citation"), new("The citation could not be saved"), new("The citation could not be added"), new("The citation could not be deleted"), new("Delete citation?"), new("The citation {citation} will be deleted.", ["citation"]) { Note = "citation is where in the source and the source: \"page 12 of Parish register for Testvik\", or \"of Parish register for Testvik\"." }, TextEntry.Plural("The citation {citation} will be deleted, and the fact it supports loses it.", "The citation {citation} will be deleted, and the {count} facts it supports lose it.", ["citation", "count"], "citation is where in the source and the source: \"page 12 of Parish register for Testvik\", or \"of Parish register for Testvik\"."), new("Not set") { Note = "An evidence analysis (quality, information, evidence) when none is chosen." }, new("Not known") { Note = "Whether a record was made at the time of the events, when that is not known." }, new("Your personal knowledge source will be made with the citation, in the {collection} collection.", ["collection"]) { Note = "collection is the name of the collection it goes in (Family knowledge)." }, new("A new source, {source}, will be made with the citation. Fill in more about it in Sources.", ["source"]) { Note = "source is the title typed." }, new("Cite what you, {name}, know first-hand: your personal knowledge source, with you as the informant", ["name"]) { Note = "name is the user's own name." }, new("Mark yourself with This is me on your own person page to cite your own knowledge in one click"), new("Write the day as year-month-day, such as 2026-11-15.") { Note = "Keep the example date as it is: it is the format the field takes." }, new("How reliable the evidence is, by GEDCOM's scale."), new("From someone who knew it first-hand, such as the parents reporting a baptism."), new("Second-hand: heard from others, or recorded long after."), new("Who gave it, or how they knew, is not known."), new("Where the information came from."), new("Answers the question about this fact by itself."), new("Answers it only together with other evidence."), new("Something missing where it would be expected says something."), new("How the information bears on this fact."), TextEntry.Plural("This citation supports 1 other fact too. Changes to it show there as well.", "This citation supports {count} other facts too. Changes to it show there as well.", ["count"], null), new("A new citation") { Note = "The first choice among a source's citations: make a new one." }, new("No page given"), new("A person in the tree") { Note = "An informant in the tree whose name is not at hand." }, new("Media for the citation"), new("Copying the files into the media folder…"), new("Some files could not be imported"), new("Sources that record this"), new("Sources that record {types}", ["types"]) { Note = "Over sources that record every event of a type, such as censuses. types is the type's name in lower case: in English in the plural (censuses), in other languages as it is (folketelling), since no rule makes a plural of any name." }, new("{type} information", ["type"]) { Note = "type is a type of information: Primary, Secondary or Indeterminate." }, new("{type} evidence", ["type"]) { Note = "type is a type of evidence: Direct, Indirect or Negative." }, new("Edit citation of {source}", ["source"]) { Note = "For screen readers; source is a source's name." }, new("Remove citation of {source}", ["source"]) { Note = "For screen readers; source is a source's name." }, new("Cite {source}", ["source"]) { Note = "For screen readers; source is a source's name." }, new("Take {item} off the citation", ["item"]) { Note = "For screen readers; item is a media item's title or file name." }, new("Take it off the citation (it stays in the media)"), new("Choose pictures or documents already in the media"), new("From the media") { Note = "A button: choose items already in the media library." }, new("Copy files into the media and add them to the citation"), new("Import files…"), new("Take the citation off this fact. The citation stays for its source and any other facts."), new("No source cited yet."), new("Cite this source. Its date and place fill in where the event has none."), new("From the person's citations") { Note = "A button in the event and name editors that opens a menu of the citations already used for the person, to cite one of them again." }, new("My personal knowledge") { Note = "A button that cites what the user knows first-hand." }, new("Type to find a source, or the title of a new one"), new("Citation to use"), new("Where in the source"), new("Page, entry or folio, such as page 45, no. 12"), new("Date of the record"), new("What the record says"), new("The record's words, as written"), new("As evidence for this fact"), new("Quality") { Note = "The quality of evidence (GEDCOM QUAY)." }, new("Information") { Note = "The type of information: primary, secondary or indeterminate." }, new("Evidence") { Note = "The type of evidence: direct, indirect or negative." }, new("Not this person"), new("Remove the informant"), new("Informant as written"), new("Someone not in the tree, or the name in the record"), new("Their relation") { Note = "The informant's relation to the subject." }, new("Such as son of the deceased"), new("Informant's relation"), new("Consulted on"), new("Today") { Note = "A button that sets the day the source was consulted to today." }, new("The source was consulted today"), new("Remove from this fact")]);
}
