using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace HelpForm.Tests
{
    public class HelpTests
    {
        [Fact]
        public void HelpShowsTheCheatSheetAndIsDisposedOnceClosed()
        {
            // As MainWindow.Help_Click does: a new Help, shown modeless.
            Help cheatSheet = new Help();
            cheatSheet.Show();
            TextBox sheet = cheatSheet.Controls.OfType<TextBox>().Single();
            Assert.True(sheet.ReadOnly);
            Assert.Contains("Delete root 1 equivalents", sheet.Text);
            cheatSheet.Close();
            Assert.True(cheatSheet.IsDisposed);
        }
    }
}
