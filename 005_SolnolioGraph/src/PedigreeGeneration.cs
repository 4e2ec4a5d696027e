namespace Solnolio.Graph;

/// <summary>
/// One generation of a pedigree: how many ancestor places it has, how many of
/// them are filled, and how many distinct people fill them.
/// </summary>
public sealed record PedigreeGeneration(int Generation, long Possible, long Filled, int Distinct)
{
    /// <summary>How much of the generation pedigree collapse makes it share</summary>
    public double Collapse => Filled == 0 ? 0d : 1d - Distinct / (double)Filled;
}
