using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The text of the merge comparison. Two people stand side by side, named Left and Right.
/// The one on the right is merged into the one on the left, and a choice is made wherever
/// they differ.
/// </summary>
public static class Merge
{
    internal static readonly TextArea _area =
        new("Merge",
            [
                nameof(Heading), nameof(Help), nameof(KeepOtherTip), nameof(KeepOther),
                nameof(ReadingBoth), nameof(KeptColumn), nameof(MergedColumn), nameof(NamesHelp),
                nameof(PreferredName), nameof(Preferred), nameof(EventsActionName),
                nameof(DisprovenHelp), nameof(LookAlike), nameof(MergeParentsFirstName),
                nameof(MergeThemFirst), nameof(RelativesHeading), nameof(RelativesHelp),
                nameof(RelativesActionName), nameof(SkipTip), nameof(CombineIntoOne),
                nameof(KeepBothPreferLeft), nameof(KeepBothPreferRight), nameof(KeepOnlyLeft),
                nameof(KeepOnlyRight), nameof(MergeNext), nameof(DecideLater), nameof(NotSamePerson),
                nameof(RefusedAncestor), nameof(RefusedPartners), nameof(RefusedLocked),
                nameof(Privacy), nameof(Picture), nameof(LeftPicture), nameof(RightPicture),
                nameof(SideBoth), nameof(SideLeft), nameof(SideRight),
                nameof(EventWithPartner), nameof(EventOfFamily),
                nameof(Same), nameof(Agrees), nameof(Differs), nameof(EventStays),
                nameof(EventMovesOver), nameof(DidNotHappen), nameof(EventSources),
                nameof(NothingRecorded), nameof(TwoBirthFathers), nameof(TwoBirthMothers),
                nameof(ThirdBirthParent), nameof(NoThirdParent), nameof(OnBothSides),
                nameof(MovesOver), nameof(SiblingsMoveOver), nameof(AlsoMoves),
                nameof(SourceCount), nameof(NoteCount), nameof(MediaCount), nameof(TagCount),
                nameof(TaskCount), nameof(OthersEventCount), nameof(AssociationCount),
                nameof(PersonaCount), nameof(IdentifierCount), nameof(WebLinkCount),
                nameof(RelativeLabel),
                nameof(Father), nameof(Mother), nameof(Parent), nameof(Son), nameof(Daughter),
                nameof(Child), nameof(Partner),
                nameof(FatherLower), nameof(MotherLower), nameof(ParentLower), nameof(SonLower),
                nameof(DaughterLower), nameof(ChildLower), nameof(PartnerLower),
                nameof(Deceased), nameof(Automatic), nameof(Private), nameof(Public), nameof(Default),
                nameof(MergedMessage), nameof(MergeSelf), nameof(NotInDatabase), nameof(PersonLocked),
                nameof(OwnAncestor), nameof(MoreThanTwoParents), nameof(TwoFathersRefused),
                nameof(TwoMothersRefused), nameof(DisprovenNote), nameof(ThePerson),
            ],
            [
                new TextEntry("Merge two persons"),
                new TextEntry("The person on the right is merged into the one on the left. Choose what to keep where they differ."),
                new TextEntry("Keep the record on the right instead; the choices go back to the suggestions"),
                new TextEntry("Keep the other record"),
                new TextEntry("Reading both persons…"),
                new TextEntry("Stays") { Note = "Above the person on the left, whose record is kept." },
                new TextEntry("Merged into it") { Note = "Above the person on the right, who is merged into the one on the left." },
                new TextEntry("Every name is kept; names written the same way become one. The preferred name is shown everywhere."),
                new TextEntry("Preferred name"),
                new TextEntry("Preferred") { Note = "A choice beside a name: the preferred name, shown everywhere." },
                new TextEntry("What to do with the two events"),
                new TextEntry("The one not chosen stays linked, as disproven, with a note saying why."),
                new TextEntry("They look like one person."),
                new TextEntry("Merge the parents first"),
                new TextEntry("Merge them first"),
                new TextEntry("Relatives who look alike"),
                new TextEntry("Once the two are one, these relatives look like one person too. Each pair to merge is compared next, one at a time."),
                new TextEntry("What to do with the two relatives"),
                new TextEntry("Leave these two and go on to the next pair"),
                new TextEntry("Combine into one"),
                new TextEntry("Keep both, prefer the left"),
                new TextEntry("Keep both, prefer the right"),
                new TextEntry("Keep only the left"),
                new TextEntry("Keep only the right"),
                new TextEntry("Merge them next"),
                new TextEntry("Decide later"),
                new TextEntry("Not the same person"),
                new TextEntry("One is the other's parent or ancestor in the tree, so they cannot be one person."),
                new TextEntry("They are partners in the tree, so they cannot be one person."),
                new TextEntry("One of them is locked. Unlock them on the person page to merge them."),
                new TextEntry("Privacy"),
                new TextEntry("Picture"),
                new TextEntry("The left's picture"),
                new TextEntry("The right's picture"),
                new TextEntry("both") { Note = "Where a name comes from: both persons had it." },
                new TextEntry("left") { Note = "Where a name comes from: the person on the left." },
                new TextEntry("right") { Note = "Where a name comes from: the person on the right." },
                new TextEntry("{type} · with {name}", ["type", "name"]) { Note = "type is an event type (Marriage), name the partner." },
                new TextEntry("{type} · family", ["type"]) { Note = "type is an event type of a family whose partner is not known." },
                new TextEntry("Same") { Note = "Two events compared: they say the same." },
                new TextEntry("Agrees") { Note = "Two events compared: they can be one event." },
                new TextEntry("Differs") { Note = "Two events compared: they disagree." },
                new TextEntry("Stays") { Note = "An event only the kept person has." },
                new TextEntry("Moves over") { Note = "An event only the other person has: it moves to the kept person." },
                new TextEntry("did not happen") { Note = "An event recorded as not having happened." },
                TextEntry.Plural("{count} source", "{count} sources", ["count"], "How many sources an event cites."),
                new TextEntry("(nothing recorded)"),
                new TextEntry("Two birth fathers"),
                new TextEntry("Two birth mothers"),
                new TextEntry("A third birth parent"),
                new TextEntry("No third parent"),
                new TextEntry("{name} ({role}): on both sides, one link", ["name", "role"]) { Note = "role is a word such as son or mother, in lower case." },
                new TextEntry("{name} ({role}) moves over", ["name", "role"]) { Note = "role is a word such as son or mother, in lower case." },
                new TextEntry("Siblings recorded without parents move over"),
                new TextEntry("Also moves to the person on the left: {list}.", ["list"]) { Note = "list is a list such as \"3 sources, 2 notes\"." },
                TextEntry.Plural("{count} source", "{count} sources", ["count"], null),
                TextEntry.Plural("{count} note", "{count} notes", ["count"], null),
                TextEntry.Plural("{count} media item", "{count} media items", ["count"], null),
                TextEntry.Plural("{count} tag", "{count} tags", ["count"], null),
                TextEntry.Plural("{count} research task", "{count} research tasks", ["count"], null),
                TextEntry.Plural("{count} part in another's event", "{count} parts in others' events", ["count"], null),
                TextEntry.Plural("{count} association", "{count} associations", ["count"], null),
                TextEntry.Plural("{count} persona", "{count} personas", ["count"], null),
                TextEntry.Plural("{count} identifier", "{count} identifiers", ["count"], null),
                TextEntry.Plural("{count} web link", "{count} web links", ["count"], null),
                new TextEntry("{role}: {name}", ["role", "name"]) { Note = "role is a word such as Father or Daughter." },
                new TextEntry("Father"),
                new TextEntry("Mother"),
                new TextEntry("Parent"),
                new TextEntry("Son"),
                new TextEntry("Daughter"),
                new TextEntry("Child"),
                new TextEntry("Partner"),
                new TextEntry("father") { Note = "In running text, after a name in brackets." },
                new TextEntry("mother") { Note = "In running text, after a name in brackets." },
                new TextEntry("parent") { Note = "In running text, after a name in brackets." },
                new TextEntry("son") { Note = "In running text, after a name in brackets." },
                new TextEntry("daughter") { Note = "In running text, after a name in brackets." },
                new TextEntry("child") { Note = "In running text, after a name in brackets." },
                new TextEntry("partner") { Note = "In running text, after a name in brackets." },
                new TextEntry("Deceased"),
                new TextEntry("Automatic") { Note = "A living status: decided from what is recorded." },
                new TextEntry("Private"),
                new TextEntry("Public"),
                new TextEntry("Default") { Note = "A privacy setting: neither private nor public." },
                new TextEntry("{description}. Undo takes it back.", ["description"]) { Note = "description is what was merged (\"Merged Ole Olsen into Ole Olsen\")." },
                new TextEntry("A person cannot be merged with themselves."),
                new TextEntry("This person is not in the database. They may have been deleted."),
                new TextEntry("This person is locked. Unlock them to merge them."),
                new TextEntry("The merge would make {name} their own ancestor.", ["name"]),
                new TextEntry("{name} would have more than two birth parents. Choose which links to keep as disproven.", ["name"]),
                new TextEntry("{name} would have two birth fathers. Choose which link to keep as disproven, or merge the fathers first.", ["name"]),
                new TextEntry("{name} would have two birth mothers. Choose which link to keep as disproven, or merge the mothers first.", ["name"]),
                new TextEntry("Kept as disproven when {kept} and {other} were merged into one person, who has another birth parent in its place.", ["kept", "other"]) { Note = "An analysis note on a parent link, written in the language in use when the merge is made." },
                new TextEntry("the person") { Note = "Stands in for a name when the person has none, in running text." },
            ]);

