#pragma warning disable format
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of Ættir, in British English.</summary>
public static class Links
{
    /// <summary>
    /// Birth
    ///
    /// Kind of parent and child link: by birth (GEDCOM PEDI BIRTH).
    /// </summary>
    public static string PedigreeBirth => _area.Text(0);

    /// <summary>
    /// Adopted
    ///
    /// Kind of parent and child link (GEDCOM PEDI ADOPTED).
    /// </summary>
    public static string PedigreeAdopted => _area.Text(1);

    /// <summary>
    /// Foster
    ///
    /// Kind of parent and child link (GEDCOM PEDI FOSTER).
    /// </summary>
    public static string PedigreeFoster => _area.Text(2);

    /// <summary>
    /// Step
    ///
    /// Kind of parent and child link: a stepparent and stepchild.
    /// </summary>
    public static string PedigreeStep => _area.Text(3);

    /// <summary>
    /// Guardian
    ///
    /// Kind of parent and child link: a guardian and ward.
    /// </summary>
    public static string PedigreeGuardian => _area.Text(4);

    /// <summary>
    /// Other
    ///
    /// Kind of parent and child link: any other kind.
    /// </summary>
    public static string PedigreeOther => _area.Text(5);

    /// <summary>
    /// Sealing
    ///
    /// Kind of parent and child link: an LDS sealing (GEDCOM PEDI SEALING), kept from imported files.
    /// </summary>
    public static string PedigreeSealing => _area.Text(6);

    /// <summary>
    /// Not assessed
    ///
    /// Status of a parent and child link: the evidence has not been weighed.
    /// </summary>
    public static string StatusNotAssessed => _area.Text(7);

    /// <summary>
    /// Proven
    ///
    /// Status of a parent and child link (GEDCOM STAT PROVEN).
    /// </summary>
    public static string StatusProven => _area.Text(8);

    /// <summary>
    /// Challenged
    ///
    /// Status of a parent and child link: someone doubts it (GEDCOM STAT CHALLENGED).
    /// </summary>
    public static string StatusChallenged => _area.Text(9);

    /// <summary>
    /// Disproven
    ///
    /// Status of a parent and child link: shown to be wrong (GEDCOM STAT DISPROVEN).
    /// </summary>
    public static string StatusDisproven => _area.Text(10);

    /// <summary>
    /// Status of the link
    ///
    /// Screen reader name of the choice of a parent and child link's status.
    /// </summary>
    public static string StatusOfLink => _area.Text(11);

    /// <summary>
    /// {parent} as a parent of {child}
    ///
    /// Under the title of the parent and child link's editor: who the link is between.
    /// </summary>
    public static string Summary(object parent, object child)
        => _area.Format(12, parent, child);

    /// <summary>The evidence shows the link is right.</summary>
    public static string ProvenHelp => _area.Text(13);

    /// <summary>The link is in doubt. Relationships through it are shown as uncertain.</summary>
    public static string ChallengedHelp => _area.Text(14);

    /// <summary>Kept and shown, but nothing is worked out through it.</summary>
    public static string DisprovenHelp => _area.Text(15);

    /// <summary>The evidence for the link has not been weighed yet.</summary>
    public static string NotAssessedHelp => _area.Text(16);

    /// <summary>
    /// Reason
    ///
    /// Why a parent and child link is changed.
    /// </summary>
    public static string Reason => _area.Text(17);

    /// <summary>
    /// "Why (optional)". Placeholder in the Reason box, so saving a link without a reason is
    /// allowed.
    /// </summary>
    public static string ReasonPlaceholder => _area.Text(18);

    /// <summary>
    /// "Add a research task about this link (saved at once)". The task is stored immediately, not
    /// when the editor is saved.
    /// </summary>
    public static string AddTaskTip => _area.Text(19);

    /// <summary>
    /// "No open research tasks about these two."
    /// </summary>
    public static string NoTasks => _area.Text(20);

