namespace Solnolio.Data.Website;

using System.IO;
using Solnolio.Core.Media;
using Solnolio.Core.Records;

/// <summary>
/// How the website draws a multimedia object.
///
/// <para>It has to be here, beside everything that reads the tree, rather than with the direction
/// algorithms: the direction is computed from the tree and never needs the picture at all, so that
/// direction code is usable without any of this. Drawing belongs with the code that serves the
/// tree.</para>
///
/// <para>This is also where the extra information about a picture lives. What each part of the
/// picture is, whether it is a face, who it belongs to, whether it is private — all of that is
/// genealogical fact held against the media rather than against any one file of it, so it is read
/// here next to the rest.</para>
///
/// <para>One interface serves both renderings, sized and full. They share the reading of the
/// picture, its ratio and the drawing of a person box, and a second interface with that common
/// core duplicated is an invitation to one of them lying to the other.</para>
/// </summary>
public interface IWebsitePictures
{
    /// <summary>
    /// One paint of a multimedia object: the picture as far as the rendering it is for, then a
    /// rectangle.
    ///
    /// <para>Everything that follows — the ratio, the extents a box is drawn within — concerns the
    /// picture alone, and taking far too big a picture here turns a piece of work that is sized by
    /// it into an unreasonable one. What is too big is the size the rendering asked for and the size
    /// that can be paid for as memory. It is not a fixed number of pixels a side: a wide panorama
    /// and a tall strip differ in both dimensions and are both wanted.</para>
    /// </summary>
    WebPicture Draw(Stream stream, MediaFileRecord file, MediaDisplay display, int size);
}
