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
    /// Bresenham's line from (x1, y1) to (x2, y2), first cut to the bitmap.
    /// </summary>
    public static void DrawLine(this WriteableBitmap bitmap, int x1, int y1, int x2, int y2, Color color)
    {
        int width = bitmap.PixelWidth, height = bitmap.PixelHeight;
        if (!Clip(ref x1, ref y1, ref x2, ref y2, width - 1, height - 1))
        {
            return;
        }

        // Pbgra32 holds premultiplied colour channels.
        var a = color.A;
        var pixel = (a << 24) | (color.R * a / 255 << 16) | (color.G * a / 255 << 8) | (color.B * a / 255);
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

    /// <summary>
    /// Cohen-Sutherland: cuts the line to 0..right by 0..bottom; false when no part of it lies inside.
    /// </summary>
    private static bool Clip(ref int x1, ref int y1, ref int x2, ref int y2, int right, int bottom)
    {
        double ax = x1, ay = y1, bx = x2, by = y2;
        while (true)
        {
            int a = Outcode(ax, ay, right, bottom), b = Outcode(bx, by, right, bottom);
            if ((a | b) == 0)
            {
                (x1, y1, x2, y2) = ((int)Math.Round(ax), (int)Math.Round(ay), (int)Math.Round(bx), (int)Math.Round(by));
                return true;
            }
            if ((a & b) != 0)
            {
                return false;
            }

            var code = a != 0 ? a : b;
            double x, y;
            if ((code & 8) != 0) (x, y) = (ax + (bx - ax) * (bottom - ay) / (by - ay), bottom);
            else if ((code & 4) != 0) (x, y) = (ax + (bx - ax) * -ay / (by - ay), 0);
            else if ((code & 2) != 0) (x, y) = (right, ay + (by - ay) * (right - ax) / (bx - ax));
            else (x, y) = (0, ay + (by - ay) * -ax / (bx - ax));

            if (code == a) (ax, ay) = (x, y);
            else (bx, by) = (x, y);
        }
    }

    private static int Outcode(double x, double y, int right, int bottom)
        => (x < 0 ? 1 : 0) | (x > right ? 2 : 0) | (y < 0 ? 4 : 0) | (y > bottom ? 8 : 0);
}
