using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;

namespace MBOXConverterWizard
{
    public partial class MainWindow
    {
        /// <summary>
        /// The folder that mail clients keep beside an mbox file for its sub-mailboxes.
        /// </summary>
        private const string c_SubfolderExtension = ".sbd";

        private delegate void ShowHelper(int nTb);
        public delegate void Add(TreeNode treeNodes, string strSource, int iImage, int yImage);

        /// <summary>The node Add1 added last.</summary>
        private TreeNode lastAddedNode;
        /// <summary>Set when a message failed and was written to the log; reset when a run starts.</summary>
        private bool isFailureLogged = false;
        /// <summary>The Notes document being written.</summary>
        private Domino.NotesDocument notesDocument;
        /// <summary>The NSF link file path.</summary>
        private string strNsfLinkPath = string.Empty;
        /// <summary>The mbox file of the Exchange run.</summary>
        private string strExchangeMboxPath = string.Empty;
        /// <summary>The output mbox file of the MBOX export.</summary>
        private string strOutputMboxPath = string.Empty;
        /// <summary>Arguments for the documentation viewer.</summary>
        private string strDocumentationArguments = null;
        /// <summary>index.txt of the output folder, open while EML files are written.</summary>
        private StreamWriter indexWriter = null;

        /// <summary>
        /// Message boxes shown over all windows. Called from the conversion thread, the box is
        /// shown on the main window's thread, as Mono's Windows Forms is not safe across threads.
        /// </summary>
        public static class TopMostMessageBox
        {
            public static DialogResult Show(string text, string caption)
            {
                return Show(text, caption, MessageBoxButtons.OK);
            }

            public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
            {
                Form mainWindow = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                if (mainWindow != null && mainWindow.InvokeRequired)
                    return (DialogResult)mainWindow.Invoke(new Func<DialogResult>(delegate { return Show(text, caption, buttons); }));
                using (Form topMostOwner = new Form())
                {
                    topMostOwner.TopMost = true;
                    return MessageBox.Show(topMostOwner, text, caption, buttons);
                }
            }
        }

