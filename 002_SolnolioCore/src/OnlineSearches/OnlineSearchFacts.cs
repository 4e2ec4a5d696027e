using Solnolio.Core.Names;

namespace Solnolio.Core.OnlineSearches;

/// <summary>
/// The normalized set of facts about a tree person that an online-search source
/// form is pre-filled from: the one person's Name, Birth, Death, and Marriage,
/// and her Father, Mother, and Partner. Search destinations (FreeBMD, SA BDM,
/// FamilySearch) each map these shared names onto their own form fields. Built
/// from a <see cref="OnlineSearchPerson"/>; not stored, since everything in it
/// is already on the person's record.
/// </summary>
/// <param name="Name">The person's chosen name.</param>
/// <param name="Birth">Date and location of her chosen birth.</param>
/// <param name="Death">Date and location of her chosen death.</param>
/// <param name="Marriage">Date and location of her chosen marriage.</param>
/// <param name="Father">The chosen father's name.</param>
/// <param name="Mother">The chosen mother's name.</param>
/// <param name="Partner">The chosen partner's name.</param>
public sealed record OnlineSearchFacts(
    NameParts Name,
    OnlineSearchEvent? Birth = null,
    OnlineSearchEvent? Death = null,
    OnlineSearchEvent? Marriage = null,
    NameParts? Father = null,
    NameParts? Mother = null,
    NameParts? Partner = null);
