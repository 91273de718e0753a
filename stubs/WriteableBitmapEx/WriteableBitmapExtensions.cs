// Stand-in for WriteableBitmapEx: creates a Pbgra32 bitmap, clears it and draws lines into its pixels,
// clipped to the bitmap.
namespace System.Windows.Media.Imaging;

public static class BitmapFactory
{
    public static WriteableBitmap New(int pixelWidth, int pixelHeight)
        => new(Math.Max(1, pixelWidth), Math.Max(1, pixelHeight), 96, 96, PixelFormats.Pbgra32, null);
}

public static class WriteableBitmapExtensions
{
    public static void Clear(this WriteableBitmap bitmap)
    {
        bitmap.Lock();
        unsafe
        {
            new Span<byte>((void*)bitmap.BackBuffer, bitmap.BackBufferStride * bitmap.PixelHeight).Clear();
        }
        bitmap.AddDirtyRect(new Int32Rect(0, 0, bitmap.PixelWidth, bitmap.PixelHeight));
        bitmap.Unlock();
    }

    /// <summary>
    /// Bresenham's line from (x1, y1) to (x2, y2); points outside the bitmap are skipped.
    /// </summary>
    public static void DrawLine(this WriteableBitmap bitmap, int x1, int y1, int x2, int y2, Color color)
    {
        // Pbgra32 holds premultiplied colour channels.
        var a = color.A;
        var pixel = (a << 24) | (color.R * a / 255 << 16) | (color.G * a / 255 << 8) | (color.B * a / 255);
        int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
        int dx = Math.Abs(x2 - x1), dy = -Math.Abs(y2 - y1);
        int sx = x1 < x2 ? 1 : -1, sy = y1 < y2 ? 1 : -1;
        int error = dx + dy;

        bitmap.Lock();
        unsafe
        {
            var pixels = (int*)bitmap.BackBuffer;
            var stride = bitmap.BackBufferStride / 4;
            while (true)
            {
                if (x1 >= 0 && x1 < width && y1 >= 0 && y1 < height)
                {
                    pixels[y1 * stride + x1] = pixel;
                }
                if (x1 == x2 && y1 == y2) break;
                var doubled = 2 * error;
                if (doubled >= dy)
                {
                    error += dy;
                    x1 += sx;
                }
                if (doubled <= dx)
                {
                    error += dx;
                    y1 += sy;
                }
            }
        }
        bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
        bitmap.Unlock();
    }
}
