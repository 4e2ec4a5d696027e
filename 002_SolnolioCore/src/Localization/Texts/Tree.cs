namespace Solnolio.Core.Localization.Texts;

/// <summary>
/// Text the family tree and the focus person pickers its buttons open show.
/// </summary>
public static class Tree
{
	/// <summary>
	/// A tip for the button that opens the options; CollapseOptions is its counterpart while they
	/// are open.
	/// </summary>
	public static string ShowOptions => _area.Text(0);
	/// <summary>
	/// Title of the tree options panel itself; the headings in capitals below are its sections.
	/// </summary>
	public static string OptionsTitle => _area.Text(1);
	/// <summary>
	/// Tip while the options are open; ShowOptions is its counterpart while they are closed.
	/// </summary>
	public static string CollapseOptions => _area.Text(2);
	/// <summary>Heading in capitals in the tree options: the person the tree is centered on.</summary>
	public static string FocusHeading => _area.Text(3);
	/// <summary>Button that opens a search for the person to center the tree on.</summary>
	public static string ChoosePerson => _area.Text(4);
	/// <summary>
	/// A tip for the Home button; Home is its short label.
	/// </summary>
	public static string GoHomeTip => _area.Text(5);
	/// <summary>Button that centers the tree on the home person.</summary>
	public static string Home => _area.Text(6);
	/// <summary>Heading in capitals in the tree options, over the choice of which relatives to show.</summary>
	public static string ShowHeading => _area.Text(7);
	/// <summary>
	/// A screen-reader name for the choice under the SHOW heading.
	/// </summary>
	public static string DirectionName => _area.Text(8);
	/// <summary>Heading in capitals in the tree options, over the choice of chart, fan chart or outline.</summary>
	public static string ViewHeading => _area.Text(9);
	/// <summary>
	/// A screen-reader name for the choice under the VIEW heading.
	/// </summary>
	public static string ViewName => _area.Text(10);
	/// <summary>
	/// A name for the choice between vertical and horizontal; OrientationTip says what each one
	/// does.
	/// </summary>
	public static string OrientationName => _area.Text(11);
	/// <summary>
	/// Vertical puts ancestors above; horizontal puts ancestors to the right and descendants to the
	/// left. The ParentsShownAbove and ParentsShownRight menu headings follow the same sides.
	/// </summary>
	public static string OrientationTip => _area.Text(12);
	/// <summary>
	/// A name for the choice of how far the fan opens; FanHalf and FanFull are two of its options.
	/// </summary>
	public static string FanAngleName => _area.Text(13);
	/// <summary>
	/// Lists three openings: a half circle, 240 degrees and a full circle. Only the half and full
	/// options have their own entries here.
	/// </summary>
	public static string FanAngleTip => _area.Text(14);
	/// <summary>Heading in capitals in the tree options.</summary>
	public static string GenerationsHeading => _area.Text(15);
	/// <summary>Label of the number of generations of ancestors shown.</summary>
	public static string Ancestors => _area.Text(16);
	/// <summary>
	/// A screen-reader name for the ancestors generation count; Ancestors is the visible label.
	/// </summary>
	public static string AncestorsName => _area.Text(17);
	/// <summary>Label of the number of generations of descendants shown.</summary>
	public static string Descendants => _area.Text(18);
	/// <summary>
	/// A screen-reader name for the descendants generation count; Descendants is the visible label.
	/// </summary>
	public static string DescendantsName => _area.Text(19);
	/// <summary>
	/// A short label; ResetChartTip and ResetChartButtonTip say what it does.
	/// </summary>
	public static string ResetChart => _area.Text(20);
	/// <summary>
	/// ResetChartButtonTip repeats this text with the "Reset chart:" label in front, so a change
	/// here needs the same change there.
	/// </summary>
	public static string ResetChartTip => _area.Text(21);
	/// <summary>
	/// A separate entry from ResetChartTip because it starts with the label. Keep the two in step.
	/// </summary>
	public static string ResetChartButtonTip => _area.Text(22);
	/// <summary>Heading in capitals in the tree options.</summary>
	public static string DisplayHeading => _area.Text(23);
	/// <summary>Option: show partners in the tree.</summary>
	public static string Partners => _area.Text(24);
	/// <summary>
	/// Sits under Partners. ChildrenWithOthers is an option under this one, as its note says.
	/// </summary>
	public static string OnePartner => _area.Text(25);
	/// <summary>
	/// Tells the user they can switch the partner shown from the card's partner marker or its menu.
	/// </summary>
	public static string OnePartnerTip => _area.Text(26);
	/// <summary>Option under One partner at a time: children with the partners not shown.</summary>
	public static string ChildrenWithOthers => _area.Text(27);
	/// <summary>
	/// Children with partners not shown stay under the one parent who is shown.
	/// </summary>
	public static string ChildrenWithOthersTip => _area.Text(28);
	/// <summary>
	/// A separate option from ChildrenWithOthers: children the focus person's partners had with
	/// others, shown with those other partners.
	/// </summary>
	public static string PartnersOtherChildren => _area.Text(29);
	/// <summary>
	/// Concerns only the focus person's partners.
	/// </summary>
	public static string PartnersOtherChildrenTip => _area.Text(30);
	/// <summary>Option: show the focus person's siblings.</summary>
	public static string Siblings => _area.Text(31);
	/// <summary>
	/// Only the focus person's siblings are shown by this option; the tip sends users to a button
	/// on the top edge of other persons' cards.
	/// </summary>
	public static string SiblingsTip => _area.Text(32);
	/// <summary>
	/// Shows the parents' other partners beside them.
	/// </summary>
	public static string ParentsOtherPartners => _area.Text(33);
	/// <summary>
	/// Half siblings go under their own couple.
	/// </summary>
	public static string ParentsOtherPartnersTip => _area.Text(34);
	/// <summary>
	/// The horizontal chart shows no siblings or parents' other partners, so this note goes with
	/// those options.
	/// </summary>
	public static string HorizontalNote => _area.Text(35);
	/// <summary>
	/// A label for the placeholder cards LegendMissingParent describes.
	/// </summary>
	public static string MissingParents => _area.Text(36);
	/// <summary>
	/// Covers birth parents only, above the focus person and the ancestors, and the chart view
	/// only.
	/// </summary>
	public static string MissingParentsTip => _area.Text(37);
	/// <summary>
	/// A label of an option with no translator note and no tip of its own.
	/// </summary>
	public static string LifeDates => _area.Text(38);
	/// <summary>Option: show persons' pictures on their cards.</summary>
	public static string Pictures => _area.Text(39);
	/// <summary>
	/// Pictures are left out when zoomed out to names only, whatever this option says.
	/// </summary>
	public static string PicturesTip => _area.Text(40);
	/// <summary>Heading in capitals in the tree options.</summary>
	public static string SpacingHeading => _area.Text(41);
	/// <summary>Screen-reader name of the choice of spacing between cards.</summary>
	public static string SpacingName => _area.Text(42);
	/// <summary>Heading in capitals in the tree options, over the choice of picture size.</summary>
	public static string PicturesHeading => _area.Text(43);
	/// <summary>
	/// A screen-reader name for the picture size choice; PictureSmall and PictureLarge are its
	/// options.
	/// </summary>
	public static string PictureSizeName => _area.Text(44);
	/// <summary>Heading of the family tree page.</summary>
	public static string Title => _area.Text(45);
	/// <summary>The key in brackets is the shortcut.</summary>
	public static string ZoomOutTip => _area.Text(46);
	/// <summary>The key in brackets is the shortcut.</summary>
	public static string ZoomInTip => _area.Text(47);
	/// <summary>The key in brackets is the shortcut.</summary>
	public static string FitTip => _area.Text(48);
	/// <summary>
	/// A label of its own, kept separate from FitTip, which carries the shortcut key.
	/// </summary>
	public static string FitToWindow => _area.Text(49);
	/// <summary>Opens the person's page.</summary>
	public static string OpenPerson => _area.Text(50);
	/// <summary>Opens the person's page in a new workspace tab and leaves the tree as it is.</summary>
	public static string OpenPersonInNewTab => _area.Text(51);
	/// <summary>
	/// Falls back to the focus person when no one is selected.
	/// </summary>
	public static string OpenSelectedTip => _area.Text(52);
	/// <summary>Heading in capitals of what the chart's lines and symbols mean.</summary>
	public static string LegendHeading => _area.Text(53);
	/// <summary>Legend: what a solid line means.</summary>
	public static string LegendBirth => _area.Text(54);
	/// <summary>Legend: what a dashed line means (an adoptive link, or a couple who are not married).</summary>
	public static string LegendAdoptionPartnership => _area.Text(55);
	/// <summary>Legend of the fan chart: what a dashed line means.</summary>
	public static string LegendAdoption => _area.Text(56);
	/// <summary>Legend: what a dotted line means (foster, step and guardian links).</summary>
	public static string LegendFoster => _area.Text(57);
	/// <summary>Legend: what a line in the warning color means.</summary>
	public static string LegendChallenged => _area.Text(58);
	/// <summary>Legend: a card with a dashed edge (pedigree collapse).</summary>
	public static string LegendDuplicate => _area.Text(59);
	/// <summary>Legend: a placeholder card.</summary>
	public static string LegendMissingParent => _area.Text(60);
	/// <summary>
	/// A legend entry with no translator note.
	/// </summary>
	public static string LegendDirectLine => _area.Text(61);
	/// <summary>
	/// Legend: clicking shows more relatives.
	/// </summary>
	public static string LegendMore => _area.Text(62);
	/// <summary>Legend: the symbol that switches between sets of parents.</summary>
	public static string LegendParentLines => _area.Text(63);
	/// <summary>Legend: the symbol of partners not shown.</summary>
	public static string LegendHiddenPartners => _area.Text(64);
	/// <summary>
	/// A screen-reader name for the outline view, which ViewOutline's note calls an indented list.
	/// </summary>
	public static string OutlineName => _area.Text(65);
	/// <summary>
	/// A question heading asking who the tree should start with.
	/// </summary>
	public static string StartHeading => _area.Text(66);
	/// <summary>
	/// Tells the user that a double-click centers the tree on that person.
	/// </summary>
	public static string StartHelp => _area.Text(67);
	/// <summary>Show ancestors and descendants.</summary>
	public static string DirectionBoth => _area.Text(68);
	/// <summary>Show ancestors only.</summary>
	public static string DirectionAncestors => _area.Text(69);
	/// <summary>Show descendants only.</summary>
	public static string DirectionDescendants => _area.Text(70);
	/// <summary>Spacing between the chart's cards.</summary>
	public static string SpacingCompact => _area.Text(71);
	/// <summary>Spacing between the chart's cards.</summary>
	public static string SpacingSpacious => _area.Text(72);
	/// <summary>Size of pictures on the chart's cards.</summary>
	public static string PictureSmall => _area.Text(73);
	/// <summary>Size of pictures on the chart's cards.</summary>
	public static string PictureLarge => _area.Text(74);
	/// <summary>The tree drawn as a chart of cards.</summary>
	public static string ViewChart => _area.Text(75);
	/// <summary>The ancestors drawn as a fan chart.</summary>
	public static string ViewFan => _area.Text(76);
	/// <summary>
	/// The fan view shows ancestors only: no descendants, partners, siblings or pictures.
	/// </summary>
	public static string ViewFanTip => _area.Text(77);
	/// <summary>The tree written as an indented list.</summary>
	public static string ViewOutline => _area.Text(78);
	/// <summary>The fan chart opens a half circle.</summary>
	public static string FanHalf => _area.Text(79);
	/// <summary>The fan chart opens a full circle.</summary>
	public static string FanFull => _area.Text(80);
	/// <summary>
	/// One of the two orientation options; OrientationTip says what it does.
	/// </summary>
	public static string OrientationVertical => _area.Text(81);
	/// <summary>
	/// The horizontal chart has no siblings or parents' other partners; see HorizontalNote.
	/// </summary>
	public static string OrientationHorizontal => _area.Text(82);
	/// <summary>A partner in a menu: name and life span (“Kari Olsdatter (1850 – 1920)”).</summary>
	public static string NameWithLife(object name, object life) => _area.Format(83, name, life);
	/// <summary>name is a person's name.</summary>
	public static string ChildLocked(object name) => _area.Format(84, name);
	/// <summary>
	/// Follows ChildLocked: parents of a locked person can only be added after unlocking them on
	/// their person page.
	/// </summary>
	public static string UnlockToAddParents => _area.Text(85);
	/// <summary>
	/// Error when adding a parent fails.
	/// </summary>
	public static string ParentNotAdded => _area.Text(86);
	/// <summary>Title of Add person; name is the child's name.</summary>
	public static string AddFatherOf(object name) => _area.Format(87, name);
	/// <summary>Title of Add person; name is the child's name.</summary>
	public static string AddMotherOf(object name) => _area.Format(88, name);
	/// <summary>Title of Add person; name is the child's name.</summary>
	public static string AddParentOf(object name) => _area.Format(89, name);
	/// <summary>
	/// ParentsBirth to ParentsOther label the kinds of parent sets in a person's menu.
	/// </summary>
	public static string ParentsBirth => _area.Text(90);
	/// <summary>
	/// Goes with the dashed line in the legend.
	/// </summary>
	public static string ParentsAdopted => _area.Text(91);
	/// <summary>
	/// Foster, step and guardian links go with the dotted line in the legend.
	/// </summary>
	public static string ParentsFoster => _area.Text(92);
	/// <summary>
	/// Hyphenated plural for step-parents.
	/// </summary>
	public static string ParentsStep => _area.Text(93);
	/// <summary>
	/// Guardians take no "parents" word in English.
	/// </summary>
	public static string ParentsGuardian => _area.Text(94);
	/// <summary>Parents by a sealing (Latter-day Saints).</summary>
	public static string ParentsSealing => _area.Text(95);
	/// <summary>
	/// A catch-all label for sets of parents of another kind.
	/// </summary>
	public static string ParentsOther => _area.Text(96);
	/// <summary>limit is the most cards the tree shows.</summary>
	public static string TooMany(object limit) => _area.Format(97, limit);
	/// <summary>In a person's menu; name is the person's name.</summary>
	public static string CenterTreeOn(object name) => _area.Format(98, name);
	/// <summary>
	/// A variant without a name, used when the person is not named.
	/// </summary>
	public static string CenterTreeOnThisPerson => _area.Text(99);
	/// <summary>
	/// ShowAncestors to HidePartners come in show and hide pairs for one person's branches.
	/// </summary>
	public static string ShowAncestors => _area.Text(100);
	/// <summary>
	/// Hides this person's ancestors.
	/// </summary>
	public static string HideAncestors => _area.Text(101);
	/// <summary>
	/// Shows this person's descendants.
	/// </summary>
	public static string ShowDescendants => _area.Text(102);
	/// <summary>
	/// Hides this person's descendants.
	/// </summary>
	public static string HideDescendants => _area.Text(103);
	/// <summary>
	/// Shows this person's siblings.
	/// </summary>
	public static string ShowSiblings => _area.Text(104);
	/// <summary>
	/// Hides this person's siblings.
	/// </summary>
	public static string HideSiblings => _area.Text(105);
	/// <summary>
	/// Shows this person's partners.
	/// </summary>
	public static string ShowPartners => _area.Text(106);
	/// <summary>
	/// Hides this person's partners.
	/// </summary>
	public static string HidePartners => _area.Text(107);
	/// <summary>Heading in a person's menu in the fan chart, over the sets of parents to choose from.</summary>
	public static string ParentsShownOutside => _area.Text(108);
	/// <summary>Heading in a person's menu in the horizontal chart, over the sets of parents to choose from.</summary>
	public static string ParentsShownRight => _area.Text(109);
	/// <summary>Heading in a person's menu in the chart, over the sets of parents to choose from.</summary>
	public static string ParentsShownAbove => _area.Text(110);
	/// <summary>Heading in a person's menu, over the partners to choose from.</summary>
	public static string PartnersShown => _area.Text(111);
	/// <summary>
	/// Undoes OnlyPartner, showing all partners again.
	/// </summary>
	public static string AllPartners => _area.Text(112);
	/// <summary>In a person's menu: show no partner but this one; partner is a name and life span.</summary>
	public static string OnlyPartner(object partner) => _area.Format(113, partner);
	/// <summary>In the chart's menu: scroll the chart to the focus person; name is the person's name.</summary>
	public static string CenterOn(object name) => _area.Format(114, name);
	/// <summary>
	/// A variant without a name of CenterOn.
	/// </summary>
	public static string CenterOnFocus => _area.Text(115);
	/// <summary>
	/// Unlike HideSiblings, this covers siblings opened on every card.
	/// </summary>
	public static string HideAllSiblings => _area.Text(116);
	/// <summary>
	/// A menu label; ShowOptionsMenu is its counterpart.
	/// </summary>
	public static string HideOptions => _area.Text(117);
	/// <summary>In the chart's menu: shows the tree options.</summary>
	public static string ShowOptionsMenu => _area.Text(118);
	/// <summary>
	/// The index each member passes to _area must match its position both in this name list and in
	/// the entry list below. Reordering or inserting without renumbering shifts every later text.
	/// Texts return plain strings; the members with arguments go through Format with named slots.
	/// </summary>
	internal static readonly TextArea _area = new("Tree",
		["ShowOptions", "OptionsTitle", "CollapseOptions", "FocusHeading", "ChoosePerson", "GoHomeTip", "Home", "ShowHeading", "DirectionName", "ViewHeading", "ViewName", "OrientationName", "OrientationTip", "FanAngleName", "FanAngleTip", "GenerationsHeading", "Ancestors", "AncestorsName", "Descendants", "DescendantsName", "ResetChart", "ResetChartTip", "ResetChartButtonTip", "DisplayHeading", "Partners", "OnePartner", "OnePartnerTip", "ChildrenWithOthers", "ChildrenWithOthersTip", "PartnersOtherChildren", "PartnersOtherChildrenTip", "Siblings", "SiblingsTip", "ParentsOtherPartners", "ParentsOtherPartnersTip", "HorizontalNote", "MissingParents", "MissingParentsTip", "LifeDates", "Pictures", "PicturesTip", "SpacingHeading", "SpacingName", "PicturesHeading", "PictureSizeName", "Title", "ZoomOutTip", "ZoomInTip", "FitTip", "FitToWindow", "OpenPerson", "OpenPersonInNewTab", "OpenSelectedTip", "LegendHeading", "LegendBirth", "LegendAdoptionPartnership", "LegendAdoption", "LegendFoster", "LegendChallenged", "LegendDuplicate", "LegendMissingParent", "LegendDirectLine", "LegendMore", "LegendParentLines", "LegendHiddenPartners", "OutlineName", "StartHeading", "StartHelp", "DirectionBoth", "DirectionAncestors", "DirectionDescendants", "SpacingCompact", "SpacingSpacious", "PictureSmall", "PictureLarge", "ViewChart", "ViewFan", "ViewFanTip", "ViewOutline", "FanHalf", "FanFull", "OrientationVertical", "OrientationHorizontal", "NameWithLife", "ChildLocked", "UnlockToAddParents", "ParentNotAdded", "AddFatherOf", "AddMotherOf", "AddParentOf", "ParentsBirth", "ParentsAdopted", "ParentsFoster", "ParentsStep", "ParentsGuardian", "ParentsSealing", "ParentsOther", "TooMany", "CenterTreeOn", "CenterTreeOnThisPerson", "ShowAncestors", "HideAncestors", "ShowDescendants", "HideDescendants", "ShowSiblings", "HideSiblings", "ShowPartners", "HidePartners", "ParentsShownOutside", "ParentsShownRight", "ParentsShownAbove", "PartnersShown", "AllPartners", "OnlyPartner", "CenterOn", "CenterOnFocus", "HideAllSiblings", "HideOptions", "ShowOptionsMenu"],
		new TextEntry("Show the tree options"),
		new TextEntry("Tree options"),
		new TextEntry("Collapse the tree options"),
		new TextEntry("FOCUS PERSON") { Note = "Heading in capitals in the tree options: the person the tree is centered on." },
		new TextEntry("Choose person…") { Note = "Button that opens a search for the person to center the tree on." },
		new TextEntry("Center the tree on the home person"),
		new TextEntry("Home") { Note = "Button that centers the tree on the home person." },
		new TextEntry("SHOW") { Note = "Heading in capitals in the tree options, over the choice of which relatives to show." },
		new TextEntry("Which relatives to show"),
		new TextEntry("VIEW") { Note = "Heading in capitals in the tree options, over the choice of chart, fan chart or outline." },
		new TextEntry("Chart, fan chart or outline"),
		new TextEntry("Chart direction"),
		new TextEntry("Vertical: ancestors above, descendants below. Horizontal: ancestors to the right, descendants to the left"),
		new TextEntry("How far the fan opens"),
		new TextEntry("How far the fan opens: a half circle, 240 degrees or a full circle"),
		new TextEntry("GENERATIONS") { Note = "Heading in capitals in the tree options." },
		new TextEntry("Ancestors") { Note = "Label of the number of generations of ancestors shown." },
		new TextEntry("Generations of ancestors"),
		new TextEntry("Descendants") { Note = "Label of the number of generations of descendants shown." },
		new TextEntry("Generations of descendants"),
		new TextEntry("Reset chart"),
		new TextEntry("Back to the generation limits: show hidden branches again, close branches opened beyond the limits and hide opened siblings"),
		new TextEntry("Reset chart: back to the generation limits: show hidden branches again, close branches opened beyond the limits and hide opened siblings"),
		new TextEntry("DISPLAY") { Note = "Heading in capitals in the tree options." },
		new TextEntry("Partners") { Note = "Option: show partners in the tree." },
		new TextEntry("One partner at a time"),
		new TextEntry("Show one partner beside each person; switch which one from the card's partner marker or menu"),
		new TextEntry("Children with the others") { Note = "Option under One partner at a time: children with the partners not shown." },
		new TextEntry("Keep children with the partners not shown, under their one parent shown"),
		new TextEntry("Partners' other children"),
		new TextEntry("Children the focus person's partners had with others, with those other partners"),
		new TextEntry("Siblings") { Note = "Option: show the focus person's siblings." },
		new TextEntry("The focus person's siblings. Anyone else's open from the button on the top edge of their card"),
		new TextEntry("Parents' other partners"),
		new TextEntry("The parents' other partners beside them; half siblings under their own couple"),
		new TextEntry("The horizontal chart shows no siblings or parents' other partners."),
		new TextEntry("Missing parents"),
		new TextEntry("Placeholder cards for birth parents who are not recorded, above the focus person and the ancestors (chart only)"),
		new TextEntry("Life dates"),
		new TextEntry("Pictures") { Note = "Option: show persons' pictures on their cards." },
		new TextEntry("Persons' pictures on their cards (not when zoomed out to names only)"),
		new TextEntry("SPACING") { Note = "Heading in capitals in the tree options." },
		new TextEntry("Spacing") { Note = "Screen-reader name of the choice of spacing between cards." },
		new TextEntry("PICTURES") { Note = "Heading in capitals in the tree options, over the choice of picture size." },
		new TextEntry("Picture size"),
		new TextEntry("Family tree") { Note = "Heading of the family tree page." },
		new TextEntry("Zoom out (-)") { Note = "The key in brackets is the shortcut." },
		new TextEntry("Zoom in (+)") { Note = "The key in brackets is the shortcut." },
		new TextEntry("Show the whole tree (0)") { Note = "The key in brackets is the shortcut." },
		new TextEntry("Fit to window"),
		new TextEntry("Open person") { Note = "Opens the person's page." },
		new TextEntry("Open person in new tab") { Note = "Opens the person's page in a new workspace tab and leaves the tree as it is." },
		new TextEntry("Open the selected person (or the focus person)"),
		new TextEntry("LEGEND") { Note = "Heading in capitals of what the chart's lines and symbols mean." },
		new TextEntry("Birth, marriage") { Note = "Legend: what a solid line means." },
		new TextEntry("Adoption, partnership") { Note = "Legend: what a dashed line means (an adoptive link, or a couple who are not married)." },
		new TextEntry("Adoption") { Note = "Legend of the fan chart: what a dashed line means." },
		new TextEntry("Foster, step, guardian") { Note = "Legend: what a dotted line means (foster, step and guardian links)." },
		new TextEntry("Challenged link") { Note = "Legend: what a line in the warning color means." },
		new TextEntry("Also shown elsewhere") { Note = "Legend: a card with a dashed edge (pedigree collapse)." },
		new TextEntry("Parent not recorded") { Note = "Legend: a placeholder card." },
		new TextEntry("Direct line: ancestors and descendants"),
		new TextEntry("More relatives: click to show"),
		new TextEntry("Other parents recorded") { Note = "Legend: the symbol that switches between sets of parents." },
		new TextEntry("Other partners not shown") { Note = "Legend: the symbol of partners not shown." },
		new TextEntry("Family tree as a list"),
		new TextEntry("Who should the tree start with?"),
		new TextEntry("Double-click anyone to center the tree on them."),
		new TextEntry("Both directions") { Note = "Show ancestors and descendants." },
		new TextEntry("Ancestors") { Note = "Show ancestors only." },
		new TextEntry("Descendants") { Note = "Show descendants only." },
		new TextEntry("Compact") { Note = "Spacing between the chart's cards." },
		new TextEntry("Spacious") { Note = "Spacing between the chart's cards." },
		new TextEntry("Small") { Note = "Size of pictures on the chart's cards." },
		new TextEntry("Large") { Note = "Size of pictures on the chart's cards." },
		new TextEntry("Chart") { Note = "The tree drawn as a chart of cards." },
		new TextEntry("Fan") { Note = "The ancestors drawn as a fan chart." },
		new TextEntry("Ancestors only: no descendants, partners, siblings or pictures"),
		new TextEntry("Outline") { Note = "The tree written as an indented list." },
		new TextEntry("Half") { Note = "The fan chart opens a half circle." },
		new TextEntry("Full") { Note = "The fan chart opens a full circle." },
		new TextEntry("Vertical"),
		new TextEntry("Horizontal"),
		new TextEntry("{name} ({life})", "name", "life") { Note = "A partner in a menu: name and life span (“Kari Olsdatter (1850 – 1920)”)." },
		new TextEntry("{name} is locked", "name") { Note = "name is a person's name." },
		new TextEntry("Unlock them on their person page to add parents."),
		new TextEntry("The parent could not be added"),
		new TextEntry("Add father of {name}", "name") { Note = "Title of Add person; name is the child's name." },
		new TextEntry("Add mother of {name}", "name") { Note = "Title of Add person; name is the child's name." },
		new TextEntry("Add parent of {name}", "name") { Note = "Title of Add person; name is the child's name." },
		new TextEntry("Birth parents"),
		new TextEntry("Adoptive parents"),
		new TextEntry("Foster parents"),
		new TextEntry("Step-parents"),
		new TextEntry("Guardians"),
		new TextEntry("Sealing parents") { Note = "Parents by a sealing (Latter-day Saints)." },
		new TextEntry("Other parents"),
		new TextEntry("Not everyone fits: the tree stops at {limit:N0} people. Show fewer generations to see the rest.", "limit") { Note = "limit is the most cards the tree shows." },
		new TextEntry("Center the tree on {name}", "name") { Note = "In a person's menu; name is the person's name." },
		new TextEntry("Center the tree on this person"),
		new TextEntry("Show ancestors"),
		new TextEntry("Hide ancestors"),
		new TextEntry("Show descendants"),
		new TextEntry("Hide descendants"),
		new TextEntry("Show siblings"),
		new TextEntry("Hide siblings"),
		new TextEntry("Show partners"),
		new TextEntry("Hide partners"),
		new TextEntry("Parents shown outside") { Note = "Heading in a person's menu in the fan chart, over the sets of parents to choose from." },
		new TextEntry("Parents shown on the right") { Note = "Heading in a person's menu in the horizontal chart, over the sets of parents to choose from." },
		new TextEntry("Parents shown above") { Note = "Heading in a person's menu in the chart, over the sets of parents to choose from." },
		new TextEntry("Partners shown") { Note = "Heading in a person's menu, over the partners to choose from." },
		new TextEntry("All partners"),
		new TextEntry("Only {partner}", "partner") { Note = "In a person's menu: show no partner but this one; partner is a name and life span." },
		new TextEntry("Center on {name}", "name") { Note = "In the chart's menu: scroll the chart to the focus person; name is the person's name." },
		new TextEntry("Center on the focus person"),
		new TextEntry("Hide all siblings"),
		new TextEntry("Hide options"),
		new TextEntry("Show options") { Note = "In the chart's menu: shows the tree options." });
}