    /// <summary>
    /// Earlier notes
    ///
    /// Heading of the reasons given before for changes to a link.
    /// </summary>
    public static string EarlierNotes => _area.Text(21);

    /// <summary>
    /// Earlier notes on the link
    ///
    /// Screen reader name of the list of earlier notes on a link.
    /// </summary>
    public static string EarlierNotesName => _area.Text(22);

    /// <summary>For a link made by mistake. To keep a wrong link on record, mark it Disproven instead.</summary>
    public static string RemoveLinkTip => _area.Text(23);

    /// <summary>
    /// Remove link…
    ///
    /// A button that asks before removing a parent and child link.
    /// </summary>
    public static string RemoveLink => _area.Text(24);

    /// <summary>
    /// Couples to remove too
    ///
    /// Screen reader name of the couples offered to be removed with a link.
    /// </summary>
    public static string CouplesToRemove => _area.Text(25);

    /// <summary>
    /// "You can undo this." Shown with the removal, so the removal must be undoable.
    /// </summary>
    public static string CanUndo => _area.Text(26);

    /// <summary>
    /// "The link could not be opened". Error title when the editor fails to load a link.
    /// </summary>
    public static string NotOpened => _area.Text(27);

    /// <summary>
    /// "The two are no longer linked as parent and child. The link may have been removed." This is
    /// for a link that has gone since it was shown.
    /// </summary>
    public static string NoLongerLinked => _area.Text(28);

    /// <summary>Edit parent link</summary>
    public static string EditTitle => _area.Text(29);

    /// <summary>
    /// "The link could not be saved". Error title.
    /// </summary>
    public static string NotSaved => _area.Text(30);

    /// <summary>
    /// "The link could not be removed". Error title.
    /// </summary>
    public static string NotRemoved => _area.Text(31);

    /// <summary>Remove parent link?</summary>
    public static string RemoveTitle => _area.Text(32);

    /// <summary>
    /// {parent} will no longer be recorded as a parent of {child}. The link's notes go with it; its citations and research tasks stay. Both persons stay. To keep the link but say it is wrong, mark it Disproven instead.
    /// </summary>
    public static string RemoveMessage(object parent, object child)
        => _area.Format(33, parent, child);

    /// <summary>Also remove the couple of {parent} and {partner}: nothing else ties them together</summary>
    public static string AlsoRemoveCouple(object parent, object partner)
        => _area.Format(34, parent, partner);

    /// <summary>Search the tree for the other parent</summary>
    public static string SearchOtherParent => _area.Text(35);

    /// <summary>
    /// CHILDREN
    ///
    /// Heading, in capitals, over the children to link to a person chosen as their other parent.
    /// </summary>
    public static string ChildrenHeading => _area.Text(36);

    /// <summary>
    /// RELATIVES
    ///
    /// Heading, in capitals, over the relatives to link to a person.
    /// </summary>
    public static string RelativesHeading => _area.Text(37);

    /// <summary>
    /// OTHER PARENT
    ///
    /// Heading, in capitals, over the choice of a family's other parent.
    /// </summary>
    public static string OtherParentHeading => _area.Text(38);

    /// <summary>
    /// "Choose someone else". Visible text; ChooseAnotherPerson is the screen reader name of the
    /// same button.
    /// </summary>
    public static string ChooseSomeoneElse => _area.Text(39);

    /// <summary>
    /// Choose another person
    ///
    /// Screen reader name of the button that changes the person chosen.
    /// </summary>
    public static string ChooseAnotherPerson => _area.Text(40);

    /// <summary>
    /// Partners:
    ///
    /// Over the known parent's partners offered as the other parent.
    /// </summary>
    public static string PartnersHeading => _area.Text(41);

    /// <summary>
    /// Partners to choose from
    ///
    /// Screen reader name of the partners offered as the other parent.
    /// </summary>
    public static string PartnersToChoose => _area.Text(42);

    /// <summary>
    /// "Choose this person as the other parent". Tooltip for choosing the other parent.
    /// </summary>
    public static string ChooseAsOtherParent => _area.Text(43);

