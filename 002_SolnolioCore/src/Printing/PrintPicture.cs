namespace Solnolio.Core.Printing;

/// <summary>
/// A picture embedded in a printed report, with the size it is to be printed at.
/// </summary>
public sealed record PrintPicture(byte[] Bytes, int Width, int Height);
