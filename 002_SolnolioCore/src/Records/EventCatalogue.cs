/*
 * Declares the three groups that event types fall into: events, family events and facts.
 */
#nullable enable
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using Solnolio.Core.Maps;
using Solnolio.Core.Media;
using Solnolio.Core.Names;
using Solnolio.Core.OnlineSearches;
using Solnolio.Core.Places;
using Solnolio.Core.Statistics;

namespace Solnolio.Core.Records;

public enum EventTypeGroup { Events, FamilyEvents, Facts }
