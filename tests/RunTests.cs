/*
 * Checks how a run is refused, stopped and kept going after a failure. Start is refused without an
 * output location or a checked mailbox. Stop ends the run after the current mailbox. A message or
 * mailbox that cannot be written or read is logged to ConversionLog.txt, the flag isFailureLogged
 * is set, and the other messages still convert. Every test drives the window through the Wizard
 * helper and reads the modal boxes with Answer or Finish.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MBOXConverterWizard.Tests
{
    public class RunTests
    {
        [Fact]
        public void StartWithoutOutputOrMailboxIsRefused()
        {
            using (Wizard wizard = new Wizard())
            {
                wizard.Mbox("src/a.mbox", "one");
                wizard.SelectSource(Path.Combine(wizard.Dir, "src"));
                // No output location has been set yet, so the start is refused on that first, even
                // though a mailbox is checked.
                wizard.Post("btnStart_Click");
                Assert.Equal("Please choose the output location.", Wizard.Answer());

                // "none" matches no node text, so SelectSource leaves every node unchecked.
                wizard.SelectSource(Path.Combine(wizard.Dir, "src"), "none");
                wizard.UI(() => ((TextBox)wizard["txtOutput"]).Text = wizard.Dir);
                wizard.Post("btnStart_Click");
                Assert.Equal("Please select at least one mailbox.", Wizard.Answer());
                Assert.Null(wizard["conversionThread"]);
            }
        }

        [Fact]
        public void StopEndsTheRunBetweenMailboxes()
        {
            using (Wizard wizard = new Wizard())
            {
                wizard.Mbox("src/a.mbox", "one", "two");
                wizard.Mbox("src/b.mbox", "three");
                wizard.Mbox("src/c.mbox", "four");
                wizard.SelectSource(Path.Combine(wizard.Dir, "src"));
                string output = Directory.CreateDirectory(Path.Combine(wizard.Dir, "out")).FullName;
                // The whole sequence runs on the UI thread, so the Stop click comes while the run
                // is still in the first mailbox.
                Thread run = wizard.UI(() =>
                {
                    Thread started = wizard.Start(3, output);
                    Assert.Equal("Stop", ((Button)wizard["btnStart"]).Text);
                    // The first message is converted; the run waits for this thread to show it.
                    while ((int)wizard["messageCount"] == 0)
                        Thread.Sleep(10);
                    // A second click on the same button, now reading Stop, cancels the run.
                    wizard.Call("btnStart_Click", null, null);
                    return started;
                });

                Assert.StartsWith("MBox Conversion Cancelled", Wizard.Finish(run).Single());
                // Only a.mbox's Maildir folder is expected: b and c are never started.
                Assert.Single(Directory.GetDirectories(output));
                Assert.Equal("Start", wizard.UI(() => ((Button)wizard["btnStart"]).Text));
            }
        }

        [Fact]
        public void FailingMessageIsLoggedAndTheOthersConvert()
        {
            using (Wizard wizard = new Wizard())
            {
                // The log sits next to the test binaries; deleting it first means the later read
                // shows only this run's entries.
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConversionLog.txt");
                File.Delete(log);
                wizard.Mbox("src/Inbox.mbox", "one", "two", "three");
                wizard.SelectSource(Path.Combine(wizard.Dir, "src"));
                string output = Directory.CreateDirectory(Path.Combine(wizard.Dir, "out")).FullName;
                // A directory named like the second message's output file makes writing that
                // message fail.
                Directory.CreateDirectory(Path.Combine(output, "Inbox_2.eml"));

                Assert.Contains(Wizard.Finish(wizard.Start(5, output)), text => text.Contains("packaged into a zip file"));
                Assert.True(File.Exists(Path.Combine(output, "Inbox_1.eml")) && File.Exists(Path.Combine(output, "Inbox_3.eml")));
                // The log names the failing message by its number within the mailbox.
                Assert.Contains("message 2", File.ReadAllText(log));
                Assert.True((bool)wizard["isFailureLogged"]);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(4)]
        [InlineData(5)]
        [InlineData(6)]
        [InlineData(7)]
        public void MailboxThatCannotBeOpenedIsLogged(int format)
        {
            using (Wizard wizard = new Wizard())
            {
                string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConversionLog.txt");
                File.Delete(log);
                wizard.Mbox("src/a.mbox", "one");
                string gone = wizard.Mbox("src/b.mbox", "two");
                string root = Path.Combine(wizard.Dir, "src");
                wizard.SelectSource(root);
                // b.mbox is gone by the time the run reaches it.
                File.Delete(gone);
                string output = Directory.CreateDirectory(Path.Combine(wizard.Dir, "out")).FullName;

                // Format 0 takes a store file path; the other formats take the output folder.
                Wizard.Finish(wizard.Start(format, format == 0 ? Path.Combine(output, "all.pst") : output));
                // The log holds the missing mailbox's full path, built with a backslash as in the
                // source tree.
                Assert.Contains(root + @"\b.mbox", File.ReadAllText(log));
                Assert.True((bool)wizard["isFailureLogged"]);
            }
        }
    }
}
