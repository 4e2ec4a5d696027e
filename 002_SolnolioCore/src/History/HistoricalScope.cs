using Solnolio.Core.Dates;

namespace Solnolio.Core.History;

// Whether a historical event concerns one country or the whole world.
public enum HistoricalScope
{
    // One country or place.
    National,
    /// <summary>
    /// Events affecting the whole world.
    /// </summary>
    Global
}
