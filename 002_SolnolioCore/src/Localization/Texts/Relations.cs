/*
 * Supplies the texts used when adding and checking family relationships between people in a tree,
 * each as a static member over one shared TextArea named "Relations". A property with no arguments
 * calls Text with a fixed index, and a method with arguments calls Format with an index plus the
 * values to insert. That index ties three parallel sequences together: the member order, the key
 * list and the TextEntry list given to the TextArea constructor, so position n in each belongs to
 * the same text. Each entry holds the English wording and the names of its placeholders, and some
 * also hold a Note saying where the text appears.
 */
namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// The members are expression bodies only, so they keep no state of their own and each call goes
/// back to the static readonly _area, which C# sets up before any member can read it.
/// </summary>
public static class Relations
{
	/// <summary>
	/// Indices 0 to 5 are the six kinds of relation, and their entry notes say they are choices in
	/// the relationships table. Father and Mother sit beside a plain Parent, so a parent whose sex
	/// is not given has its own label.
	/// </summary>
	public static string KindFather => _area.Text(0);

	public static string KindMother => _area.Text(1);

	public static string KindParent => _area.Text(2);

	public static string KindChild => _area.Text(3);

	public static string KindPartner => _area.Text(4);

	public static string KindSibling => _area.Text(5);

	/// <summary>
	/// Whether a member uses Text or Format follows its entry: RelatedAs (6) and KindOfLinkTip (8)
	/// list no placeholder names, while HowRelated (7) and KindOfLinkTo (9) each list "name" and
	/// are screen reader names according to their notes.
	/// </summary>
	public static string RelatedAs => _area.Text(6);

	/// <summary>
	/// Example of the index chain: 7 picks the eighth key, "HowRelated", and the eighth entry, "How
	/// {name} is related", whose one placeholder name "name" matches the one argument passed here.
	/// </summary>
	public static string HowRelated(object name) => _area.Format(7, name);

	public static string KindOfLinkTip => _area.Text(8);

	public static string KindOfLinkTo(object name) => _area.Format(9, name);

	public static string RemoveRelationship => _area.Text(10);

	public static string ProblemsWith(object name) => _area.Format(11, name);

	public static string Relationships => _area.Text(12);

	/// <summary>
	/// TheNewPerson (13) and TheNewPersonStart (14) differ only in capitalization; the notes put
	/// the lowercase one inside a sentence and the capitalized one at its start. For example,
	/// TooManyBirthParents (27) opens with {who}, so its note asks for "The new person", while
	/// SharedTooManyBirthParents (26) has {who} mid-sentence and asks for "the new person".
	/// </summary>
	public static string TheNewPerson => _area.Text(13);

	public static string TheNewPersonStart => _area.Text(14);

	/// <summary>
	/// According to its note, AParent (15) goes in place of the name of a parent who is not known.
	/// </summary>
	public static string AParent => _area.Text(15);

	public static string SearchPlaceholder => _area.Text(16);

	/// <summary>
	/// Indices 17 to 19 each take one name and report a problem with a single chosen person:
	/// already in the list, no longer in the tree, or related to themselves.
	/// </summary>
	public static string AlreadyInList(object name) => _area.Format(17, name);

	public static string NoLongerInTree(object name) => _area.Format(18, name);

	public static string RelatedToThemselves(object name) => _area.Format(19, name);

	/// <summary>
	/// In 20 to 23, name is the chosen relative and, per the notes, who is a person's name or the
	/// lowercase new-person text. Format receives them in the order the entry lists its names, so
	/// passing them the other way round swaps the people in the sentence.
	/// </summary>
	public static string RecordedParent(object name, object who) => _area.Format(20, name, who);

	public static string RecordedChild(object name, object who) => _area.Format(21, name, who);

	public static string RecordedPartners(object name, object who) => _area.Format(22, name, who);

	public static string RecordedSiblings(object name, object who) => _area.Format(23, name, who);

	/// <summary>
	/// Entries 24 and 25 report the same outcome from opposite sides. The first takes the couple as
	/// who and other and names the child; the second takes the two parents as first and second and
	/// who as the child. Each parameter list follows its entry's name list, so the argument order
	/// differs between them.
	/// </summary>
	public static string CoupleMadeWithChild(object who, object other, object child) =>
		_area.Format(24, who, other, child);

