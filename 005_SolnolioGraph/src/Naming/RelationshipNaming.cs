using System;
using System.Collections.Generic;

namespace Solnolio.Graph.Naming;

/// <summary>Grouping a relationship list into the summary the interface shows.</summary>
public static class RelationshipNaming
{
	/// <summary>
	/// One entry per distinct term, with the number of people sharing it. The list keeps the resolver's
	/// order of first appearance, and uncertain connections are counted apart from certain ones.
	/// </summary>
	public static IReadOnlyList<RelationshipName> Summarize(this IRelationshipNamer namer, RelationshipResult result, Func<Guid, Sex> sexOf)
	{
		var names = new List<RelationshipName>();
		foreach (var relationship in result.Relationships)
		{
			var name = namer.Name(relationship, sexOf);
			// Entries are matched on both the term and its certainty, so one term can appear
			// twice, once certain and once uncertain. The linear search makes grouping quadratic
			// in the number of relationships.
			var index = names.FindIndex(n => n.Name == name && n.IsUncertain == relationship.IsUncertain);
			if (index >= 0)
				names[index] = names[index] with { Count = names[index].Count + 1 };
			else
				names.Add(new RelationshipName(name, 1, relationship.IsUncertain));
		}
		return names;
	}
}