    /// <summary>The page's heading.</summary>
    public static string Heading => _area.Text(0);

    /// <summary>The instructions over the comparison.</summary>
    public static string Help => _area.Text(1);

    /// <summary>The tip of the switch that restarts the comparison the other way round.</summary>
    public static string KeepOtherTip => _area.Text(2);

    /// <summary>The switch that restarts the comparison the other way round.</summary>
    public static string KeepOther => _area.Text(3);

    /// <summary>The note while the two persons are read.</summary>
    public static string ReadingBoth => _area.Text(4);

    /// <summary>The column of the two that is kept.</summary>
    public static string KeptColumn => _area.Text(5);

    /// <summary>The column of the one that is merged into it.</summary>
    public static string MergedColumn => _area.Text(6);

    /// <summary>The names heading's help.</summary>
    public static string NamesHelp => _area.Text(7);

    /// <summary>The preferred name's section heading.</summary>
    public static string PreferredName => _area.Text(8);

    /// <summary>
    /// The choice beside a name that makes it the preferred name - kept apart from
    /// <see cref="PreferredName"/> because it is not a heading.
    /// </summary>
    public static string Preferred => _area.Text(9);

    /// <summary>The events heading's action.</summary>
    public static string EventsActionName => _area.Text(10);

    /// <summary>The events note's help.</summary>
    public static string DisprovenHelp => _area.Text(11);