    /// <summary>
    /// Choose {name}
    ///
    /// Screen reader name of a button that chooses a person.
    /// </summary>
    public static string ChooseName(object name)
        => _area.Format(44, name);

    /// <summary>
    /// Choose
    ///
    /// Beside a person offered with one click.
    /// </summary>
    public static string Choose => _area.Text(45);

    /// <summary>
    /// New person…
    ///
    /// A button that adds the other parent as a new person.
    /// </summary>
    public static string NewPerson => _area.Text(46);

    /// <summary>
    /// "The other parent is not in the tree yet: add them as a new person". Tooltip of NewPerson.
    /// </summary>
    public static string NewPersonTip => _area.Text(47);

    /// <summary>
    /// Link
    ///
    /// The button that links the relatives chosen.
    /// </summary>
    public static string Link => _area.Text(48);

    /// <summary>
    /// "The relatives could not be linked". Error title after Link fails.
    /// </summary>
    public static string RelativesNotLinked => _area.Text(49);

    /// <summary>
    /// "This link is not in the database any more. It may have been removed."
    /// </summary>
    public static string LinkGone => _area.Text(50);

    /// <summary>
    /// "A research task chosen is not in the database. It may have been deleted."
    /// </summary>
    public static string TaskGone => _area.Text(51);

    /// <summary>
    /// "Add a research task". The button that accepts the offer of a task to find a missing record.
    /// </summary>
    public static string MissingTask => _area.Text(52);

