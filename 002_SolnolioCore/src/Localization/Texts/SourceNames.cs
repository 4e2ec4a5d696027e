#nullable enable
using System;

namespace Solnolio.Core.Localization.Texts;

/// <summary>Words a source uses: its classification and the quality, type and evidence of a citation.</summary>
public static class SourceNames
{
    /// <summary>A source's classification: the record made at the time, in its first form (the parish register itself).</summary>
    public static string Original => _area.Text(0);
    /// <summary>A source's classification: copied, abstracted, indexed or transcribed from another source.</summary>
    public static string Derivative => _area.Text(1);
    /// <summary>A source's classification: a work written from several sources (a farm history, a genealogy).</summary>
    public static string Authored => _area.Text(2);
    /// <summary>A kind of web link: an image of the source (a scanned page).</summary>
    public static string LinkImage => _area.Text(3);
    /// <summary>
    /// A kind of web link: a transcription of the source.
    /// </summary>
    public static string LinkTranscription => _area.Text(4);
    /// <summary>A kind of web link: the record in an index or a database (a search result page).</summary>
    public static string LinkRecord => _area.Text(5);
    /// <summary>A kind of web link: a person's profile on a website.</summary>
    public static string LinkProfile => _area.Text(6);
    /// <summary>
    /// A kind of web link: a website in general.
    /// </summary>
    public static string LinkWebsite => _area.Text(7);
    /// <summary>
    /// A kind of web link that fits none of the other kinds.
    /// </summary>
    public static string LinkOther => _area.Text(8);
    /// <summary>Quality of evidence (GEDCOM QUAY 3).</summary>
    public static string QualityDirect => _area.Text(9);
    /// <summary>Quality of evidence (GEDCOM QUAY 2).</summary>
    public static string QualitySecondary => _area.Text(10);
    /// <summary>Quality of evidence (GEDCOM QUAY 1).</summary>
    public static string QualityQuestionable => _area.Text(11);
    /// <summary>Quality of evidence (GEDCOM QUAY 0).</summary>
    public static string QualityUnreliable => _area.Text(12);
    /// <summary>
    /// Help text for quality 3: direct and primary evidence, or a dominance of the evidence.
    /// </summary>
    public static string QualityDirectHelp => _area.Text(13);
    /// <summary>
    /// Help text for quality 2: secondary evidence, recorded officially some time after the event.
    /// </summary>
    public static string QualitySecondaryHelp => _area.Text(14);
    /// <summary>
    /// Help text for quality 1: evidence of questionable reliability, such as an interview, a
    /// census or a legend.
    /// </summary>
    public static string QualityQuestionableHelp => _area.Text(15);
    /// <summary>
    /// Help text for quality 0: unreliable evidence, or an estimate.
    /// </summary>
    public static string QualityUnreliableHelp => _area.Text(16);
    /// <summary>Type of information: from someone with first-hand knowledge of the fact.</summary>
    public static string InformationPrimary => _area.Text(17);
    /// <summary>Type of information: second-hand, heard from others or recorded long after.</summary>
    public static string InformationSecondary => _area.Text(18);
    /// <summary>Type of information: who gave it, or how they knew, is not known.</summary>
    public static string InformationIndeterminate => _area.Text(19);
    /// <summary>Type of evidence: answers the question by itself.</summary>
    public static string EvidenceDirect => _area.Text(20);
    /// <summary>Type of evidence: answers the question only together with other evidence.</summary>
    public static string EvidenceIndirect => _area.Text(21);
    /// <summary>Type of evidence: the absence of something where it would be expected.</summary>
    public static string EvidenceNegative => _area.Text(22);
    /// <summary>The type of the source made for what the user knows first-hand. Written into the tree as the source's type; the title below starts with it.</summary>
    public static string PersonalKnowledgeType => _area.Text(23);
    /// <summary>The title of the source made for what the user knows first-hand; name is the user's name. Written into the tree once.</summary>
    public static string PersonalKnowledgeOf(object name) => _area.Format(24, name);
    /// <summary>The name of the collection made for personal knowledge, interviews and letters from relatives. Written into the tree once.</summary>
    public static string FamilyKnowledge => _area.Text(25);
    /// <summary>The title of a copy of a source; title is the source's title.</summary>
    public static string CopyOf(object title) => _area.Format(26, title);
    /// <summary>The title of a further copy of a source; number is 2, 3 and so on.</summary>
    public static string CopyOfNumbered(object title, object number) => _area.Format(27, title, number);

