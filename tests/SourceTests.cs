/*
 * Checks that the source tree lists the source folder, its subfolders that lead to mailboxes, and
 * files ending in .mbox in any letter case, while leaving out empty folders and other files. It
 * also checks that Next gathers the checked mailboxes into srcMboxFiles, and that entering step 4
 * again does not add them twice.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MBOXConverterWizard.Tests
{
    public class SourceTests
    {
        [Fact]
        public void TreeListsMailboxFoldersAndNextGathersTheCheckedOnes()
        {
            using (Wizard wizard = new Wizard())
            {
                wizard.Mbox(@"src/Inbox.mbox", "one");
                wizard.Mbox(@"src/Work/Deep/Old.MBOX", "two");
                wizard.Mbox(@"src/Work/Sent.mbox", "three");
                Directory.CreateDirectory(Path.Combine(wizard.Dir, "src/Empty"));
                File.WriteAllText(Path.Combine(wizard.Dir, "src/notes.txt"), "");
                string root = Path.Combine(wizard.Dir, "src");

                // Checking the Deep folder node is expected to select the mailbox inside it, along
                // with Sent.mbox, which is checked directly.
                wizard.SelectSource(root, "Deep", "Sent.mbox");

                // FullPath joins node texts with backslashes, and the root node's text is the full
                // source path.
                string[] tree = wizard.UI(() => Wizard.Nodes(((TreeView)wizard["tvTreePS"]).Nodes).Select(node => node.FullPath).OrderBy(path => path).ToArray());
                Assert.Equal(new[] { root, root + @"\Inbox.mbox", root + @"\Work", root + @"\Work\Deep", root + @"\Work\Deep\Old.MBOX", root + @"\Work\Sent.mbox" }, tree);
                Assert.Equal("Convert", wizard.UI(() => ((TabControl)wizard["tabMainWindow"]).TabPages[0].Text));
                string[] selected = { root + @"\Work\Deep\Old.MBOX", root + @"\Work\Sent.mbox" };
                Assert.Equal(selected, ((ArrayList)wizard["srcMboxFiles"]).Cast<string>().OrderBy(path => path));

                // Entering step 4 again gathers the same files once.
                wizard.Call("btnNext_Click", null, null);
                Assert.Equal(selected, ((ArrayList)wizard["srcMboxFiles"]).Cast<string>().OrderBy(path => path));
            }
        }
    }
}