    /// <summary>The area heading: two recorded persons the program thinks are one.</summary>
    public static string LookAlike => _area.Text(12);

    /// <summary>
    /// The area heading: before one relative is merged into the other, the two recorded
    /// people who are their parents must be one.
    /// </summary>
    public static string MergeParentsFirstName => _area.Text(13);

    /// <summary>The action that opens the comparison of the two parents.</summary>
    public static string MergeThemFirst => _area.Text(14);

    /// <summary>The relatives heading: who else looks alike and can be merged after this page.</summary>
    public static string RelativesHeading => _area.Text(15);

    /// <summary>The relatives heading's help.</summary>
    public static string RelativesHelp => _area.Text(16);

    /// <summary>The relatives heading's action.</summary>
    public static string RelativesActionName => _area.Text(17);

    /// <summary>The action's tip: leave these two and go on to the next pair.</summary>
    public static string SkipTip => _area.Text(18);

    /// <summary>The action that merges the two relatives.</summary>
    public static string CombineIntoOne => _area.Text(19);

    /// <summary>Two radio buttons: keep both, and prefer one side.</summary>
    public static string KeepBothPreferLeft => _area.Text(20);

    /// <summary>See <see cref="KeepBothPreferLeft"/>.</summary>
    public static string KeepBothPreferRight => _area.Text(21);

    /// <summary>Two radio buttons: keep one of the two instead of merging them.</summary>
    public static string KeepOnlyLeft => _area.Text(22);

    /// <summary>See <see cref="KeepOnlyLeft"/>.</summary>
    public static string KeepOnlyRight => _area.Text(23);

    /// <summary>The switcher's action name: merge them next.</summary>
    public static string MergeNext => _area.Text(24);

    /// <summary>The switcher's action name: postpone a merge.</summary>
    public static string DecideLater => _area.Text(25);

    /// <summary>The menu's action: sever this particular candidate.</summary>
    public static string NotSamePerson => _area.Text(26);

    /// <summary>The blocker: one of the two is the other's parent or ancestor in the tree.</summary>
    public static string RefusedAncestor => _area.Text(27);

    /// <summary>The blocker: the two are partners in the tree.</summary>
    public static string RefusedPartners => _area.Text(28);

    /// <summary>The blocker: one of the two is locked.</summary>
    public static string RefusedLocked => _area.Text(29);

    /// <summary>The privacy section heading.</summary>
    public static string Privacy => _area.Text(30);

    /// <summary>The picture's own section heading.</summary>
    public static string Picture => _area.Text(31);

    /// <summary>A radio button: the left person's own picture.</summary>
    public static string LeftPicture => _area.Text(32);