    /// <summary>
    /// The 53 keys and 53 entries are parallel to the numbers 0 to 52 used above, so order is
    /// fixed. For example, RemoveMessage asks for 33 and must find the "{parent} will no longer…"
    /// entry there. The entries with placeholders must list the names in the same order as the
    /// Format arguments: parent before child, and parent before partner.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "Links",
        new string[]
        {
            "PedigreeBirth", "PedigreeAdopted", "PedigreeFoster", "PedigreeStep", "PedigreeGuardian", "PedigreeOther",
            "PedigreeSealing", "StatusNotAssessed", "StatusProven", "StatusChallenged", "StatusDisproven", "StatusOfLink",
            "Summary", "ProvenHelp", "ChallengedHelp", "DisprovenHelp", "NotAssessedHelp", "Reason", "ReasonPlaceholder",
            "AddTaskTip", "NoTasks", "EarlierNotes", "EarlierNotesName", "RemoveLinkTip", "RemoveLink", "CouplesToRemove",
            "CanUndo", "NotOpened", "NoLongerLinked", "EditTitle", "NotSaved", "NotRemoved", "RemoveTitle", "RemoveMessage",
            "AlsoRemoveCouple", "SearchOtherParent", "ChildrenHeading", "RelativesHeading", "OtherParentHeading",
            "ChooseSomeoneElse", "ChooseAnotherPerson", "PartnersHeading", "PartnersToChoose", "ChooseAsOtherParent",
            "ChooseName", "Choose", "NewPerson", "NewPersonTip", "Link", "RelativesNotLinked", "LinkGone", "TaskGone",
            "MissingTask",
        },
        new TextEntry[]
        {
            new TextEntry("Birth") { Note = "Kind of parent and child link: by birth (GEDCOM PEDI BIRTH)." },
            new TextEntry("Adopted") { Note = "Kind of parent and child link (GEDCOM PEDI ADOPTED)." },
            new TextEntry("Foster") { Note = "Kind of parent and child link (GEDCOM PEDI FOSTER)." },
            new TextEntry("Step") { Note = "Kind of parent and child link: a stepparent and stepchild." },
            new TextEntry("Guardian") { Note = "Kind of parent and child link: a guardian and ward." },
            new TextEntry("Other") { Note = "Kind of parent and child link: any other kind." },
            new TextEntry("Sealing") { Note = "Kind of parent and child link: an LDS sealing (GEDCOM PEDI SEALING), kept from imported files." },
            new TextEntry("Not assessed") { Note = "Status of a parent and child link: the evidence has not been weighed." },
            new TextEntry("Proven") { Note = "Status of a parent and child link (GEDCOM STAT PROVEN)." },
            new TextEntry("Challenged") { Note = "Status of a parent and child link: someone doubts it (GEDCOM STAT CHALLENGED)." },
            new TextEntry("Disproven") { Note = "Status of a parent and child link: shown to be wrong (GEDCOM STAT DISPROVEN)." },
            new TextEntry("Status of the link") { Note = "Screen reader name of the choice of a parent and child link's status." },
            new TextEntry("{parent} as a parent of {child}", new string[] { "parent", "child" }) { Note = "Under the title of the parent and child link's editor: who the link is between." },
            new TextEntry("The evidence shows the link is right."),
            new TextEntry("The link is in doubt. Relationships through it are shown as uncertain."),
            new TextEntry("Kept and shown, but nothing is worked out through it."),
            new TextEntry("The evidence for the link has not been weighed yet."),
            new TextEntry("Reason") { Note = "Why a parent and child link is changed." },
            new TextEntry("Why (optional)"),
            new TextEntry("Add a research task about this link (saved at once)"),
            new TextEntry("No open research tasks about these two."),
            new TextEntry("Earlier notes") { Note = "Heading of the reasons given before for changes to a link." },
            new TextEntry("Earlier notes on the link") { Note = "Screen reader name of the list of earlier notes on a link." },
            new TextEntry("For a link made by mistake. To keep a wrong link on record, mark it Disproven instead."),
            new TextEntry("Remove link…") { Note = "A button that asks before removing a parent and child link." },
            new TextEntry("Couples to remove too") { Note = "Screen reader name of the couples offered to be removed with a link." },
            new TextEntry("You can undo this."),
            new TextEntry("The link could not be opened"),
            new TextEntry("The two are no longer linked as parent and child. The link may have been removed."),
            new TextEntry("Edit parent link"),
            new TextEntry("The link could not be saved"),
            new TextEntry("The link could not be removed"),
            new TextEntry("Remove parent link?"),
            new TextEntry("{parent} will no longer be recorded as a parent of {child}. The link's notes go with it; its citations and research tasks stay. Both persons stay. To keep the link but say it is wrong, mark it Disproven instead.", new string[] { "parent", "child" }),
            new TextEntry("Also remove the couple of {parent} and {partner}: nothing else ties them together", new string[] { "parent", "partner" }),
            new TextEntry("Search the tree for the other parent"),
            new TextEntry("CHILDREN") { Note = "Heading, in capitals, over the children to link to a person chosen as their other parent." },
            new TextEntry("RELATIVES") { Note = "Heading, in capitals, over the relatives to link to a person." },
            new TextEntry("OTHER PARENT") { Note = "Heading, in capitals, over the choice of a family's other parent." },
            new TextEntry("Choose someone else"),
            new TextEntry("Choose another person") { Note = "Screen reader name of the button that changes the person chosen." },
            new TextEntry("Partners:") { Note = "Over the known parent's partners offered as the other parent." },
            new TextEntry("Partners to choose from") { Note = "Screen reader name of the partners offered as the other parent." },
            new TextEntry("Choose this person as the other parent"),
            new TextEntry("Choose {name}", new string[] { "name" }) { Note = "Screen reader name of a button that chooses a person." },
            new TextEntry("Choose") { Note = "Beside a person offered with one click." },
            new TextEntry("New person…") { Note = "A button that adds the other parent as a new person." },
            new TextEntry("The other parent is not in the tree yet: add them as a new person"),
            new TextEntry("Link") { Note = "The button that links the relatives chosen." },
            new TextEntry("The relatives could not be linked"),
            new TextEntry("This link is not in the database any more. It may have been removed."),
            new TextEntry("A research task chosen is not in the database. It may have been deleted."),
            new TextEntry("Add a research task") { Note = "A button that accepts the offer of a research task to find a missing record." },
        });
}