        /// <summary>
        /// Picks the source folder, then lists its mailboxes in the tree on the loading thread and
        /// moves to step 3. A cancelled dialog changes nothing.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.SelectedPath = txtSourcePath.Text;
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK)
                return;
            strSourceDirectory = folderBrowserDialog1.SelectedPath;
            txtSourcePath.Text = strSourceDirectory;
            tvTreePS.Nodes.Clear();
            loadThread = new Thread(LoadSourceTree);
            loadThread.Start();
        }

        private void LoadSourceTree()
        {
            tvTreePS.Invoke(new Add(Add1), new object[] { null, strSourceDirectory, 6, 6 });
            rootNode = lastAddedNode;
            PopulateTreeView1(strSourceDirectory, rootNode);
            ShowContent(3);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            nCurrentTab = 4;
            ShowContent(nCurrentTab);
        }

        /// <summary>
        /// Gathers the run's files: every mailbox in the tree that is checked or lies under a
        /// checked folder.
        /// </summary>
        private void LoadSelectedPath()
        {
            ListSelectedPath = new List<string>();
            srcMboxFiles.Clear();
            foreach (TreeNode node in tvTreePS.Nodes)
                AddSelectedPath(node, false);
        }

        private void AddSelectedPath(TreeNode node, bool isParentChecked)
        {
            bool isChecked = isParentChecked || node.Checked;
            // Mailboxes are the leaves below the root; a folder is listed only with a mailbox in it.
            if (isChecked && node.Parent != null && node.Nodes.Count == 0)
            {
                ListSelectedPath.Add(node.FullPath);
                srcMboxFiles.Add(node.FullPath);
            }
            foreach (TreeNode child in node.Nodes)
                AddSelectedPath(child, isChecked);
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex == 0)
            {
                saveFileDialog1.FileName = txtOutput.Text;
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    txtOutput.Text = saveFileDialog1.FileName;
            }
            else
            {
                folderBrowserDialog1.SelectedPath = txtOutput.Text;
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                    txtOutput.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Starts the conversion chosen in comboBox1 on conversionThread; while a run is going the
        /// same button stops it between files.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            if (isRunning)
            {
                isCancelled = true;
                return;
            }
            string strMissing = null;
            if (txtOutput.Text.Trim().Length == 0)
                strMissing = "Please choose the output location.";
            else if (srcMboxFiles.Count == 0)
                strMissing = "Please select at least one mailbox.";
            if (strMissing != null)
            {
                TopMostMessageBox.Show(strMissing, strTitle);
                return;
            }
            isCancelled = false;
            isFailureLogged = false;
            messageCount = 0;
            errorCount = 0;
            strLogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConversionLog.txt");
            if (comboBox1.SelectedIndex == 2)
            {
                try
                {
                    Client = EWSClient.GetEWSClient(textBox1.Text, textBox2.Text, textBox3.Text);
                    mailboxInfo = Client.GetMailboxInfo();
                }
                catch (Exception ex)
                {
                    TopMostMessageBox.Show(ex.Message, strTitle);
                    return;
                }
            }
            ThreadStart[] conversions = { ConvertMBoxToPstOrOst, ConvertMBoxToLotusNotesOne, ConvertMBoxToExchangeOne,
                ConvertMBoxToMailDirOne, SplitSelectedMailboxes, SplitSelectedMailboxesExport,
                SplitSelectedMailboxesSubFolder, SplitSelectedMailboxesAllmessagesInBase };
            ThreadStart conversion = conversions[comboBox1.SelectedIndex];
            isRunning = true;
            btnStart.Text = "Stop";
            progressBar1.Style = ProgressBarStyle.Marquee;
            conversionThread = new Thread(delegate ()
            {
                conversion();
                ResetFields();
            });
            conversionThread.Start();
        }

        /// <summary>
        /// Makes the form ready for another run. The failure flag is left for the caller to read.
        /// </summary>
        private void ResetFields()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(ResetFields));
                return;
            }
            txtOutput.Text = string.Empty;
            lblStatus.Text = string.Empty;
            progressBar1.Style = ProgressBarStyle.Blocks;
            messageCount = 0;
            errorCount = 0;
            folderCount = 0;
            conversionThread = null;
            isRunning = false;
            btnStart.Text = Resources.Start;
        }

        /// <summary>-1 and -2 mark the start and the end of the archive step; else n messages are converted.</summary>
        private void ShowProgress(int n)
        {
            if (n == -1)
                ShowStatus("Creating archive ...");
            else if (n == -2)
                ShowStatus("Archive created");
            else
                ShowStatus(n + " messages converted");
        }

        private void ShowNotesProgress(int n)
        {
            if (n == -1)
                ShowStatus("Starting Lotus Notes ...");
            else
                ShowProgress(n);
        }

        private void ShowStatus(string strStatus)
        {
            if (InvokeRequired)
                Invoke(new MethodInvoker(delegate { ShowStatus(strStatus); }));
            else
                lblStatus.Text = strStatus;
        }

        /// <summary>
        /// Reads every message of the mailbox and writes it as nMode says: 0 into the PST folder,
        /// 3, 4 and 8 as EML files in strTarget listed in index.txt, 9 into the Maildir strTarget,
        /// 10 as a Notes document in folder strName, 11 into the Exchange folder, 12 into the
        /// output mbox. A message that fails is written to the log and the next one goes on.
        /// </summary>
        private void ReadFolderStructure(int nMode, MboxrdStorageReader reader, FolderInfo folder, string strTarget, string strMboxPath, string strName)
        {
            if (nMode == 9)
            {
                Directory.CreateDirectory(strTarget + "\\new");
                Directory.CreateDirectory(strTarget + "\\tmp");
                strTarget = Directory.CreateDirectory(strTarget + "\\cur").FullName;
            }
            Aspose.Email.MailMessage msg;
            while ((msg = reader.ReadNextMessage()) != null)
            {
                messageCount++;
                string strEml = GetDirFromMboxFileName(strFileName) + "_" + messageCount + ".eml";
                try
                {
                    switch (nMode)
                    {
                        case 0:
                            folder.AddMessage(MapiMessage.FromMailMessage(msg));
                            break;
                        case 3:
                        case 4:
                        case 8:
                            msg.Save(strTarget + "\\" + strEml);
                            if (indexWriter == null)
                                indexWriter = new StreamWriter(txtOutput.Text + "\\index.txt");
                            indexWriter.WriteLine(strEml + "\t" + msg.Date + "\t" + msg.From + "\t" + msg.Subject);
                            break;
                        case 9:
                            msg.Save(strTarget + "\\" + strEml);
                            break;
                        case 10:
                            notesDocument = targetDatabase.CreateDocument();
                            notesDocument.ReplaceItemValue("Form", "Memo");
                            notesDocument.ReplaceItemValue("Subject", msg.Subject);
                            notesDocument.ReplaceItemValue("From", msg.From);
                            notesDocument.ReplaceItemValue("SendTo", msg.To);
                            notesDocument.ReplaceItemValue("PostedDate", msg.Date);
                            notesDocument.ReplaceItemValue("Body", msg.Body);
                            notesDocument.Save(true, false);
                            notesDocument.PutInFolder(strName);
                            break;
                        case 11:
                            Client.AppendMessage(currentFolderInfo.Uri, msg);
                            break;
                        case 12:
                            mboxWriter.WriteMessage(msg);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogFailure(strMboxPath + "\tmessage " + messageCount, ex);
                }
                ShowProgress(messageCount);
            }
        }

        /// <summary>Writes a failure to the log file; the run's closing message then points to it.</summary>
        private void LogFailure(string strWhere, Exception ex)
        {
            errorCount++;
            isFailureLogged = true;
            File.AppendAllText(strLogPath, DateTime.Now + "\t" + strWhere + "\t" + ex.Message + Environment.NewLine);
        }

        /// <summary>Closes index.txt, so the output folder is in its final state.</summary>
        private void Utils_CleanupMessageIndexFiles()
        {
            if (indexWriter != null)
            {
                indexWriter.Dispose();
                indexWriter = null;
            }
        }

        /// <summary>Records which documentation file was opened.</summary>
        private bool WriteRegistryValue_1()
        {
            return WriteDocumentationValue("DocumentationPath", Directory.GetCurrentDirectory() + "\\MboxDocs.pdf");
        }

        /// <summary>Records when the documentation was last opened.</summary>
        private bool WriteRegistryValue()
        {
            return WriteDocumentationValue("DocumentationOpened", DateTime.Now.ToString("s"));
        }

        private bool WriteDocumentationValue(string strName, string strValue)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\MBOXConverterWizard"))
                    key.SetValue(strName, strValue);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
