namespace Solnolio.Core.Localization.Texts;
/// <summary>Words used by Ættir: the family tree and fan chart screens, and what a screen reader says for them.</summary>
public static class Chart
{
    /// <summary>The whole message a screen reader speaks for the family tree chart: the keys it answers to.</summary>
    public static string TreeHelp => _area.Text(0);

    /// <summary>The whole message a screen reader speaks for the fan chart: the keys it answers to.</summary>
    public static string FanHelp => _area.Text(1);

    /// <summary>Screen reader name of the family tree chart, followed by the person selected.</summary>
    public static string TreeName => _area.Text(2);

    /// <summary>What a screen reader calls the family tree chart as a control, in lowercase.</summary>
    public static string TreeControlType => _area.Text(3);

    /// <summary>Screen reader name of the fan chart, followed by the person selected.</summary>
    public static string FanName => _area.Text(4);

    /// <summary>What a screen reader calls the fan chart as a control, in lowercase.</summary>
    public static string FanControlType => _area.Text(5);

    /// <summary>What a screen reader says for a person without a name in the chart.</summary>
    public static string NoName => _area.Text(6);

    /// <summary>Screen reader, after a person's name in the chart: the person the tree is centered on.</summary>
    public static string RoleFocus => _area.Text(7);

    /// <summary>Screen reader, after a person's name in the chart: an ancestor.</summary>
    public static string RoleAncestor => _area.Text(8);

    /// <summary>Screen reader, after a person's name in the chart: a partner.</summary>
    public static string RolePartner => _area.Text(9);

    /// <summary>Screen reader, after a person's name in the chart: a sibling.</summary>
    public static string RoleSibling => _area.Text(10);

    /// <summary>Screen reader, after a person's name in the chart: a relative.</summary>
    public static string RoleRelative => _area.Text(11);

    /// <summary>Screen reader, after a person's name in the chart: a descendant.</summary>
    public static string RoleDescendant => _area.Text(12);

    /// <summary>Screen reader, about a person in the chart: also shown elsewhere in the tree.</summary>
    public static string Duplicate => _area.Text(13);

    /// <summary>Screen reader, about a person in the chart: ancestors not shown.</summary>
    public static string MoreAncestors => _area.Text(14);

    /// <summary>Screen reader, about a person in the chart: descendants or partners not shown.</summary>
    public static string MoreDescendants => _area.Text(15);

    /// <summary>Screen reader, about a person in the chart: parents recorded, center on this person to see them.</summary>
    public static string HiddenParents => _area.Text(16);

    /// <summary>Screen reader, about a person in the chart: partners recorded, center on this person to see them.</summary>
    public static string HiddenPartners => _area.Text(17);

    /// <summary>Screen reader, about a person in the chart: children recorded, center on this person to see them.</summary>
    public static string HiddenChildren => _area.Text(18);

    /// <summary>Screen reader, about a person in the chart: siblings not shown.</summary>
    public static string MoreSiblings => _area.Text(19);

    /// <summary>Screen reader, about a person in the chart: partners not shown.</summary>
    public static string MorePartners => _area.Text(20);

    /// <summary>Screen reader, about a person in the chart: other parents recorded.</summary>
    public static string OtherParents => _area.Text(21);

    /// <summary>Screen reader, about a person in the chart: other partners not shown; the count is of the partners not shown.</summary>
    public static string HiddenPartnerCount(long count) => _area.Format(22, count);

    /// <summary>On a placeholder card for a father who is not recorded.</summary>
    public static string UnknownFather => _area.Text(23);

    /// <summary>On a placeholder card for a mother who is not recorded.</summary>
    public static string UnknownMother => _area.Text(24);

    /// <summary>On a placeholder card for a parent who is not recorded.</summary>
    public static string UnknownParent => _area.Text(25);

    /// <summary>On a placeholder card that adds a father who is not recorded, and in the child's menu.</summary>
    public static string AddFather => _area.Text(26);

    /// <summary>On a placeholder card that adds a mother who is not recorded, and in the child's menu.</summary>
    public static string AddMother => _area.Text(27);

    /// <summary>On a placeholder card that adds a parent who is not recorded, and in the child's menu.</summary>
    public static string AddParent => _area.Text(28);
    /// <summary>
    /// As in the other areas, the names and entries arrays are parallel, 29 items each, numbered 0
    /// to 28. Each property's number is its position in both: AddParent passes 28.
    /// </summary>
    internal static readonly TextArea _area = new TextArea("Chart", new[]{"TreeHelp", "FanHelp", "TreeName", "TreeControlType", "FanName", "FanControlType", "NoName", "RoleFocus", "RoleAncestor", "RolePartner", "RoleSibling", "RoleRelative", "RoleDescendant", "Duplicate", "MoreAncestors", "MoreDescendants", "HiddenParents", "HiddenPartners", "HiddenChildren", "MoreSiblings", "MorePartners", "OtherParents", "HiddenPartnerCount", "UnknownFather", "UnknownMother", "UnknownParent", "AddFather", "AddMother", "AddParent"}, new TextEntry[]{new TextEntry("Arrow keys move from person to person. Enter centers the tree on the selected person. The menu key opens actions. Shift and arrow keys pan."){Note="Screen-reader help of the family tree chart."}, new TextEntry("Up arrow moves out to the parents, down arrow in to the child, left and right along the ring. Enter centers the tree on the selected person. The menu key opens actions. Shift and arrow keys pan."){Note="Screen-reader help of the fan chart."}, new TextEntry("Family tree"){Note="Screen-reader name of the chart, followed by the selected person."}, new TextEntry("family tree"){Note="What a screen reader calls the chart as a control, in lowercase."}, new TextEntry("Fan chart"){Note="Screen-reader name of the fan chart, followed by the selected person."}, new TextEntry("fan chart"){Note="What a screen reader calls the fan chart as a control, in lowercase."}, new TextEntry("No name"){Note="What a screen reader says for a person without a name in the chart."}, new TextEntry("the person the tree is centered on"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("ancestor"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("partner"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("sibling"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("relative"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("descendant"){Note="Screen reader, after a person's name in the chart, in lowercase."}, new TextEntry("also shown elsewhere in the tree"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("ancestors not shown"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("descendants or partners not shown"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("parents recorded, center on this person to see them"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("partners recorded, center on this person to see them"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("children recorded, center on this person to see them"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("siblings not shown"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("partners not shown"){Note="Screen reader, about a person in the chart, in lowercase."}, new TextEntry("other parents recorded"){Note="Screen reader, about a person in the chart, in lowercase."}, TextEntry.Plural("{count} other partner not shown", "{count} other partners not shown", new[]{"count"}, "Screen reader, about a person in the chart, in lowercase."), new TextEntry("Unknown father"){Note="On a placeholder card for a father who is not recorded."}, new TextEntry("Unknown mother"){Note="On a placeholder card for a mother who is not recorded."}, new TextEntry("Unknown parent"){Note="On a placeholder card for a parent who is not recorded."}, new TextEntry("Add father"){Note="On a placeholder card that adds a father who is not recorded, and in the child's menu."}, new TextEntry("Add mother"){Note="On a placeholder card that adds a mother who is not recorded, and in the child's menu."}, new TextEntry("Add parent"){Note="On a placeholder card that adds a parent who is not recorded, and in the child's menu."}});
}
