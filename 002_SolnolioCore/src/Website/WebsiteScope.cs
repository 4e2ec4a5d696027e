/*
 * Selects how much of the tree a website covers: all of it, or the ancestors, the descendants or
 * both.
 */
#nullable enable
using System.Collections.Immutable;
using System.IO.Pipes;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using Solnolio.Core.Maps;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.Places;
using Solnolio.Core.Records;

namespace Solnolio.Core.Website;

public enum WebsiteScope { WholeTree, Ancestors, Descendants, AncestorsAndDescendants }