	public static string CoupleMadeOfParents(object first, object second, object who) =>
		_area.Format(25, first, second, who);

	/// <summary>
	/// From 26 to 31 the checks come in pairs. Each Shared variant, at the even index, blames
	/// sharing a sibling's parents and takes that sibling as name. The odd index that follows
	/// states the same outcome for who alone, at the start of the sentence. Entries 71 to 73 repeat
	/// the three outcomes with no names.
	/// </summary>
	public static string SharedTooManyBirthParents(object name, object who) => _area.Format(26, name, who);

	public static string TooManyBirthParents(object who) => _area.Format(27, who);

	public static string SharedTwoBirthFathers(object name, object who) => _area.Format(28, name, who);

	public static string TwoBirthFathers(object who) => _area.Format(29, who);

	public static string SharedTwoBirthMothers(object name, object who) => _area.Format(30, name, who);

	public static string TwoBirthMothers(object who) => _area.Format(31, who);

	/// <summary>
	/// Entries 32 to 34 describe a child who cannot take another parent. Their nameless
	/// counterparts are 74 and 75, and 75 covers both the father case (33) and the mother case
	/// (34).
	/// </summary>
	public static string ChildHasTwoParents(object name) => _area.Format(32, name);

	public static string ChildHasBirthFather(object name) => _area.Format(33, name);

	public static string ChildHasBirthMother(object name) => _area.Format(34, name);

	/// <summary>
	/// The New variant (35) takes only name and speaks of "the parents chosen here". Entry 36 also
	/// takes who and speaks of who's parents, where who is, per its note, the person the
	/// relationships are added to. Entries 38 and 39 follow the same pattern for a child who is an
	/// ancestor.
	/// </summary>
	public static string SiblingWithoutParentsNew(object name) => _area.Format(35, name);

	public static string SiblingWithoutParents(object name, object who) => _area.Format(36, name, who);

	public static string AlsoAParent(object name, object who) => _area.Format(37, name, who);

	public static string ChildIsAncestorNew(object name) => _area.Format(38, name);

	public static string ChildIsAncestor(object name, object who) => _area.Format(39, name, who);

	/// <summary>
	/// The Sibling-prefixed messages (40, 43, 48, 51, 54, 57) describe a parent of name rather than
	/// name itself; for example, 43 reads "A parent of {name} was born after {who}." Only 51 and 54
	/// name the mother, while the others say "a parent".
	/// </summary>
	public static string SiblingParentIsDescendant(object name, object who) => _area.Format(40, name, who);

	public static string ParentIsDescendant(object name, object who) => _area.Format(41, name, who);

	public static string ChildBornBefore(object name, object who) => _area.Format(42, name, who);

	public static string SiblingParentBornAfter(object name, object who) => _area.Format(43, name, who);

	public static string ParentBornAfter(object name, object who) => _area.Format(44, name, who);

	/// <summary>
	/// Entries 45 and 46 take only a name and state the recorded sex, without giving a reason.
	/// </summary>
	public static string RecordedAsFemale(object name) => _area.Format(45, name);

	public static string RecordedAsMale(object name) => _area.Format(46, name);

	/// <summary>
	/// The age checks come in threes. Self (47, 50) puts who first as the parent and name as the
	/// child whose birth is meant, while the Sibling and plain variants put name first and who's
	/// birth last. Every one takes age as its second argument, matching its entry's name list, and
	/// the notes give age as a number of years. The age bound itself comes only from that argument.
	/// </summary>
	public static string SelfTooYoung(object who, object age, object name) => _area.Format(47, who, age, name);

	public static string SiblingParentTooYoung(object name, object age, object who) =>
		_area.Format(48, name, age, who);

	public static string ParentTooYoung(object name, object age, object who) => _area.Format(49, name, age, who);

	/// <summary>
	/// Among the over-age texts 50 to 52, only the sibling variant (51) speaks of a mother; 50 and
	/// 52 give the age of the named person.
	/// </summary>
	public static string SelfTooOld(object who, object age, object name) => _area.Format(50, who, age, name);

	public static string SiblingMotherTooOld(object name, object age, object who) =>
		_area.Format(51, name, age, who);

