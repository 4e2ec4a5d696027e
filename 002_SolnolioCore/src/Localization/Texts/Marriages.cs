namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts asked when a child's link to a parent becomes one by marriage, with a date.</summary>
public static class Marriages
{
    public static string OfferTitle => _area.Text(0);
    public static string Missing => _area.Text(1);
    public static string Skip => _area.Text(2);

    internal static readonly TextArea _area = new("Marriages",
        ["OfferTitle", "Missing", "Skip"],
        new("Look for the marriage?"),
        new("The parent is now linked to the child by marriage, but the marriage itself may not be recorded. A research task can remind you to find it."),
        new("Not now") { Note = "A button: no research task is added." });
}
