/*
 * Checks localized texts: parameters filled in, singular or plural form chosen by the count, and a
 * translation refused when its braces do not parse.
 */
using Solnolio.Core.Localization;
using Xunit;

namespace Solnolio.Tests;

public class CoreTextAreaTests
{
    [Fact]
    public void AreaFillsParametersAndPicksThePluralForm()
    {
        Assert.Equal("Line 12: could not be read and was skipped.", Texts.Gedcom.LineUnreadable(12));
        Assert.StartsWith("1 kept line from an imported file that points", Texts.Gedcom.LeftOutKeptPointers(1));
        Assert.StartsWith("3 kept lines from an imported file that point", Texts.Gedcom.LeftOutKeptPointers(3));
    }

    [Fact]
    public void TranslationWithAStrayBraceIsRefusedForATextWithoutParameters()
    {
        // A lone brace is malformed, while a doubled brace is an escaped literal brace and passes.
        Assert.False(TextChecks.Readable("Bevist {", new TextEntry("Proven")));
        Assert.True(TextChecks.Readable("Bevist {{", new TextEntry("Proven")));
    }
}
