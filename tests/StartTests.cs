/*
 * Checks the window's first state (the source step, with Browse and the path box shown and the
 * tree hidden) and that closing asks first and keeps the window open when the answer is No.
 */
using System.Windows.Forms;
using Xunit;

namespace MBOXConverterWizard.Tests
{
    public class StartTests
    {
        [Fact]
        public void OpensOnTheSourceStepAndAsksBeforeExit()
        {
            using (Wizard wizard = new Wizard())
            {
                Assert.Equal("Installed", wizard.UI(() => wizard.Form.Text));
                Assert.Equal("Select Source", wizard.UI(() => ((TabControl)wizard["tabMainWindow"]).TabPages[0].Text));
                Assert.True(wizard.UI(() => ((Control)wizard["btnBrowse"]).Visible && ((Control)wizard["txtSourcePath"]).Visible));
                Assert.False(wizard.UI(() => ((Control)wizard["tvTreePS"]).Visible));

                // BeginInvoke keeps the UI thread free, so Answer can read the exit box and refuse
                // it.
                wizard.Form.BeginInvoke((MethodInvoker)(() => wizard.Form.Close()));
                Assert.Equal("Are you sure you want to exit?", Wizard.Answer(DialogResult.No));
                Assert.True(wizard.UI(() => wizard.Form.Visible));
            }
        }
    }
}