    /// <summary>A radio button: the right person's own picture.</summary>
    public static string RightPicture => _area.Text(33);

    /// <summary>Where a name comes from: both persons, the left one or the right one.</summary>
    public static string SideBoth => _area.Text(34);

    /// <summary>
    /// Positions 35 and 36 follow SideBoth at 34. Together they are the three source labels shown
    /// beside a merged name. They are lower case because the entries' notes place them after a
    /// name, not at the start of a line.
    /// </summary>
    public static string SideLeft => _area.Text(35);
    /// <summary>
    /// See SideLeft. The right side is the person merged into the left one, not the one kept.
    /// </summary>
    public static string SideRight => _area.Text(36);

    /// <summary>An event's name when it has a partner: its type and the partner's name.</summary>
    public static string EventWithPartner(object type, object name) =>
        _area.Format(37, type, name);

    /// <summary>An event's name when its family's partner is not recorded.</summary>
    public static string EventOfFamily(object type) =>
        _area.Format(38, type);

    /// <summary>The comparison's verdict: the two say the same, nothing needs choosing.</summary>
    public static string Same => _area.Text(39);

    /// <summary>The verdict: they say different things, but they can be one event.</summary>
    public static string Agrees => _area.Text(40);

    /// <summary>The verdict: they say too different things to be one event.</summary>
    public static string Differs => _area.Text(41);

    /// <summary>An event with no counterpart stays on the person already kept.</summary>
    public static string EventStays => _area.Text(42);

    /// <summary>An event with no counterpart moves over to the person being kept.</summary>
    public static string EventMovesOver => _area.Text(43);

    /// <summary>An event recorded as not having happened.</summary>
    public static string DidNotHappen => _area.Text(44);

    /// <summary>How many sources an event cites.</summary>
    public static string EventSources(long count) => _area.Format(45, count);

    /// <summary>The detail line of an event with nothing recorded at all.</summary>
    public static string NothingRecorded => _area.Text(46);

    /// <summary>
    /// Positions 47 to 50 are headings for the birth-parent conflicts. TwoFathersRefused,
    /// TwoMothersRefused and MoreThanTwoParents (91, 92, 90) are the matching messages that name
    /// the person.
    /// </summary>
    public static string TwoBirthFathers => _area.Text(47);
    /// <summary>
    /// The mother case of TwoBirthFathers. It has its own entry because languages do not always
    /// change only the noun.
    /// </summary>
    public static string TwoBirthMothers => _area.Text(48);
    /// <summary>
    /// Used when the merged person would end up with more than two birth parents, matching
    /// MoreThanTwoParents.
    /// </summary>
    public static string ThirdBirthParent => _area.Text(49);
    /// <summary>
    /// The choice that keeps no third parent. The links not kept remain as disproven, as
    /// DisprovenNote describes.
    /// </summary>
    public static string NoThirdParent => _area.Text(50);

    /// <summary>A parent link the two have in common.</summary>
    public static string OnBothSides(object name, object role) => _area.Format(51, name, role);

    /// <summary>A parent link the two do not share - moves over to the person being kept.</summary>
    public static string MovesOver(object name, object role) => _area.Format(52, name, role);

    /// <summary>Siblings recorded without parents move over.</summary>
    public static string SiblingsMoveOver => _area.Text(53);

    /// <summary>What else moves to the person being kept, such as sources and notes.</summary>
    public static string AlsoMoves(object list) => _area.Format(54, list);