	public static string MotherTooOld(object name, object age, object who) => _area.Format(52, name, age, who);

	/// <summary>
	/// The death checks 53 to 58 run through the Self, Sibling and plain order twice: first for
	/// dying before the birth, then for dying more than a year before it. In the second set the
	/// sibling variant says "a parent" instead of "mother".
	/// </summary>
	public static string SelfDiedBefore(object who, object name) => _area.Format(53, who, name);

	public static string SiblingMotherDiedBefore(object name, object who) => _area.Format(54, name, who);

	public static string DiedBefore(object name, object who) => _area.Format(55, name, who);

	public static string SelfDiedLongBefore(object who, object name) => _area.Format(56, who, name);

	public static string SiblingParentDiedLongBefore(object name, object who) => _area.Format(57, name, who);

	public static string DiedLongBefore(object name, object who) => _area.Format(58, name, who);

	/// <summary>
	/// Entries 59 to 70 are fixed sentences with no names, so only Text reads them. Some of them,
	/// such as 61, 66 and 69, describe records that have left the database or changed elsewhere.
	/// </summary>
	public static string CannotBeSaved => _area.Text(59);

	public static string SelfRelated => _area.Text(60);

	public static string RelativeGone => _area.Text(61);

	public static string AlreadyPartners => _area.Text(62);

	public static string AlreadySiblings => _area.Text(63);

	public static string AlreadyParentAndChild => _area.Text(64);

	public static string NoOneChosen => _area.Text(65);

	public static string FamilyGone => _area.Text(66);

	public static string CoupleComplete => _area.Text(67);

	public static string OwnPartner => _area.Text(68);

	public static string ChildNotInFamily => _area.Text(69);

	public static string ChosenTwice => _area.Text(70);

	/// <summary>
	/// Entries 71 to 79 are nameless versions of the checks above, and 80 is the plural form of 59.
	/// </summary>
	public static string RuleTooManyBirthParents => _area.Text(71);

	public static string RuleTwoBirthFathers => _area.Text(72);

	public static string RuleTwoBirthMothers => _area.Text(73);

	public static string RuleChildHasTwoParents => _area.Text(74);

	public static string RuleChildHasParentOfSameSex => _area.Text(75);

	public static string RuleSiblingWithoutParents => _area.Text(76);

	public static string RuleAlsoAParent => _area.Text(77);

	public static string RuleOwnAncestor => _area.Text(78);

	public static string RuleParentBornAfterChild => _area.Text(79);

	public static string RulesCannotBeSaved => _area.Text(80);

