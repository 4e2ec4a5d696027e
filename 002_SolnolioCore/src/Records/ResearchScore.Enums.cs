/*
 * Declares the groups and items of a research score, the notes that can be attached to an item,
 * and the reasons an item can be skipped.
 */
#nullable enable
using System;
using System.Text.Json;
using Solnolio.Core.Names;
using Solnolio.Core.Places;

namespace Solnolio.Core.Records;

public enum ResearchScoreGroup { Name, Birth, Parents, Death, Partner, Sources }
public enum ResearchScoreItemKind
{
    GivenName, Surname, BirthDate, BirthPlace, BirthSource, Father, Mother,
    DeathDate, DeathPlace, DeathSource, Partner, Marriage, MarriageSource, OtherSources,
}
/// <summary>
/// Each value is a distinct power of two, so several notes can be combined in one value, and None,
/// which is zero, means no note.
/// </summary>
[Flags]
public enum ResearchScoreNotes { None = 0, StandIn = 1, MonthOnly = 2, Imprecise = 4, WordsOnly = 8, NeverMarried = 16, Undated = 32 }
public enum ResearchScoreSkip { None, Living, Child, NoOtherEvents }
