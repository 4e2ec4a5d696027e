/*
 * Check CanDecode per MIME type; Decode returns a nullable Bitmap.
 */
using Avalonia.Media.Imaging;

namespace Solnolio.UI.Services;

public interface IMediaDecoder
{
    bool CanDecode(string mimeType);

    Bitmap? Decode(Stream stream, string mimeType, int size);
}
