/*
 * Supplies one text, "Added {name}", for the first person added from the welcome dialog. It is
 * returned as a Phrase built by _area.Phrase rather than as a string.
 */
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

public static class ShellHistory
{
	public static Phrase AddedPerson(object name) => _area.Phrase(0, name);

	internal static readonly TextArea _area = new TextArea("ShellHistory",
		new string[] { "AddedPerson" },
		new TextEntry[]
		{
			new TextEntry("Added {name}", new string[] { "name" }) { Note = "The first person, added from the welcome dialog; name is the person's name." }
		});
}
