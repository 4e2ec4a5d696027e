using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using BitMiracle.LibTiff.Classic;
using Solnolio.UI.Services;

namespace Solnolio.Desktop.Media;

/// <summary>
/// The desktop's decoder for what Avalonia cannot read itself: TIFF through LibTiff.Net, and the
/// first page of a PDF through PDFium. A PDFium library that cannot be loaded leaves PDFs to the glyph.
/// </summary>
public sealed class DesktopMediaDecoder : IMediaDecoder
{
    public bool CanDecode(string mimeType) => mimeType switch
    {
        "image/tiff" => true,
        "application/pdf" => Pdfium.IsAvailable,
        _ => false,
    };

    public Bitmap? Decode(Stream stream, string mimeType, int size)
    {
        try
        {
            return mimeType == "application/pdf" ? Pdf(stream, size) : Tiff(stream, size);
        }
        catch (Exception e) when (e is IOException or InvalidDataException or ArgumentException
                                      or InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>The first image of a TIFF, its longer side brought down to the size.</summary>
    private static Bitmap? Tiff(Stream stream, int size)
    {
        using var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("media", "r", Seekable(stream), new KeptOpen());
        if (tiff is null) return null;
        var width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
        var height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
        var raster = new int[width * height];
        // Each pixel comes as R, G, B, A bytes, first row at the top.
        if (!tiff.ReadRGBAImageOriented(width, height, raster, Orientation.TOPLEFT)) return null;
        var pinned = GCHandle.Alloc(raster, GCHandleType.Pinned);
        try
        {
            return Fit(new Bitmap(PixelFormat.Rgba8888, AlphaFormat.Unpremul, pinned.AddrOfPinnedObject(),
                new PixelSize(width, height), new Vector(96, 96), width * 4), size);
        }
        finally
        {
            pinned.Free();
        }
    }

    private static Bitmap? Pdf(Stream stream, int size)
    {
        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return Pdfium.RenderFirstPage(memory.ToArray(), size);
    }

    /// <summary>The bitmap itself when it is no larger than the size, else a copy scaled down to it.</summary>
    private static Bitmap Fit(Bitmap bitmap, int size)
    {
        var (width, height) = (bitmap.PixelSize.Width, bitmap.PixelSize.Height);
        var longer = Math.Max(width, height);
        if (size <= 0 || longer <= size) return bitmap;
        using (bitmap)
        {
            var scale = (double)size / longer;
            return bitmap.CreateScaledBitmap(new PixelSize(
                Math.Max(1, (int)Math.Round(width * scale)), Math.Max(1, (int)Math.Round(height * scale))),
                BitmapInterpolationMode.HighQuality);
        }
    }

    /// <summary>LibTiff reads back and forth, so a stream that cannot seek is read into memory first.</summary>
    private static Stream Seekable(Stream stream)
    {
        if (stream.CanSeek) return stream;
        var memory = new MemoryStream();
        stream.CopyTo(memory);
        memory.Position = 0;
        return memory;
    }

    /// <summary>The stream belongs to the caller, so closing the TIFF leaves it open.</summary>
    private sealed class KeptOpen : TiffStream
    {
        public override void Close(object clientData) { }
    }

    /// <summary>The few PDFium calls a first-page preview needs. PDFium is not thread-safe, so every use holds the lock.</summary>
    private static class Pdfium
    {
        private const string Library = "pdfium";
        private static readonly object Gate = new();
        private static readonly Lazy<bool> Loaded = new(Initialize);

        public static bool IsAvailable => Loaded.Value;

        private static bool Initialize()
        {
            try
            {
                FPDF_InitLibrary();
                return true;
            }
            catch (Exception e) when (e is DllNotFoundException or EntryPointNotFoundException or BadImageFormatException)
            {
                return false;
            }
        }

        public static Bitmap? RenderFirstPage(byte[] data, int size)
        {
            if (!IsAvailable) return null;
            lock (Gate)
            {
                var pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
                var document = FPDF_LoadMemDocument(pinned.AddrOfPinnedObject(), data.Length, null);
                try
                {
                    if (document == IntPtr.Zero || FPDF_GetPageCount(document) < 1) return null;
                    var page = FPDF_LoadPage(document, 0);
                    if (page == IntPtr.Zero) return null;
                    try
                    {
                        var (pageWidth, pageHeight) = (FPDF_GetPageWidth(page), FPDF_GetPageHeight(page));
                        // No larger than the page itself at 96 dots an inch (a point is 1/72 inch): the file stores
                        // no size, so the bitmap's is the page's, and the viewer's zoom is reckoned from it.
                        var scale = Math.Min(size, Math.Max(pageWidth, pageHeight) * 96 / 72) / Math.Max(pageWidth, pageHeight);
                        var width = Math.Max(1, (int)Math.Round(pageWidth * scale));
                        var height = Math.Max(1, (int)Math.Round(pageHeight * scale));
                        var bitmap = FPDFBitmap_Create(width, height, 1);
                        if (bitmap == IntPtr.Zero) return null;
                        try
                        {
                            // A page draws on white paper, as it would print.
                            FPDFBitmap_FillRect(bitmap, 0, 0, width, height, 0xFFFFFFFF);
                            FPDF_RenderPageBitmap(bitmap, page, 0, 0, width, height, 0, RenderAnnotations);
                            return new Bitmap(PixelFormat.Bgra8888, AlphaFormat.Premul, FPDFBitmap_GetBuffer(bitmap),
                                new PixelSize(width, height), new Vector(96, 96), FPDFBitmap_GetStride(bitmap));
                        }
                        finally
                        {
                            FPDFBitmap_Destroy(bitmap);
                        }
                    }
                    finally
                    {
                        FPDF_ClosePage(page);
                    }
                }
                finally
                {
                    if (document != IntPtr.Zero) FPDF_CloseDocument(document);
                    pinned.Free();
                }
            }
        }

        private const int RenderAnnotations = 0x01;

        [DllImport(Library)] private static extern void FPDF_InitLibrary();
        [DllImport(Library)] private static extern IntPtr FPDF_LoadMemDocument(IntPtr data, int size, [MarshalAs(UnmanagedType.LPStr)] string? password);
        [DllImport(Library)] private static extern void FPDF_CloseDocument(IntPtr document);
        [DllImport(Library)] private static extern int FPDF_GetPageCount(IntPtr document);
        [DllImport(Library)] private static extern IntPtr FPDF_LoadPage(IntPtr document, int index);
        [DllImport(Library)] private static extern void FPDF_ClosePage(IntPtr page);
        [DllImport(Library)] private static extern double FPDF_GetPageWidth(IntPtr page);
        [DllImport(Library)] private static extern double FPDF_GetPageHeight(IntPtr page);
        [DllImport(Library)] private static extern IntPtr FPDFBitmap_Create(int width, int height, int alpha);
        [DllImport(Library)] private static extern void FPDFBitmap_FillRect(IntPtr bitmap, int left, int top, int width, int height, uint color);
        [DllImport(Library)] private static extern IntPtr FPDFBitmap_GetBuffer(IntPtr bitmap);
        [DllImport(Library)] private static extern int FPDFBitmap_GetStride(IntPtr bitmap);
        [DllImport(Library)] private static extern void FPDFBitmap_Destroy(IntPtr bitmap);
        [DllImport(Library)] private static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr page, int startX, int startY, int width, int height, int rotate, int flags);
    }
}
