/*
 * Checks that a fresh Main opens the panel and the real-time graph as MDI children and takes its
 * model from the saved config file.
 */
using System.IO;
using Xunit;

namespace SE376.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsThePanelAndTheRealTimeGraphWithTheSavedModel()
        {
            string configFile = Ui.Static<string>(typeof(Main), "ConfigFile");
            Directory.CreateDirectory(Path.GetDirectoryName(configFile));
            // A saved 375 must appear in the title and on the panel.
            File.WriteAllText(configFile, "375");
            try
            {
                using (Main main = Ui.Start())
                {
                    Assert.Contains(main.MdiChildren, f => f is RTPanel);
                    Assert.Contains(main.MdiChildren, f => f is Graph && f.Text == "Real-Time Graph");
                    Assert.Equal("SE375", main.Text);
                    Assert.Equal("SE375", Ui.Text(Ui.Panel(main), "lblModel"));
                }
            }
            finally
            {
                // Removing the file restores the default model for later tests.
                File.Delete(configFile);
            }
        }
    }
}
