/*
 * Loads the data that ships with the program, the built-in gazetteer, the Norwegian place list and
 * the census sources, and checks that they read through their readers and agree with each other.
 */
using Solnolio.Core.Places;
using Solnolio.Core.Places.Packs;
using Solnolio.Core.Records;
using Xunit;

namespace Solnolio.Tests;

public class CoreShippedDataTests
{
    [Fact]
    public async Task ShippedPackPlaceListAndCensusesReadThroughTheirReaders()
    {
        var places = await Gazetteer.BuiltInAsync();
        var bergen = new PlaceParser(places).Parse("Bergen", new PlaceContext(DefaultCountry: "NO")).Best!;
        Assert.Equal(new PackRef("NO", "4601"), bergen.Parts[0].Ref);
        Assert.Equal("Vestland", places.Division(new PackRef("NO", "46"))!.Latest.Name);

        var list = Assert.Single(PlaceLists.All, l => l.Country == "NO");
        Assert.Equal("church", list.Kind);
        // Each listed place names the division it lies within as a pack reference, and every one
        // of those must parse and resolve in the gazetteer.
        Assert.All(list.Read().Places, p => Assert.NotNull(places.Division(PackRef.Parse(p.Within)!.Value)));

        var censuses = Assert.Single(CensusSources.All, s => s.Country == "NO");
        Assert.Equal((1801, 1910, 5), (censuses.FirstYear, censuses.LastYear, censuses.Sources.Count));
        Assert.Equal(5, CensusSources.Coverage.Count(c => c.Country == "NO" && c.EventTypes.Contains("CENS")));
    }
}
