/*
 * Classifies the facts in online search results and the value type of each search field.
 */
#nullable enable
using System.Text.Json;

namespace Solnolio.Core.OnlineSearches;

public enum OnlineSearchFactKind { Name, Birth, Death, Marriage, Father, Mother, Partner }
public enum OnlineSearchFieldKind { Text, Year, Date, Place, Number }
