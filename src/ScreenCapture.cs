using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AutoScreenCapture2
{
    /// <summary>
    /// Captures the primary display into one reusable bitmap and saves it in a chosen format. Every
    /// public call reports failure as false rather than throwing.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
        "StyleCop.CSharp.SpacingRules", 
        "SA1009:ClosingParenthesisMustBeSpacedCorrectly", 
        Justification = "Reviewed.")]
    public class ScreenCapture
    {
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(
            IntPtr hdcDest, 
            int nXDest, 
            int nYDest, 
            int nWidth, 
            int nHeight, 
            IntPtr hdcSrc, 
            int nXSrc, 
            int nYSrc, 
            int dwRop);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(
            string lpszDriver, 
            string lpszDevice, 
            string lpszOutput, 
            IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hdc);

        public ScreenCapture()
        {
            this.displayGraphics = null;
            this.bitmapGraphics = null;
            this.bmp = null;
            this.imageFormat = null;

            // The display DC covers the whole desktop, but the bitmap below is sized only to the
            // primary screen, so captures always start at origin 0,0.
            this.displayDC = CreateDC("DISPLAY", null, null, IntPtr.Zero);
            this.displayGraphics = Graphics.FromHdc(this.displayDC);
            this.bmp = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, this.displayGraphics);
        }

        ~ScreenCapture()
        {
            this.displayGraphics?.Dispose();
            DeleteDC(this.displayDC);
            this.displayGraphics = null;
            this.bitmapGraphics = null;
            this.bmp = null;
        }

        /// <summary>
        /// Format is stored before the copy, so a later SaveToFile uses it even if this capture
        /// failed.
        /// </summary>
        public bool TakeScreenshot(string format)
        {
            try
            {
                this.imageFormat = format;
                // A new Graphics is made on every call, and the previous one is disposed.
                this.bitmapGraphics?.Dispose();
                this.bitmapGraphics = Graphics.FromImage(this.bmp);

                IntPtr displayHdc = this.displayGraphics.GetHdc();
                IntPtr bitmapHdc = this.bitmapGraphics.GetHdc();

                // Copies the primary screen's width and height from the display DC into the
                // bitmap, pixel for pixel.
                BitBlt(
                    bitmapHdc,
                    0,
                    0,
                    Screen.PrimaryScreen.Bounds.Width,
                    Screen.PrimaryScreen.Bounds.Height,
                    displayHdc,
                    0,
                    0,
                    (int)CopyPixelOperation.SourceCopy);

                // Each DC must be released before Graphics or the bitmap is used again; a held DC
                // blocks further drawing on that object.
                this.displayGraphics.ReleaseHdc(displayHdc);
                this.bitmapGraphics.ReleaseHdc(bitmapHdc);

                this.displayGraphics.Flush();
                this.bitmapGraphics.Flush();

                return true;
            }
            catch (Exception) 
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false when no format has been set yet, so call TakeScreenshot first.
        /// </summary>
        public bool SaveToFile(string filename)
        {
            try
            {
                if (this.bmp != null && this.imageFormat != null)
                {
                    // Matching is case-sensitive, so "png" falls to the JPEG default.
                    switch (this.imageFormat)
                    {
                        case "BMP":
                            this.bmp.Save(filename, ImageFormat.Bmp);
                            break;

                        case "EMF":
                            this.bmp.Save(filename, ImageFormat.Emf);
                            break;

                        case "GIF":
                            this.bmp.Save(filename, ImageFormat.Gif);
                            break;

                        case "JPEG":
                            this.bmp.Save(filename, ImageFormat.Jpeg);
                            break;

                        case "PNG":
                            this.bmp.Save(filename, ImageFormat.Png);
                            break;

                        case "TIFF":
                            this.bmp.Save(filename, ImageFormat.Tiff);
                            break;

                        case "WMF":
                            this.bmp.Save(filename, ImageFormat.Wmf);
                            break;

                        default:

                            this.bmp.Save(filename, ImageFormat.Jpeg);
                            break;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private IntPtr displayDC;
        private Graphics displayGraphics;
        private Graphics bitmapGraphics;
        private Bitmap bmp;
        private string imageFormat;
    }
}
