/*
 * Opens the main window with reset settings and checks that the installed PDF printer shows up in
 * the first column of its printer grid.
 */
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Ixnomex.CloudPrinter;
using Xunit;

namespace Ixnomex.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void MainWindowListsTheInstalledPrinters()
        {
            ApplicationSettings.Default.Reset();
            using (var form = new MainForm())
            {
                form.Show();
                // Lets queued window messages run so the grid is filled before it is read.
                Application.DoEvents();

                var grid = (DataGridView)form.Controls.Find("dataGridView1", true).Single();
                var names = grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].Value as string).ToList();

                Assert.Contains("PDF", PrinterSettings.InstalledPrinters.Cast<string>());
                Assert.Contains("PDF", names);
                form.Hide();
            }
        }
    }
}
