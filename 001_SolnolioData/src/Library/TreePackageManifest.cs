using System.IO.Compression;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Solnolio.Data.Library;

/// <summary>
/// The manifest of a portable tree package. <see cref="Format"/> and
/// <see cref="Version"/> identify the package format, and <see cref="Schema"/>
/// records the database schema version the rows were written at.
/// </summary>
internal sealed record TreePackageManifest(
    string Format,      // package format identifier
    int    Version,     // package format version
    string TreeId,      // identifier of the packed tree
    string Name,        // tree name at pack time
    long   MadeAt,      // when the package was written
    string Program,     // build identity of the packing app
    int    Schema,      // database schema version of the source library
    int    MediaFiles); // number of media files in the package
