using System;
using System.Collections.Generic;
using System.Linq;
using Solnolio.Core.Places.Packs;

namespace Solnolio.Core.Places;

/// <summary>
/// A canonical <c>place</c> row returned by the place repository, in the
/// normalized record shape.
///
/// <para>Widened to the echo-contract's nested shape: multi-parent
/// membership surfaces as <paramref name="Parents"/>, each carrying its dated-parent
/// interval. It is additive and default-null so existing constructors stay valid.</para>
///
/// <para>A row appears in the browse view (the default, <c>include_other_names=false</c>)
/// and, additionally when <c>include_other_names</c> is requested, carries its
/// historical <paramref name="OtherNames"/> variants in the same response.</para>
/// </summary>
public sealed record PlaceRecord(
    Guid Id,
    Guid? ParentId,
    string Name,
    string Type,
    string CountryCode,
    double? Latitude,
    double? Longitude,
    PackRef? Pack,
    IReadOnlyList<PlaceNameRecord> OtherNames,
    int Events,
    int Uses,
    IReadOnlyList<PlaceParentRecord>? Parents = null)
{
    /// <summary>Every ancestry link; empty when none were returned.</summary>
    public IReadOnlyList<PlaceParentRecord> DatedParents => Parents ?? Array.Empty<PlaceParentRecord>();

    /// <summary>
    /// This record's contribution to the places tree. The <see cref="Name"/> labels
    /// the node; each historical <see cref="OtherNames"/> variant joins with its
    /// <see cref="PlaceNameRecord.DateMin"/> / <see cref="PlaceNameRecord.DateMax"/>
    /// (<c>null</c> when the variant is undated); <see cref="ParentId"/> carries forward
    /// as the structural parent, and each <see cref="DatedParents"/> link as a dated parent.
    /// </summary>
    public PlaceNode ToNode()
    {
        // Only variants whose Kind is exactly "historical" become dated names; writing and
        // language variants never reach the tree, and the match is case-sensitive. Undated
        // variants still join, with null bounds.
        var alternateNames = OtherNames
            .Where(n => n.Kind == "historical")
            .Select(n => new DatedName(n.Name, n.DateMin, n.DateMax));
        // Ancestry links dated by their own date_*.
        var parents = DatedParents
            .Select(p => new DatedParent(p.ParentId, p.DateMin, p.DateMax));
        // The [.. ] spreads run both lazy queries once, so each set holds a fixed snapshot. A
        // later change to OtherNames or Parents does not alter a node already built. ParentId
        // passes through as the structural parent even when Parents is null, in which case the
        // dated-parent set is empty rather than null.
        return new PlaceNode(Id, Name, Pack, ParentId, [.. alternateNames], [.. parents]);
    }
}

/// <summary>An individual <c>place_name</c> variant echoed within a
/// <see cref="PlaceRecord"/>, by value next to the row.
/// <paramref name="Id"/> is the canonical <c>place_name.id</c> the echo contract surfaces
/// for the row; <paramref name="Kind"/> is the variant kind
/// (<c>writing_variant</c> / <c>historical</c> / <c>language_variant</c>).
///
/// <para>Widened to the dated form the place read echoes: each
/// historical variant carries the timespan authored on it — the source spelling
/// (<paramref name="DateValue"/>), its literal gloss (<paramref name="DatePhrase"/>), and
/// the BCE-negative interval bounds (<paramref name="DateMin"/> /
/// <paramref name="DateMax"/>, both <c>null</c> for an undated variant).</para></summary>
public sealed record PlaceNameRecord(
    Guid Id,
    string Kind,
    string Name,
    string? Language,
    string? DateValue = null,
    string? DatePhrase = null,
    int? DateMin = null,
    int? DateMax = null);

/// <summary>
/// An ancestry link on a <see cref="PlaceRecord"/> (the echo-contract
/// <c>data.<em>place</em>.parents[]</c> entry): a
/// dated parent node with the timespan the link is held over — the source
/// spelling (<paramref name="DateValue"/>), its literal gloss
/// (<paramref name="DatePhrase"/>), and the BCE-negative interval bounds
/// (<paramref name="DateMin"/> / <paramref name="DateMax"/>, both <c>null</c> for an
/// undated structural parent).
/// </summary>
public sealed record PlaceParentRecord(
    Guid Id,
    Guid ParentId,
    string? DateValue,
    string? DatePhrase,
    int? DateMin,
    int? DateMax);

/// <summary>A historical <c>place_name</c> variant to write within
/// <c>PlaceRepo.CreateAsync</c>, so a row can be born
/// with its dated variants; the primary name stays on the row. An optional
/// <paramref name="Period"/> dates the variant; <paramref name="Kind"/> is the
/// variant kind. Distinct from the read shape
/// <see cref="PlaceNameRecord"/>, which carries an up-front BCE-negative
/// interval the repo derives from a <see cref="T:DateColumns"/> at write time.
/// </summary>
public sealed record PlaceNameInput(
    string Kind,
    string Name,
    string? Language = null,
    Solnolio.Core.Dates.DateColumns? Period = null);
