#pragma warning disable format
using Solnolio.Core.Localization;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Texts of Ættir, in British English.</summary>
public static class KindsHistory
{
    /// <summary>
    /// note
    ///
    /// A kind of note, in lowercase inside a sentence: “Added note to …”, “Edit note”.
    /// </summary>
    public static Phrase NoteGeneral => _area.Phrase(0);

    /// <summary>
    /// biography
    ///
    /// A kind of note, in lowercase inside a sentence: “Added biography to …”.
    /// </summary>
    public static Phrase NoteBiography => _area.Phrase(1);

    /// <summary>
    /// research note
    ///
    /// A kind of note, in lowercase inside a sentence: “Added research note to …”.
    /// </summary>
    public static Phrase NoteResearch => _area.Phrase(2);

    /// <summary>
    /// analysis
    ///
    /// A kind of note, in lowercase inside a sentence: “Added analysis to …”.
    /// </summary>
    public static Phrase NoteAnalysis => _area.Phrase(3);

    /// <summary>
    /// transcript
    ///
    /// A kind of note, in lowercase inside a sentence: “Added transcript to …”.
    /// </summary>
    public static Phrase NoteTranscript => _area.Phrase(4);

    /// <summary>
    /// family story
    ///
    /// A kind of note, in lowercase inside a sentence: “Added family story to …”.
    /// </summary>
    public static Phrase NoteStory => _area.Phrase(5);

    /// <summary>
    /// birth name
    ///
    /// A kind of name, in lowercase inside a sentence: “Added birth name of Ole Olsen”.
    /// </summary>
    public static Phrase NameBirth => _area.Phrase(6);

    /// <summary>
    /// married name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameMarried => _area.Phrase(7);

    /// <summary>
    /// maiden name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameMaiden => _area.Phrase(8);

    /// <summary>
    /// alias
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameAlias => _area.Phrase(9);

    /// <summary>
    /// immigrant name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameImmigrant => _area.Phrase(10);

    /// <summary>
    /// religious name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameReligious => _area.Phrase(11);

    /// <summary>
    /// nickname
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameNickname => _area.Phrase(12);

    /// <summary>
    /// professional name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameProfessional => _area.Phrase(13);

    /// <summary>
    /// other name
    ///
    /// A kind of name, in lowercase inside a sentence.
    /// </summary>
    public static Phrase NameOther => _area.Phrase(14);

    /// <summary>
    /// Each key and the entry at the same position pair with the Phrase number used above. Order
    /// matters, as in every text area. These are returned as Phrase rather than string, and their
    /// notes say they go lowercase inside a sentence, so the capital case must not be added here.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "KindsHistory",
        new string[]
        {
            "NoteGeneral", "NoteBiography", "NoteResearch", "NoteAnalysis", "NoteTranscript", "NoteStory",
            "NameBirth", "NameMarried", "NameMaiden", "NameAlias", "NameImmigrant", "NameReligious",
            "NameNickname", "NameProfessional", "NameOther",
        },
        new TextEntry[]
        {
            new TextEntry("note") { Note = "A kind of note, in lowercase inside a sentence: “Added note to …”, “Edit note”." },
            new TextEntry("biography") { Note = "A kind of note, in lowercase inside a sentence: “Added biography to …”." },
            new TextEntry("research note") { Note = "A kind of note, in lowercase inside a sentence: “Added research note to …”." },
            new TextEntry("analysis") { Note = "A kind of note, in lowercase inside a sentence: “Added analysis to …”." },
            new TextEntry("transcript") { Note = "A kind of note, in lowercase inside a sentence: “Added transcript to …”." },
            new TextEntry("family story") { Note = "A kind of note, in lowercase inside a sentence: “Added family story to …”." },
            new TextEntry("birth name") { Note = "A kind of name, in lowercase inside a sentence: “Added birth name of Ole Olsen”." },
            new TextEntry("married name") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("maiden name") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("alias") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("immigrant name") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("religious name") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("nickname") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("professional name") { Note = "A kind of name, in lowercase inside a sentence." },
            new TextEntry("other name") { Note = "A kind of name, in lowercase inside a sentence." },
        });
}
