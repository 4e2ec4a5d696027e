using Solnolio.Core.Media;
using Solnolio.Core.Records;
using Solnolio.Data.Website;
using Solnolio.UI.Services;

namespace Solnolio.Desktop.Website;

/// <summary>The website's pictures, cut to size here, where the media decoder is.</summary>
public sealed class DesktopWebsitePictures(IMediaDecoder? decoder) : IWebsitePictures
{
    public WebPicture? Draw(Stream stream, MediaFileRecord file, MediaDisplay display, int size) =>
        WebPictures.Draw(stream, file, display, size, decoder) is { } picture
            ? new WebPicture(picture.Bytes, picture.Width, picture.Height, picture.IsPng)
            : null;
}
