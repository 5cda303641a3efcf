/*
 * Runs each output format of the wizard over the same selected mailboxes and checks the files it
 * writes. Selected builds a window on step 4 with mailbox a (messages one and two) and mailbox b
 * (three) under Work. Each test picks a format index through Start, lets Finish answer every
 * message box until the conversion thread ends, then reads the output back. AssertMessage checks
 * what every format must keep: subject, sender and body. The PST checks open the store as a zip,
 * since PersonalStorage writes one zip folder per folder and one .eml entry per message.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Storage.Mbox;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace MBOXConverterWizard.Tests
{
    public class ConversionTests
    {
        /// <summary>A window on step 4 with the mailboxes a (one, two) and b (three) selected, and an empty output folder.</summary>
        static Wizard Selected(out string output, string a = "src/a.mbox", string b = "src/Work/b.mbox")
        {
            // Each Wizard gets its own temp folder Dir, so the relative paths below land in it and
            // are deleted when it is disposed.
            Wizard wizard = new Wizard();
            wizard.Mbox(a, "one", "two");
            wizard.Mbox(b, "three");
            // With no node names given, SelectSource checks only the root node, which is expected
            // to select every mailbox under src, b in Work included.
            wizard.SelectSource(Path.Combine(wizard.Dir, "src"));
            output = Directory.CreateDirectory(Path.Combine(wizard.Dir, "out")).FullName;
            return wizard;
        }

        /// <summary>
        /// Reads the file as raw text, so it works for any format that writes a message as a single
        /// .eml file.
        /// </summary>
        static void AssertMessage(string emlFile, string subject)
        {
            string eml = File.ReadAllText(emlFile);
            Assert.Contains("Subject: " + subject, eml);
            Assert.Contains("sender@example.org", eml);
            // Dropping \r makes the check hold for CRLF and LF line ends; the expected line has no
            // '>' because the escaped ">From" body line must come out unescaped.
            Assert.Contains("Body of " + subject + "\nFrom the start", eml.Replace("\r", ""));
        }

        [Theory]
        [InlineData(4)]
        [InlineData(6)]
        public void EmlFolderPerMailbox(int format)
        {
            using (Wizard wizard = Selected(out string output))
            {
                // A mailbox folder left by an earlier run is filled as a new one is.
                Directory.CreateDirectory(Path.Combine(output, "a.mbox"));
                // Finish gathers the text of every box the run shows, and one of them must mention
                // the index file.
                Assert.Contains(Wizard.Finish(wizard.Start(format, output)), text => text.Contains("index file"));
                // Files are named after the mailbox without its extension plus a running number
                // that continues across mailboxes, so b's only message is b_3 rather than b_1.
                AssertMessage(Path.Combine(output, "a.mbox/a_1.eml"), "one");
                AssertMessage(Path.Combine(output, "a.mbox/a_2.eml"), "two");
                AssertMessage(Path.Combine(output, "Work/b.mbox/b_3.eml"), "three");
                // index.txt has one line per message in run order; each line starts with the file
                // name and a tab and ends with the subject.
                string[] index = File.ReadAllLines(Path.Combine(output, "index.txt"));
                Assert.Equal(3, index.Length);
                Assert.StartsWith("b_3.eml\t", index[2]);
                Assert.EndsWith("three", index[2]);
            }
        }

        [Fact]
        public void EmlInOneFolder()
        {
            // Both mailboxes are named Inbox.mbox; format 5 puts every message in the output root,
            // and the shared counter (Inbox_1 to Inbox_3) keeps their names from colliding.
            using (Wizard wizard = Selected(out string output, "src/Inbox.mbox", "src/Work/Inbox.mbox"))
            {

                Wizard.Finish(wizard.Start(5, output));
                AssertMessage(Path.Combine(output, "Inbox_1.eml"), "one");
                AssertMessage(Path.Combine(output, "Inbox_2.eml"), "two");
                AssertMessage(Path.Combine(output, "Inbox_3.eml"), "three");
                Assert.Equal(3, File.ReadAllLines(Path.Combine(output, "index.txt")).Length);
            }
        }

        [Fact]
        public void MboxPerMailbox()
        {
            using (Wizard wizard = Selected(out string output))
            {
                // A mailbox folder left by an earlier run still gets its mailbox; an output mailbox that exists keeps its messages.
                Directory.CreateDirectory(Path.Combine(output, "a.mbox.sbd"));
                // b.mbox already exists in the output with one message, so format 7 must add to it
                // rather than overwrite it.
                wizard.Mbox("out/b.mbox", "kept");
                Wizard.Finish(wizard.Start(7, output));
                Assert.True(Directory.Exists(Path.Combine(output, "a.mbox.sbd")));
                // Aspose's mboxrd reader must find exactly two messages in a.mbox, in source
                // order, and then return null.
                using (MboxrdStorageReader reader = new MboxrdStorageReader(File.OpenRead(Path.Combine(output, "a.mbox")), false))
                {
                    foreach (string subject in new[] { "one", "two" })
                    {
                        Aspose.Email.MailMessage message = reader.ReadNextMessage();
                        Assert.Equal(subject, message.Subject);
                        Assert.Contains("sender@example.org", message.From);
                        Assert.Equal("Body of " + subject + "\nFrom the start\n", message.Body.Replace("\r", ""));
                    }
                    Assert.Null(reader.ReadNextMessage());
                }
                string b = File.ReadAllText(Path.Combine(output, "b.mbox"));
                Assert.Contains(">From the start", b);
                // "kept" must come before "three", which shows that the converted message went
                // after the content already in the file.
                Assert.True(b.IndexOf("Subject: kept") >= 0 && b.IndexOf("Subject: kept") < b.IndexOf("Subject: three"));
            }
        }

        [Fact]
        public void PstOneStoreWithAFolderPerMailbox()
        {
            // Both mailboxes share the name Inbox.mbox, and AddSubFolder throws on a folder name
            // already in the store, so the second folder is expected as Inbox.mbox_1.
            using (Wizard wizard = Selected(out string output, "src/Inbox.mbox", "src/Work/Inbox.mbox"))
            {
                string store = Path.Combine(output, "all.pst");
                // The store path also goes into the save dialog, and the store's display name is
                // then expected to equal it.
                wizard.UI(() => ((SaveFileDialog)wizard["saveFileDialog1"]).FileName = store);

                // Exactly one box, the completion message, is expected for this run.
                Assert.StartsWith("MBox Conversion Completed", Wizard.Finish(wizard.Start(0, store)).Single());
                using (ZipFile zip = new ZipFile(store))
                {
                    // Sorting ordinally fixes the order. Message entries take the store-wide
                    // MessageCount, so the message in the second folder is 3.eml, not 1.eml.
                    Assert.Equal(new[] { "DisplayName.txt", "Inbox.mbox/", "Inbox.mbox/1.eml", "Inbox.mbox/2.eml", "Inbox.mbox_1/", "Inbox.mbox_1/3.eml" },
                        zip.Cast<ZipEntry>().Select(entry => entry.Name).OrderBy(name => name, System.StringComparer.Ordinal));
                    Assert.Equal(store, new StreamReader(zip.GetInputStream(zip.GetEntry("DisplayName.txt"))).ReadToEnd());
                    Assert.Contains("Subject: three", new StreamReader(zip.GetInputStream(zip.GetEntry("Inbox.mbox_1/3.eml"))).ReadToEnd());
                }
            }
        }

        [Fact]
        public void PstStorePerMailboxTakesFreeNames()
        {
            using (Wizard wizard = Selected(out string output, "src/Inbox.mbox", "src/Work/Inbox.mbox"))
            {
                // This file takes the name all_Inbox.mbox_MBoxWizard.pst. The stores are then
                // expected as all_Inbox.mbox_0_MBoxWizard.pst and, for the second mailbox of the
                // same name, all_Inbox.mbox_0_1_MBoxWizard.pst.
                File.WriteAllText(Path.Combine(output, "all_Inbox.mbox_MBoxWizard.pst"), "taken");
                // This check box switches format 0 from one shared store to one store per mailbox,
                // named from the all.pst path.
                wizard.UI(() => ((CheckBox)wizard["cbPstPerMailbox"]).Checked = true);

                Wizard.Finish(wizard.Start(0, Path.Combine(output, "all.pst")));
                using (ZipFile first = new ZipFile(Path.Combine(output, "all_Inbox.mbox_0_MBoxWizard.pst")))
                    Assert.Equal(new[] { "1.eml", "2.eml", "DisplayName.txt" }, first.Cast<ZipEntry>().Select(entry => entry.Name).OrderBy(name => name));
                using (ZipFile second = new ZipFile(Path.Combine(output, "all_Inbox.mbox_0_1_MBoxWizard.pst")))
                {
                    Assert.Contains("Subject: three", new StreamReader(second.GetInputStream(second.GetEntry("1.eml"))).ReadToEnd());
                    // The display name is expected to be the distinguishing part of the file name,
                    // not the full path.
                    Assert.Equal("_Inbox.mbox_0_1", new StreamReader(second.GetInputStream(second.GetEntry("DisplayName.txt"))).ReadToEnd());
                }
            }
        }

        [Fact]
        public void MaildirPerMailboxWithoutArchive()
        {
            using (Wizard wizard = Selected(out string output))
            {
                // A folder left by an earlier run must not stop the Maildir layout (cur, new, tmp)
                // from being created inside it.
                Directory.CreateDirectory(Path.Combine(output, "a.mbox"));
                Assert.StartsWith("MBox Conversion Completed", Wizard.Finish(wizard.Start(3, output)).Single());
                foreach (string folder in new[] { "cur", "new", "tmp" })
                    Assert.True(Directory.Exists(Path.Combine(output, "a.mbox", folder)));
                AssertMessage(Path.Combine(output, "a.mbox/cur/a_2.eml"), "two");
                AssertMessage(Path.Combine(output, "Work/b.mbox/cur/b_3.eml"), "three");
                // Chilkat's Tar.UnlockComponent here always returns false, and the run is expected
                // to write no .tgz.
                Assert.Empty(Directory.GetFiles(output, "*.tgz"));
            }
        }

        [Fact]
        public void LotusNotesDatabasePerMailbox()
        {
            using (Wizard wizard = Selected(out string output))
            {
                // Format 1 is expected to write one database text file per mailbox, named with the
                // suffix _PSTWizard_TempFile.
                Assert.StartsWith("MBox Conversion Completed", Wizard.Finish(wizard.Start(1, output)).Single());
                string database = File.ReadAllText(Path.Combine(output, "a.mbox_PSTWizard_TempFile"));
                Assert.Contains("ACL PHOTONADMIN: ACLLEVEL_READER", database);
                // NotesDocument.Save appends the document's item lines, so each of a's two
                // messages is expected to add one "Form: Memo" line.
                Assert.Equal(2, database.Split('\n').Count(line => line.StartsWith("Form: Memo")));
                Assert.Contains("Subject: two", database);
                Assert.Contains("SendTo: rcpt@example.org", database);
                Assert.Contains("Folder: a.mbox", database);
                // Messages from b must go only into b's own database.
                Assert.DoesNotContain("Subject: three", database);
                Assert.Contains("Subject: three", File.ReadAllText(Path.Combine(output, "b.mbox_PSTWizard_TempFile")));
            }
        }

        [Fact]
        public void ExchangeFolderPerMailbox()
        {
            using (Wizard wizard = Selected(out string mailbox))
            {
                // The output folder is used as the mailbox location typed into textBox1. Format 2
                // with target Imported is expected to make one Imported-<mailbox> folder of .eml
                // files per mailbox.
                wizard.UI(() => ((TextBox)wizard["textBox1"]).Text = mailbox);

                Assert.StartsWith("MBox Conversion Completed", Wizard.Finish(wizard.Start(2, "Imported")).Single());
                Assert.Equal(2, Directory.GetFiles(Path.Combine(mailbox, "Imported-a.mbox"), "*.eml").Length);
                AssertMessage(Directory.GetFiles(Path.Combine(mailbox, "Imported-b.mbox"), "*.eml").Single(), "three");
            }
        }

        [Fact]
        public void ExchangeConnectionFailureStartsNothing()
        {
            using (Wizard wizard = Selected(out string output))
            {
                // A location that does not exist makes the connection fail before any conversion
                // starts.
                wizard.UI(() => ((TextBox)wizard["textBox1"]).Text = Path.Combine(output, "no-such-server"));
                wizard.UI(() => ((ComboBox)wizard["comboBox1"]).SelectedIndex = 2);
                wizard.UI(() => ((TextBox)wizard["txtOutput"]).Text = "Imported");

                // Post does not wait, because the handler shows a modal box, which Answer then
                // reads and closes.
                wizard.Post("btnStart_Click");
                Assert.Contains("Unable to connect", Wizard.Answer());
                // A refused start leaves no conversion thread and keeps the button's text as
                // Start.
                Assert.Null(wizard["conversionThread"]);
                Assert.Equal("Start", wizard.UI(() => ((Button)wizard["btnStart"]).Text));
            }
        }
    }
}