    /// <summary>
    /// Order matters here as in the other areas. Quality and Information both use the English word
    /// Secondary, but they are separate entries, so translations can differ. PersonalKnowledgeType,
    /// PersonalKnowledgeOf and FamilyKnowledge are written into the tree once, so changing their
    /// wording later does not change trees that already have them.
    /// </summary>
    internal static readonly TextArea _area = new TextArea(
        "SourceNames",
        new string[]
        {
            "Original", "Derivative", "Authored", "LinkImage", "LinkTranscription", "LinkRecord",
            "LinkProfile", "LinkWebsite", "LinkOther", "QualityDirect", "QualitySecondary",
            "QualityQuestionable", "QualityUnreliable", "QualityDirectHelp", "QualitySecondaryHelp",
            "QualityQuestionableHelp", "QualityUnreliableHelp", "InformationPrimary",
            "InformationSecondary", "InformationIndeterminate", "EvidenceDirect", "EvidenceIndirect",
            "EvidenceNegative", "PersonalKnowledgeType", "PersonalKnowledgeOf", "FamilyKnowledge",
            "CopyOf", "CopyOfNumbered",
        },
        new TextEntry[]
        {
            new TextEntry("Original") { Note = "A source's classification: the record made at the time, in its first form (the parish register itself)." },
            new TextEntry("Derivative") { Note = "A source's classification: copied, abstracted, indexed or transcribed from another source." },
            new TextEntry("Authored") { Note = "A source's classification: a work written from several sources (a farm history, a genealogy)." },
            new TextEntry("Image") { Note = "A kind of web link: an image of the source (a scanned page)." },
            new TextEntry("Transcription") { Note = "A kind of web link." },
            new TextEntry("Record") { Note = "A kind of web link: the record in an index or a database (a search result page)." },
            new TextEntry("Profile") { Note = "A kind of web link: a person's profile on a website." },
            new TextEntry("Website") { Note = "A kind of web link." },
            new TextEntry("Other") { Note = "A kind of web link." },
            new TextEntry("Direct and primary") { Note = "Quality of evidence (GEDCOM QUAY 3)." },
            new TextEntry("Secondary") { Note = "Quality of evidence (GEDCOM QUAY 2)." },
            new TextEntry("Questionable") { Note = "Quality of evidence (GEDCOM QUAY 1)." },
            new TextEntry("Unreliable") { Note = "Quality of evidence (GEDCOM QUAY 0)." },
            new TextEntry("Direct and primary evidence, or a dominance of the evidence."),
            new TextEntry("Secondary evidence: recorded officially some time after the event."),
            new TextEntry("Evidence of questionable reliability: an interview, a census, a legend."),
            new TextEntry("Unreliable evidence, or an estimate."),
            new TextEntry("Primary") { Note = "Type of information: from someone with first-hand knowledge of the fact." },
            new TextEntry("Secondary") { Note = "Type of information: second-hand, heard from others or recorded long after." },
            new TextEntry("Indeterminate") { Note = "Type of information: who gave it, or how they knew, is not known." },
            new TextEntry("Direct") { Note = "Type of evidence: answers the question by itself." },
            new TextEntry("Indirect") { Note = "Type of evidence: answers the question only together with other evidence." },
            new TextEntry("Negative") { Note = "Type of evidence: the absence of something where it would be expected." },
            new TextEntry("Personal knowledge") { Note = "The type of the source made for what the user knows first-hand. Written into the tree as the source's type; the title below starts with it." },
            new TextEntry("Personal knowledge of {name}", new string[] { "name" }) { Note = "The title of the source made for what the user knows first-hand; name is the user's name. Written into the tree once." },
            new TextEntry("Family knowledge") { Note = "The name of the collection made for personal knowledge, interviews and letters from relatives. Written into the tree once." },
            new TextEntry("Copy of {title}", new string[] { "title" }) { Note = "The title of a copy of a source; title is the source's title." },
            new TextEntry("Copy of {title} ({number})", new string[] { "title", "number" }) { Note = "The title of a further copy of a source; number is 2, 3 and so on." },
        });
}
