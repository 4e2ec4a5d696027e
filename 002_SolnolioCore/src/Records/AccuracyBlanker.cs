/*
 * Declares where a census comes from and whether it is expected, found or missing.
 */
using System.IO.Compression;

namespace Solnolio.Core.Records;

public enum CensusOrigin
{
    Tree,
    Shipped,
    Events,
}

public enum CensusStatus { NotExpected, Found, Missing }
