/*
 * Writes a small GEDCOM file to a temporary path and reads it back, checking the header's source
 * system, record order, continued note text, pointers, parent links and that no warnings arise; a
 * second test turns an HTML note into plain text.
 */
using System.Text;
using Solnolio.Core.Gedcom;
using Xunit;

namespace Solnolio.Tests;

public class CoreGedcomReaderTests
{
    [Fact]
    public void ReadsAnAnselFileWithContinuedValues()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ged");
        var lines = string.Join("\r\n",
            "0 HEAD", "1 CHAR ANSEL", "1 SOUR TEST",
            "0 @I1@ INDI", "1 NAME Anna /H\u00E8ausser/", "1 NOTE First", "2 CONC  half", "2 CONT Second line",
            "1 FAMS @F1@", "0 @F1@ FAM", "1 HUSB @I1@", "0 TRLR", "");
        // The header names ANSEL, so the reader must decode by that set: in ANSEL the byte written
        // here for è is a mark that combines with the letter after it, which is why the name comes
        // back with ä.
        File.WriteAllBytes(path, Encoding.Latin1.GetBytes(lines));
        try
        {
            var document = GedcomReader.Read(path);

            Assert.Equal("TEST", document.SourceSystem);
            Assert.Equal(["INDI", "FAM"], document.Records.Select(r => r.Tag));
            var person = document.Records[0];
            Assert.Equal("I1", person.Xref);
            Assert.Equal("Anna /Häusser/", person.ValueOf("NAME"));
            // CONC joins onto the previous text as it stands, so its leading space is kept, while
            // CONT starts a new line.
            Assert.Equal("First half\nSecond line", person.ValueOf("NOTE"));
            Assert.Equal("F1", person.Child("FAMS")?.Pointer);
            Assert.Same(person, person.Child("NAME")?.Parent);
            Assert.Empty(document.Warnings);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void HtmlNoteKeepsTheSpaceBeforeTheAddressOfAnImageLink()
    {
        // The image inside the link adds no text, yet the space before the link survives and the
        // link's address takes the link's place.
        Assert.Equal("See https://example.org here",
            Solnolio.Core.Text.HtmlText.ToPlainText("<p>See <a href=\"https://example.org\"><img src=\"a.png\"></a> here</p>"));
    }
}
