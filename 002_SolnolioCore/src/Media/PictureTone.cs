using System.IO.Compression;

namespace Solnolio.Core.Media;

/// <summary>Simple toned variant of a photo — greyscale or sepia.</summary>
public enum PictureTone { None, Gray, Sepia }