    /// <summary>
    /// Positions 55 to 64 are the counts joined into the list that AlsoMoves shows, for example "3
    /// sources, 2 notes". Each is a plural entry, so the form is chosen by count: 1 gives "1
    /// source" and 3 gives "3 sources". The count is a long so that large totals fit. This count is
    /// kept apart from EventSources at 45. That one counts the sources a single event cites; this
    /// one counts the sources that move to the kept person.
    /// </summary>
    public static string SourceCount(long count) => _area.Format(55, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string NoteCount(long count) => _area.Format(56, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string MediaCount(long count) => _area.Format(57, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string TagCount(long count) => _area.Format(58, count);
    /// <summary>
    /// Counts research tasks, although the key is TaskCount.
    /// </summary>
    public static string TaskCount(long count) => _area.Format(59, count);
    /// <summary>
    /// Counts the parts the merged person plays in events that belong to other people, not events
    /// of their own.
    /// </summary>
    public static string OthersEventCount(long count) => _area.Format(60, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string AssociationCount(long count) => _area.Format(61, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string PersonaCount(long count) => _area.Format(62, count);
    /// <summary>
    /// Plural entry; see SourceCount.
    /// </summary>
    public static string IdentifierCount(long count) => _area.Format(63, count);
    /// <summary>
    /// The last count. RelativeLabel takes the next number, 65.
    /// </summary>
    public static string WebLinkCount(long count) => _area.Format(64, count);

    /// <summary>A relative's link card: what they are, and their name.</summary>
    public static string RelativeLabel(object role, object name) =>
        _area.Format(65, role, name);

    // The things a relative can be, as the link card names them.
    public static string Father => _area.Text(66);
    /// <summary>
    /// Positions 66 to 72 are capitalised words used as the role in RelativeLabel, "{role}:
    /// {name}".
    /// </summary>
    public static string Mother => _area.Text(67);
    /// <summary>
    /// For a parent whose sex is not recorded as father or mother.
    /// </summary>
    public static string Parent => _area.Text(68);
    /// <summary>
    /// Son, daughter and the neutral child follow the same pattern as the parents.
    /// </summary>
    public static string Son => _area.Text(69);
    /// <summary>
    /// See Son.
    /// </summary>
    public static string Daughter => _area.Text(70);
    /// <summary>
    /// Neutral form, as Parent is for parents.
    /// </summary>
    public static string Child => _area.Text(71);
    /// <summary>
    /// The last capitalised role. The lower-case set starts at 73.
    /// </summary>
    public static string Partner => _area.Text(72);

    /// <summary>The same things in running text, after a name in brackets.</summary>
    public static string FatherLower => _area.Text(73);
    /// <summary>
    /// Positions 73 to 79 are the same roles in lower case. They fill {role} in OnBothSides and
    /// MovesOver, after a name in brackets. They are separate entries, not lower-cased copies of 66
    /// to 72, because some languages change more than the first letter in running text.
    /// </summary>
    public static string MotherLower => _area.Text(74);
    /// <summary>
    /// See MotherLower.
    /// </summary>
    public static string ParentLower => _area.Text(75);
    /// <summary>
    /// See MotherLower.
    /// </summary>
    public static string SonLower => _area.Text(76);
    /// <summary>
    /// See MotherLower.
    /// </summary>
    public static string DaughterLower => _area.Text(77);
    /// <summary>
    /// See MotherLower.
    /// </summary>
    public static string ChildLower => _area.Text(78);
    /// <summary>
    /// The last lower-case role. The living and privacy words start at 80.
    /// </summary>
    public static string PartnerLower => _area.Text(79);

    /// <summary>The living status, as the page shows it.</summary>
    public static string Deceased => _area.Text(80);

    /// <summary>The living status: decided from what is recorded.</summary>
    public static string Automatic => _area.Text(81);

    /// <summary>The privacy setting: private.</summary>
    public static string Private => _area.Text(82);

    /// <summary>The privacy setting: public.</summary>
    public static string Public => _area.Text(83);

    /// <summary>The privacy setting: neither private nor public.</summary>
    public static string Default => _area.Text(84);

    /// <summary>The editor's note once a merge is done, with the undo hanging off it.</summary>
    public static string MergedMessage(object description) =>
        _area.Format(85, description);

    /// <summary>The blocker: a person cannot be merged with themselves.</summary>
    public static string MergeSelf => _area.Text(86);

    /// <summary>The blocker: one of the two is no longer in the database.</summary>
    public static string NotInDatabase => _area.Text(87);

    /// <summary>The blocker: one of the two is locked in the database.</summary>
    public static string PersonLocked => _area.Text(88);

    /// <summary>
    /// The blocker: after the merge one of them would be their own ancestor.
    /// <paramref name="name"/> is the person the refusal is about.
    /// </summary>
    public static string OwnAncestor(object name) => _area.Format(89, name);

    /// <summary>The problem: the merged person would have more than two birth parents.</summary>
    public static string MoreThanTwoParents(object name) => _area.Format(90, name);

    /// <summary>The problem: the merged person would have two birth fathers.</summary>
    public static string TwoFathersRefused(object name) => _area.Format(91, name);

    /// <summary>The problem: the merged person would have two birth mothers.</summary>
    public static string TwoMothersRefused(object name) => _area.Format(92, name);

    /// <summary>
    /// The analysis note written on the parent link that is kept as disproven, naming both
    /// people that were merged (<paramref name="kept"/> and <paramref name="other"/> are names).
    /// </summary>
    public static string DisprovenNote(object kept, object other) =>
        _area.Format(93, kept, other);

    /// <summary>Stands in for a person's name when the person has none, in running text.</summary>
    public static string ThePerson => _area.Text(94);
}
