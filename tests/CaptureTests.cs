using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AutoScreenCapture2.Tests
{
    /// <summary>
    /// Runs on a real display (Xvfb); one class, so that no two tests drive windows at once.
    /// </summary>
    public class CaptureTests : IDisposable
    {
        public CaptureTests()
        {
            // Each test gets a fresh random folder, and Dispose removes it along with every
            // capture.
            this.folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void ScreenCaptureSavesThePrimaryDisplayInTheChosenFormat()
        {
            ScreenCapture capture = new ScreenCapture();
            string png = Path.Combine(this.folder, "screen.png");
            string lowerCase = Path.Combine(this.folder, "lower.png");
            // Nothing has been captured yet, so saving must fail.
            Assert.False(capture.SaveToFile(png));

            Color magenta = Color.FromArgb(255, 0, 255);
            using (Form window = new Form())
            {
                window.FormBorderStyle = FormBorderStyle.None;
                window.StartPosition = FormStartPosition.Manual;
                window.Bounds = new Rectangle(200, 150, 80, 60);
                window.BackColor = magenta;
                window.Show();
                // The condition never holds, so this pumps for the full second and lets the window
                // paint before the capture.
                Pump(() => false, 1000);
                Assert.True(capture.TakeScreenshot("PNG"));
                Assert.True(capture.SaveToFile(png));
            }

            using (Bitmap saved = new Bitmap(png))
            {
                Assert.Equal(ImageFormat.Png, saved.RawFormat);
                Assert.Equal(Screen.PrimaryScreen.Bounds.Size, saved.Size);
                // The window spans 200 to 280 by 150 to 210, so (240, 180) is its centre.
                Assert.Equal(magenta.ToArgb(), saved.GetPixel(240, 180).ToArgb());
            }

            Assert.True(capture.TakeScreenshot("png"));
            Assert.True(capture.SaveToFile(lowerCase));
            using (Bitmap saved = new Bitmap(lowerCase))
            {
                Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
            }

            Assert.False(capture.SaveToFile(Path.Combine(this.folder, "missing", "screen.png")));
        }

        [Fact]
        public void FormMainCapturesEveryIntervalUntilStop()
        {
            using (FormMain form = new FormMain(new string[0]))
            {
                form.Show();
                ((ComboBox)form.Controls["comboBoxFormat"]).SelectedItem = "PNG";
                form.Controls["textBoxFolder"].Text = this.folder;
                ((NumericUpDown)form.Controls["numericUpDownInterval"]).Value = 1;
                ((Button)form.Controls["buttonStart"]).PerformClick();

                Pump(() => Directory.GetFiles(this.folder, "*.png").Length >= 2, 20000);
                ((Button)form.Controls["buttonStop"]).PerformClick();
                int captured = Directory.GetFiles(this.folder).Length;
                Assert.True(captured >= 2);

                // Two and a half seconds covers more than two intervals, so any tick after Stop
                // would add a file.
                Pump(() => false, 2500);
                Assert.Equal(captured, Directory.GetFiles(this.folder).Length);
            }
        }

        private static void Pump(Func<bool> done, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                // The timer ticks through this thread's message loop, so it fires only inside
                // DoEvents. The sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private string folder;
    }
}