	/// <summary>
	/// The constructor receives the area name, then the key array, then the entries, so key n and
	/// entry n must match member n. Each key equals its member's name; for example, key 29
	/// "TwoBirthFathers" pairs with "{who} would have two birth fathers." A new text must go at the
	/// same position in all three sequences. Inserting one in the middle moves every later
	/// position, so the indices in the members above would no longer match. C# allows the comma
	/// after the last key.
	/// </summary>
	internal static readonly TextArea _area = new TextArea("Relations",
		new[]
		{
			"KindFather",
			"KindMother",
			"KindParent",
			"KindChild",
			"KindPartner",
			"KindSibling",
			"RelatedAs",
			"HowRelated",
			"KindOfLinkTip",
			"KindOfLinkTo",
			"RemoveRelationship",
			"ProblemsWith",
			"Relationships",
			"TheNewPerson",
			"TheNewPersonStart",
			"AParent",
			"SearchPlaceholder",
			"AlreadyInList",
			"NoLongerInTree",
			"RelatedToThemselves",
			"RecordedParent",
			"RecordedChild",
			"RecordedPartners",
			"RecordedSiblings",
			"CoupleMadeWithChild",
			"CoupleMadeOfParents",
			"SharedTooManyBirthParents",
			"TooManyBirthParents",
			"SharedTwoBirthFathers",
			"TwoBirthFathers",
			"SharedTwoBirthMothers",
			"TwoBirthMothers",
			"ChildHasTwoParents",
			"ChildHasBirthFather",
			"ChildHasBirthMother",
			"SiblingWithoutParentsNew",
			"SiblingWithoutParents",
			"AlsoAParent",
			"ChildIsAncestorNew",
			"ChildIsAncestor",
			"SiblingParentIsDescendant",
			"ParentIsDescendant",
			"ChildBornBefore",
			"SiblingParentBornAfter",
			"ParentBornAfter",
			"RecordedAsFemale",
			"RecordedAsMale",
			"SelfTooYoung",
			"SiblingParentTooYoung",
			"ParentTooYoung",
			"SelfTooOld",
			"SiblingMotherTooOld",
			"MotherTooOld",
			"SelfDiedBefore",
			"SiblingMotherDiedBefore",
			"DiedBefore",
			"SelfDiedLongBefore",
			"SiblingParentDiedLongBefore",
			"DiedLongBefore",
			"CannotBeSaved",
			"SelfRelated",
			"RelativeGone",
			"AlreadyPartners",
			"AlreadySiblings",
			"AlreadyParentAndChild",
			"NoOneChosen",
			"FamilyGone",
			"CoupleComplete",
			"OwnPartner",
			"ChildNotInFamily",
			"ChosenTwice",
			"RuleTooManyBirthParents",
			"RuleTwoBirthFathers",
			"RuleTwoBirthMothers",
			"RuleChildHasTwoParents",
			"RuleChildHasParentOfSameSex",
			"RuleSiblingWithoutParents",
			"RuleAlsoAParent",
			"RuleOwnAncestor",
			"RuleParentBornAfterChild",
			"RulesCannotBeSaved",
		},
		new TextEntry("Father")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Mother")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Parent")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Child")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Partner")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Sibling")
			{Note = "How a person in the tree is related to the person: a choice in the relationships table."},
		new TextEntry("Related as…") {Note = "Shown in an empty choice of how a person is related."},
		new TextEntry("How {name} is related", "name")
			{Note = "Screen reader name of the choice of relationship of a person."},
		new TextEntry("The kind of parent and child link"),
		new TextEntry("Kind of link to {name}", "name")
			{Note = "Screen reader name of the choice of the kind of parent and child link."},
		new TextEntry("Remove this relationship"),
		new TextEntry("Problems with {name}", "name")
			{Note = "Screen reader name of the list of problems with a relationship."},
		new TextEntry("Relationships") {Note = "Screen reader name of the table of relationships to add."},
		new TextEntry("the new person")
			{Note = "Stands in for the name of a person being added, inside a sentence."},
		new TextEntry("The new person")
			{Note = "Stands in for the name of a person being added, at the start of a sentence."},
		new TextEntry("a parent") {Note = "Stands in for the name of a parent that is not known."},
		new TextEntry("Search the tree for a parent, child, partner or sibling"),
		new TextEntry("{name} is already in the list.", "name"),
		new TextEntry("{name} is no longer in the tree.", "name"),
		new TextEntry("{name} cannot be related to themselves.", "name"),
		new TextEntry("{name} is already recorded as a parent of {who}.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} is already recorded as a child of {who}.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} and {who} are already recorded as partners.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} and {who} are already recorded as siblings.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{who} and {other} will be recorded as a couple, as {child}'s parents.", "who", "other",
				"child")
			{Note = "who is a person's name, or \"The new person\"; other and child are names."},
		new TextEntry("{first} and {second} will be recorded as a couple, as {who}'s parents.", "first", "second",
				"who")
			{Note = "who is a person's name, or \"the new person\"; first and second are names."},
		new TextEntry("Sharing {name}'s parents would give {who} more than two birth parents.", "name", "who")
			{Note = "name is a sibling's name; who is a person's name, or \"the new person\"."},
		new TextEntry("{who} would have more than two birth parents.", "who")
			{Note = "who is a person's name, or \"The new person\"."},
		new TextEntry("Sharing {name}'s parents would give {who} two birth fathers.", "name", "who")
			{Note = "name is a sibling's name; who is a person's name, or \"the new person\"."},
		new TextEntry("{who} would have two birth fathers.", "who")
			{Note = "who is a person's name, or \"The new person\"."},
		new TextEntry("Sharing {name}'s parents would give {who} two birth mothers.", "name", "who")
			{Note = "name is a sibling's name; who is a person's name, or \"the new person\"."},
		new TextEntry("{who} would have two birth mothers.", "who")
			{Note = "who is a person's name, or \"The new person\"."},
		new TextEntry("{name} already has two birth parents.", "name"),
		new TextEntry("{name} already has a birth father.", "name"),
		new TextEntry("{name} already has a birth mother.", "name"),
		new TextEntry(
				"{name} has no parents recorded, so the two cannot share the parents chosen here. Add {name}'s parents first, or leave the parents out.",
				"name"),
		new TextEntry(
				"{name} has no parents recorded, so the two cannot share {who}'s parents. Link {name} to them as their child instead.",
				"name", "who") {Note = "who is the name of the person the relationships are added to."},
		new TextEntry("{name} is a parent of a sibling chosen here, so would also be {who}'s parent.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} is an ancestor of a parent chosen here, so cannot also be a child.", "name"),
		new TextEntry("{name} is above {who} in the tree, so cannot also be their child.", "name", "who")
			{Note = "who is the name of the person the relationships are added to."},
		new TextEntry("A parent of {name} is below {who} in the tree, so cannot also be their parent.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} is below {who} in the tree, so cannot also be their parent.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} was born before {who}, so cannot be their child.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("A parent of {name} was born after {who}.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} was born after {who}, so cannot be their parent.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} is recorded as female.", "name"),
		new TextEntry("{name} is recorded as male.", "name"),
		new TextEntry("{who} would have been under {age} at {name}'s birth.", "who", "age", "name")
			{Note = "who is a person's name, or \"The new person\"; age is a number of years."},
		new TextEntry("A parent of {name} would have been under {age} at {who}'s birth.", "name", "age", "who")
			{Note = "who is a person's name, or \"the new person\"; age is a number of years."},
		new TextEntry("{name} would have been under {age} at {who}'s birth.", "name", "age", "who")
			{Note = "who is a person's name, or \"the new person\"; age is a number of years."},
		new TextEntry("{who} would have been over {age} at {name}'s birth.", "who", "age", "name")
			{Note = "who is a person's name, or \"The new person\"; age is a number of years."},
		new TextEntry("{name}'s mother would have been over {age} at {who}'s birth.", "name", "age", "who")
			{Note = "who is a person's name, or \"the new person\"; age is a number of years."},
		new TextEntry("{name} would have been over {age} at {who}'s birth.", "name", "age", "who")
			{Note = "who is a person's name, or \"the new person\"; age is a number of years."},
		new TextEntry("{who} died before {name} was born.", "who", "name")
			{Note = "who is a person's name, or \"The new person\"."},
		new TextEntry("{name}'s mother died before {who} was born.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} died before {who} was born.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{who} died more than a year before {name} was born.", "who", "name")
			{Note = "who is a person's name, or \"The new person\"."},
		new TextEntry("A parent of {name} died more than a year before {who} was born.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("{name} died more than a year before {who} was born.", "name", "who")
			{Note = "who is a person's name, or \"the new person\"."},
		new TextEntry("This relationship cannot be saved."),
		new TextEntry("A person cannot be related to themselves."),
		new TextEntry("Someone chosen as a relative is not in the database. They may have been deleted."),
		new TextEntry("They are already recorded as partners."),
		new TextEntry("They are already recorded as siblings."),
		new TextEntry("They are already recorded as parent and child."),
		new TextEntry("No one is chosen to link."),
		new TextEntry(
			"This family is not in the database any more. It may have been changed elsewhere."),
		new TextEntry("Both partners of this couple are recorded already."),
		new TextEntry("A person cannot be their own partner."),
		new TextEntry(
			"A child is no longer linked to this family. It may have been changed elsewhere."),
		new TextEntry("The same person is chosen twice."),
		new TextEntry("A person cannot have more than two birth parents."),
		new TextEntry("A person cannot have two birth fathers."),
		new TextEntry("A person cannot have two birth mothers."),
		new TextEntry("The child already has two birth parents."),
		new TextEntry("The child already has a birth parent of the same sex."),
		new TextEntry("A sibling has no parents recorded to share with the parents chosen."),
		new TextEntry("Someone chosen would also become a parent, through a sibling's parents."),
		new TextEntry("A person cannot be their own ancestor."),
		new TextEntry("A parent cannot be born after their child."),
		new TextEntry("The relationships cannot be saved.")
	);
}
