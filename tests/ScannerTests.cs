/*
 * Runs the scanner tab of the main window against the folder named by the SCANNER_INPUT variable.
 * An image dropped into that folder is taken in as a scanned document, shown in the picture box
 * and removed from the folder. WaitFor pumps the message loop while it polls, because the form
 * lives on the test thread. The second half deletes the folder and opens a new window to check
 * that it falls back to having no scanner.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixnomex.CloudPrinter;
using Ixnomex.CloudPrinter.Models;
using Xunit;

namespace Ixnomex.Tests
{
    public class ScannerTests
    {
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Polls every 50 ms for up to the given number of seconds, running pending window messages
        /// each time, and returns the condition's final value for the caller to assert on.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void TickingTheScannerListsItAndShowsEachScannedDocument()
        {
            string input = Path.Combine(Path.GetTempPath(), "scanner-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(input);
            Environment.SetEnvironmentVariable("SCANNER_INPUT", input);
            SettingsTests.FreshSettings();
            // Gray is set before the window opens, so the mode list must come up showing it.
            ApplicationSettings.Default.PlustekMode = "Gray";
            using (var form = new MainForm())
            {
                form.Show();
                Find<TabControl>(form, "tabControl1").SelectedIndex = 2;
                Application.DoEvents();
                var scanners = Find<ComboBox>(form, "ddlScanners");
                var modes = Find<ComboBox>(form, "ddlScannerFormat");
                var image = Find<PictureBox>(form, "pbScannerImage");

                Find<CheckBox>(form, "cbUserScanner").Checked = true;
                Assert.True(WaitFor(() => (scanners.SelectedItem as ListItem)?.Key == "PassportScanner"), "scanner");
                Assert.Equal("Gray", ((ListItem)modes.SelectedItem).Key);

                // A red top-left pixel on an 8×8 image; after gray processing its three channels
                // must be equal.
                using (var bitmap = new Bitmap(8, 8))
                {
                    bitmap.SetPixel(0, 0, Color.Red);
                    bitmap.Save(Path.Combine(input, "passport.png"), ImageFormat.Png);
                }
                Assert.True(WaitFor(() => image.Image != null), "image");
                var pixel = ((Bitmap)image.Image).GetPixel(0, 0);
                Assert.True(pixel.R == pixel.G && pixel.G == pixel.B, "gray " + pixel);
                // The scanner consumes the file, leaving the input folder empty.
                Assert.Empty(Directory.GetFiles(input));

                Assert.True(image.Visible);

                // Index 0 of the mode list is Color, and choosing it saves the mode at once.
                modes.SelectedIndex = 0;
                Assert.Equal("Color", ApplicationSettings.Default.PlustekMode);
                Find<Button>(form, "btnCalibrateScanner").PerformClick();
                Assert.True(WaitFor(() => Find<TextBox>(form, "txtScannerLog").Text.StartsWith("Kalibrering udført")));
                Find<CheckBox>(form, "cbUserScanner").Checked = false;
                Assert.False(image.Visible);

                form.Hide();
            }

            Directory.Delete(input);
            // With the input folder gone and the scanner marked active, the new window must find
            // no scanner.
            ApplicationSettings.Default.PlustekActive = true;
            using (var form = new MainForm())
            {
                form.Show();
                var scanners = Find<ComboBox>(form, "ddlScanners");
                Assert.True(WaitFor(() => (scanners.SelectedItem as ListItem)?.Text == "Ingen Scanner"), "none " + scanners.Items.Count + " " + scanners.SelectedIndex);
                // The tab is shown once the lookup has filled it: Mono runs queued updates while it makes the tab's controls.
                Find<TabControl>(form, "tabControl1").SelectedIndex = 2;
                Assert.True(WaitFor(() => Find<Button>(form, "btnReInitScanner").Visible), "reinit");
                form.Hide();
            }
        }
    }
}
