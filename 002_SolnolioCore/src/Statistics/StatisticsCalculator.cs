/*
 * Builds the statistics in a fixed order: persons indexed by id go to PeopleFigures, every family
 * goes to FamilyFigures, Finish merges family checks and rankings, and Result combines both.
 */
using Solnolio.Core.Dates;
using Solnolio.Core.Names;
using Solnolio.Core.Records;

namespace Solnolio.Core.Statistics;

/// <summary>
/// Computes <see cref="FamilyStatistics"/> from the <see cref="StatisticsInput"/> in one pass.
/// </summary>
public static partial class StatisticsCalculator
{
    public static FamilyStatistics Compute( StatisticsInput input, int today )
    {
        var persons = new Dictionary<Guid, StatPerson>( input.Persons.Count );
        // TryAdd keeps the first person of a repeated id and drops the rest.
        foreach ( var person in input.Persons )
            persons.TryAdd( person.Id, person );

        var people = new PeopleFigures( persons, today, input.LivingRule ?? LivingRule.Default );
        foreach ( var person in persons.Values )
            people.Add( person, input.PlaceCountries );

        var families = new FamilyFigures( persons );
        foreach ( var family in input.Families )
            families.Add( family );

        families.Finish( people );

        return people.Result( families );
    }
}
