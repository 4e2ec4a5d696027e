using System;
using System.Linq;
using Solnolio.Core.Localization;
using Solnolio.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Solnolio.UI.ViewModels;

/// <summary>A medium linked to the current person — an own link or from another person.</summary>
public sealed class LinkedMediaTile
{
    /// <summary>
    /// IsFromCitation defaults to false, so callers that omit it create a tile for a plain person
    /// link.
    /// </summary>
    public LinkedMediaTile(MediaTile tile, Guid linkId, bool isOwn, string? via, bool isFromCitation = false)
    {
        Tile = tile;
        LinkId = linkId;
        IsOwn = isOwn;
        Via = via;
        IsFromCitation = isFromCitation;
    }

    public MediaTile Tile { get; }
    public Guid LinkId { get; }
    public bool IsOwn { get; }

    /// <summary>The name of the person the link comes from.</summary>
    public string? Via { get; }
    /// <summary>
    /// The view checks this to decide whether to show the other person's name. An own link is
    /// expected to leave Via null.
    /// </summary>
    public bool HasVia => Via is not null;

    /// <summary>Whether the medium is reached through a citation.</summary>
    public bool IsFromCitation { get; }

    public string OpenName => Texts.Media.OpenOnMediaPage(Tile.Title);
    public string UnlinkName => Texts.Media.UnlinkNamed(Tile.Title);
}
