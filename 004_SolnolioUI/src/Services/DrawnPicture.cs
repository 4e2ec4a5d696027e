namespace Solnolio.UI.Services;

/// <summary>One picture drawn in memory.</summary>
/// <param name="Bytes">The pixels of the picture, in the byte shape <see cref="IsPng"/> says.</param>
/// <param name="Width">The width of the picture, in pixels.</param>
/// <param name="Height">The height of the picture, in pixels.</param>
/// <param name="IsPng">True when the bytes are a PNG file; false when they are raw pixels.</param>
public sealed record DrawnPicture(byte[] Bytes, int Width, int Height, bool IsPng);
