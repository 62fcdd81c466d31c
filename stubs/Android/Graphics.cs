// Stand-in for Android.Graphics and Android.Graphics.Drawables: bitmaps decoded, scaled, rotated,
// tinted and encoded by SixLabors.ImageSharp; colours and drawables keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { Argb = argb; }
        public int Argb { get; }
        public byte A => (byte)(Argb >> 24);
        public byte R => (byte)(Argb >> 16);
        public byte G => (byte)(Argb >> 8);
        public byte B => (byte)Argb;
        public static Color Transparent => new Color(0);
        public override string ToString() => "#" + ((uint)Argb).ToString("X8");
    }

    public class Bitmap : IDisposable
    {
        internal Image<Rgba32> Image;
        internal Bitmap(Image<Rgba32> image) { Image = image; }
        public int Width => Image.Width;
        public int Height => Image.Height;

        public enum CompressFormat { Jpeg, Png }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Image.Clone(x => x.Resize(new ResizeOptions { Size = new Size(dstWidth, dstHeight), Mode = ResizeMode.Stretch, Sampler = filter ? KnownResamplers.Bicubic : KnownResamplers.NearestNeighbor })));

        /// <summary>The given area of source, transformed by the matrix (its scales, then rotations).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
            new Bitmap(source.Image.Clone(c =>
            {
                c.Crop(new Rectangle(x, y, width, height));
                foreach (var op in m.Ops)
                {
                    if (op.Rotate != 0) c.Rotate(op.Rotate);
                    if (op.Sx < 0) c.Flip(FlipMode.Horizontal);
                    if (op.Sy < 0) c.Flip(FlipMode.Vertical);
                    if (Math.Abs(op.Sx) != 1 || Math.Abs(op.Sy) != 1)
                        c.Resize(Math.Max(1, (int)(c.GetCurrentSize().Width * Math.Abs(op.Sx))), Math.Max(1, (int)(c.GetCurrentSize().Height * Math.Abs(op.Sy))));
                }
            }));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format == CompressFormat.Jpeg) Image.SaveAsJpeg(stream, new JpegEncoder { Quality = Math.Max(1, Math.Min(100, quality)) });
            else Image.SaveAsPng(stream);
            return true;
        }

        public Color GetPixel(int x, int y) { var p = Image[x, y]; return new Color(p.A << 24 | p.R << 16 | p.G << 8 | p.B); }

        public void Recycle() { Image?.Dispose(); Image = null; }
        public void Dispose() => Recycle();
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) =>
            new Bitmap(SixLabors.ImageSharp.Image.Load<Rgba32>(new MemoryStream(data, offset, length)));

        public static Bitmap DecodeFile(string pathName) => new Bitmap(SixLabors.ImageSharp.Image.Load<Rgba32>(pathName));

        public static Bitmap DecodeResource(Content.Res.Resources res, int id) => DecodeFile(Content.Res.Resources.FileOf(id));
    }

    public class Matrix
    {
        internal struct Op { public float Rotate, Sx, Sy; }
        internal readonly List<Op> Ops = new List<Op>();
        public bool PostRotate(float degrees) { Ops.Add(new Op { Rotate = degrees, Sx = 1, Sy = 1 }); return true; }
        public bool PostScale(float sx, float sy) { Ops.Add(new Op { Sx = sx, Sy = sy }); return true; }
    }

    public class ColorFilter { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
    }

    public class PorterDuff
    {
        public enum Mode { SrcIn = 5 }
    }

    public class Paint
    {
        public ColorFilter ColorFilter { get; private set; }
        public ColorFilter SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    public class Canvas
    {
        readonly Bitmap target;
        public Canvas(Bitmap bitmap) { target = bitmap; }

        /// <summary>Draws bitmap at (left, top); a SrcIn colour filter keeps each source pixel's
        /// alpha and takes the filter's colour.</summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            var src = bitmap.Image.Clone();
            if (paint?.ColorFilter is PorterDuffColorFilter f && f.Mode == PorterDuff.Mode.SrcIn)
                src.ProcessPixelRows(rows =>
                {
                    for (int y = 0; y < rows.Height; y++)
                        foreach (ref var p in rows.GetRowSpan(y))
                            p = new Rgba32(f.Color.R, f.Color.G, f.Color.B, (byte)(p.A * f.Color.A / 255));
                });
            target.Image.Mutate(c => c.DrawImage(src, new Point((int)left, (int)top), PixelColorBlendingMode.Normal, PixelAlphaCompositionMode.Src, 1f));
            src.Dispose();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color Color { get; private set; }
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetStroke(int width, Color color) => StrokeWidth = width;
        public void SetColor(Color argb) => Color = argb;
    }
}
