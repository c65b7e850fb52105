using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AutoScreenCapture2
{
    /// <summary>
    /// The main window: between Start and Stop, captures the primary display every interval into a
    /// new file in the chosen folder, all through one ScreenCapture.
    /// </summary>
    public class FormMain : Form
    {
        /// <summary>
        /// The arguments are taken as given: no option is defined.
        /// </summary>
        public FormMain(string[] args)
        {
            this.InitializeComponent();
            this.screenCapture = new ScreenCapture();
        }

        private void InitializeComponent()
        {
            this.comboBoxFormat = new ComboBox();
            this.textBoxFolder = new TextBox();
            this.numericUpDownInterval = new NumericUpDown();
            this.buttonStart = new Button();
            this.buttonStop = new Button();
            this.timerCapture = new Timer();

            this.comboBoxFormat.Name = "comboBoxFormat";
            this.comboBoxFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFormat.Items.AddRange(new object[] { "BMP", "EMF", "GIF", "JPEG", "PNG", "TIFF", "WMF" });
            this.comboBoxFormat.SelectedItem = "JPEG";
            this.comboBoxFormat.Location = new Point(120, 12);

            this.textBoxFolder.Name = "textBoxFolder";
            this.textBoxFolder.Location = new Point(120, 42);
            this.textBoxFolder.Width = 260;

            this.numericUpDownInterval.Name = "numericUpDownInterval";
            this.numericUpDownInterval.Minimum = 1;
            this.numericUpDownInterval.Maximum = 86400;
            this.numericUpDownInterval.Location = new Point(120, 72);

            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Text = "Start";
            this.buttonStart.Location = new Point(120, 104);
            this.buttonStart.Click += new EventHandler(this.ButtonStart_Click);

            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Text = "Stop";
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new Point(205, 104);
            this.buttonStop.Click += new EventHandler(this.ButtonStop_Click);

            this.timerCapture.Tick += new EventHandler(this.TimerCapture_Tick);

            this.Controls.Add(new Label { Text = "Format:", Location = new Point(12, 15) });
            this.Controls.Add(new Label { Text = "Folder:", Location = new Point(12, 45) });
            this.Controls.Add(new Label { Text = "Interval (s):", Location = new Point(12, 75) });
            this.Controls.AddRange(new Control[] { this.comboBoxFormat, this.textBoxFolder, this.numericUpDownInterval, this.buttonStart, this.buttonStop });
            this.ClientSize = new Size(400, 145);
            this.Text = typeof(FormMain).Assembly.GetName().Name;
        }

        private void ButtonStart_Click(object sender, EventArgs e)
        {
            // Seconds become milliseconds: 5 gives 5000, and the maximum of 86400 gives
            // 86,400,000, which fits in an int.
            this.timerCapture.Interval = (int)this.numericUpDownInterval.Value * 1000;
            this.timerCapture.Start();
            this.buttonStart.Enabled = false;
            this.buttonStop.Enabled = true;
        }

        private void ButtonStop_Click(object sender, EventArgs e)
        {
            this.timerCapture.Stop();
            this.buttonStart.Enabled = true;
            this.buttonStop.Enabled = false;
        }

        /// <summary>
        /// A failed capture or save stops capturing before its message box shows, so that a bad
        /// folder brings one box and not one a tick.
        /// </summary>
        private void TimerCapture_Tick(object sender, EventArgs e)
        {
            string format = (string)this.comboBoxFormat.SelectedItem;
            // Ticks are at least a second apart, so a millisecond stamp gives each capture its own
            // name. The lower-cased format name becomes the extension, as in .jpeg.
            string filename = Path.Combine(
                this.textBoxFolder.Text,
                DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff") + "." + format.ToLowerInvariant());

            // Because of the short-circuit, a save is tried only after a successful capture.
            if (!this.screenCapture.TakeScreenshot(format) || !this.screenCapture.SaveToFile(filename))
            {
                // The message box runs its own message loop, and the timer would keep ticking
                // inside it.
                this.ButtonStop_Click(sender, e);
                MessageBox.Show("Could not capture the screen to " + filename, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private ScreenCapture screenCapture;
        private ComboBox comboBoxFormat;
        private TextBox textBoxFolder;
        private NumericUpDown numericUpDownInterval;
        private Button buttonStart;
        private Button buttonStop;
        private Timer timerCapture;
    }
}
