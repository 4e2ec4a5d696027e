using System;
using System.Collections.Generic;
using Solnolio.Core.Localization.Texts;

namespace Solnolio.Core.Records;

/// <summary>Why one person is shown as the parent of another.</summary>
public static class Pedigrees
{
    /// <summary>Every pedigree a link can be given on screen.</summary>
    public static IReadOnlyList<string> Offered { get; } =
    [ "BIRTH", "ADOPTED", "FOSTER", "_STEP", "_GUARDIAN", "OTHER" ];

    /// <summary>The name of a pedigree as it should be read.</summary>
    public static string Name(string pedigree) => pedigree switch
    {
        "BIRTH" => Links.PedigreeBirth,
        "ADOPTED" => Links.PedigreeAdopted,
        "FOSTER" => Links.PedigreeFoster,
        "_STEP" => Links.PedigreeStep,
        "_GUARDIAN" => Links.PedigreeGuardian,
        "OTHER" => Links.PedigreeOther,
        "SEALING" => Links.PedigreeSealing,
        _ => pedigree
    };
}

/// <summary>How sure one claim of parenthood is.</summary>
public static class LinkStatuses
{
    /// <summary>Whether a claim of parenthood is to be followed as it stands. Only a claim
    /// that has been disproven is not; one that has been merely challenged still bears.</summary>
    public static bool IsFollowed(string? status) => status != "DISPROVEN";

    /// <summary>The name of a status as it should be read.</summary>
    public static string Name(string? status) => status switch
    {
        null => Links.StatusNotAssessed,
        "PROVEN" => Links.StatusProven,
        "CHALLENGED" => Links.StatusChallenged,
        "DISPROVEN" => Links.StatusDisproven,
        _ => status
    };

    /// <summary>Every status a link can be given on screen.</summary>
    public static IReadOnlyList<string> All { get; } =
        [ "PROVEN", "CHALLENGED", "DISPROVEN" ];
}

/// <summary>How a claim of parenthood is to be read: why it is believed, and how sure it is.</summary>
public sealed record ParentLinkChange(string Pedigree, string Status,
    string? Reason = null, IReadOnlyList<FactCitationInput>? Citations = null,
    IReadOnlyList<Guid>? Tasks = null)
{
    public string Pedigree { get; } = Pedigree;
    public string Status { get; } = Status;
    public string? Reason { get; } = Reason;
    public IReadOnlyList<FactCitationInput>? Citations { get; } = Citations;
    public IReadOnlyList<Guid>? Tasks { get; } = Tasks;
}
