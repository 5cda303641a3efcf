/*
 * Splits the selected mbox mailboxes by opening each one with an Aspose.Email MboxrdStorageReader
 * and passing it to ReadFolderStructure, together with a mode number and a target location.
 * Afterwards it reports the result and opens the output folder in Explorer. The four split
 * variants differ in where output goes: a copy of the source folder structure under the output
 * folder, the output folder itself, or an output mbox per mailbox written through the shared
 * mboxWriter field. All of them read the form fields srcMboxFiles, strSourceDirectory, txtOutput
 * and isCancelled, set strFileName, and check isFailureLogged at the end. The file also holds form
 * event handlers and PopulateTreeView1, which walks a source directory and adds mailbox files and
 * the folders that hold them to the tree through Add1 on the UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.Windows.Forms;


namespace MBOXConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Splits every selected mailbox into EML files, one folder per mailbox, with Microsoft Word started first.
        /// </summary>
        void SplitSelectedMailboxes()
        {
            // Any exception that escapes the per-mailbox handler, including one thrown during the
            // final reporting, is shown in a plain MessageBox and ends the method.
            try
            {
                // A failure to construct the UseOffice object is swallowed, so useOffice is not
                // assigned here in that case and the split goes on.
                try
                {
                    useOffice = new SautinSoft.UseOffice();
                    useOffice.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                catch { }

                // If useOffice was never set, the call throws and the empty catch lets the split
                // continue without Word. Only a returned value of 4 stops the method.
                try
                {
                    // Initialize MS Word for working
                    int res = useOffice.InitWord();
                    // Result 4 is the one value the code acts on. It shows the "unable to invoke"
                    // message and returns inside the outer try, before any mailbox is read, so no
                    // summary, index cleanup, CloseWord or Explorer launch follows.
                    if (res == 4)
                    {
                        string message = "Unable to invoke Microsoft Word, please consider installing MS Office/MS Word before using this tool.";

                        TopMostMessageBox.Show(message, strTitle);
                        return;
                    }
                }
                catch { }

                // x is the length of the source root. Substring(x + 1) below strips the root and
                // the next backslash from each mailbox path. Example: root "C:\Mail" (x = 7) and
                // file "C:\Mail\Work\Inbox.mbox" give "Work\Inbox.mbox". A mailbox path shorter
                // than the root throws, and that mailbox is logged through the catch below.
                int x = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    // Each mailbox has its own handler, so a failure is passed to LogFailure and
                    // the loop moves on to the next file instead of ending the run.
                    try
                    {

                        // Cancellation is checked here once per mailbox, before its file is
                        // opened.
                        if (isCancelled) break;

                        string strMboxName = string.Empty;
                        // strFileName gets the file name with its extension, for example
                        // "Inbox.mbox". strMboxName drops the text after the last dot, giving
                        // "Inbox". If the path has no backslash, strFileName keeps the value from
                        // the previous mailbox.
                        int iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strMboxName = srcMboxFiles[i].ToString().Substring(iPos + 1);
                            strFileName = strMboxName;
                            iPos = strMboxName.ToString().LastIndexOf('.');
                            if (iPos != -1) strMboxName = strMboxName.ToString().Substring(0, iPos);
                        }

                        string sTargetSubDirectory = string.Empty, sSubDirectoryContainer = string.Empty;
                        // The last component of the source root names a container folder under the
                        // output folder. For example, root "C:\Mail" and output "D:\Out" give
                        // "D:\Out\Mail". Creation errors are swallowed, so this path is used even
                        // if it could not be made. A root with no backslash makes the output
                        // folder itself the base.
                        iPos = strSourceDirectory.ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            sSubDirectoryContainer = strSourceDirectory.ToString().Substring(iPos + 1);
                            sTargetSubDirectory = sSubDirectoryContainer;

                            try
                            {
                                sTargetSubDirectory = txtOutput.Text + '\\' + sTargetSubDirectory;
                                if (!System.IO.Directory.Exists(sTargetSubDirectory))
                                {
                                    System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                }
                            }
                            catch { }

                        }
                        else
                        {
                            sTargetSubDirectory = txtOutput.Text;
                        }

                        // construct new file name, including directory sub structure
                        string sCurrentDirStruct;
                        sCurrentDirStruct = srcMboxFiles[i].ToString().Substring(x + 1);

                        // iPos acts only as a flag here. The walk runs when the root or the
                        // mailbox path holds a backslash, and the loop then reuses iPos for each
                        // separator search.
                        iPos = strSourceDirectory.ToString().LastIndexOf('\\');
                        if (iPos == -1) iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            // Every backslash-separated segment of the relative path becomes one
                            // nested folder, including the final file name. Continuing the
                            // example, "Work\Inbox.mbox" produces "D:\Out\Mail\Work" and then
                            // "D:\Out\Mail\Work\Inbox.mbox" as directories. Both branches append
                            // the segment; they differ only in creating it when it is missing.
                            while (true)
                            {
                                iPos = sCurrentDirStruct.IndexOf('\\');
                                if (iPos != -1)
                                {

                                    string sDirName = sCurrentDirStruct.Substring(0, iPos);
                                    if (!System.IO.Directory.Exists(sTargetSubDirectory + '\\' + sDirName))
                                    {
                                        sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;
                                        System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                    }
                                    else sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;

                                    // Removes the segment just handled and its backslash, so the
                                    // next pass finds the following separator. "Work\Inbox.mbox"
                                    // becomes "Inbox.mbox".
                                    sCurrentDirStruct = sCurrentDirStruct.Remove(0, iPos + 1);

                                }
                                else
                                {
                                    // With no separator left, the rest is the mailbox file name.
                                    // The final target folder is therefore named exactly like the
                                    // file, extension included, and the loop ends.
                                    string sDirName = sCurrentDirStruct;
                                    if (!System.IO.Directory.Exists(sTargetSubDirectory + '\\' + sDirName))
                                    {
                                        sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;
                                        System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                    }
                                    else sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;

                                    break;
                                }
                            }
                        }

                        // The source is opened read-only with FileMode.Open, so a missing file
                        // throws here and is logged by the per-mailbox catch.
                        System.IO.FileStream reader = new System.IO.FileStream(srcMboxFiles[i].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);

                        // We need to read from mailbox file
                        Aspose.Email.Storage.Mbox.MboxrdStorageReader mboxrdReader = new Aspose.Email.Storage.Mbox.MboxrdStorageReader(reader, false);
                        try
                        {
                            // The first argument chooses the behaviour inside ReadFolderStructure.
                            // This variant passes 8; the other variants pass 4, 3 and 12. The
                            // parent argument is null, and the source path is passed alongside the
                            // computed target folder.
                            ReadFolderStructure(8, mboxrdReader, null, sTargetSubDirectory, srcMboxFiles[i].ToString(), string.Empty);
                        }
                        finally
                        {
                            // The reader is disposed even when ReadFolderStructure throws. The
                            // exception then reaches the catch below and is logged against this
                            // mailbox.
                            mboxrdReader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the failing mailbox is recorded; the loop continues with the next
                        // index.
                        LogFailure(srcMboxFiles[i].ToString(), ex);
                    }
                }

                try
                {
                    // Word is closed after the loop ends, whether it finished or was cancelled.
                    // Errors are ignored, including the one raised when useOffice was never
                    // created.
                    useOffice.CloseWord();
                }
                catch { }

                string sMessage;

                // The success text is chosen whenever the run was not cancelled, even if some
                // mailboxes failed and were logged.
                if (isCancelled)
                    sMessage = "MBox Conversion Cancelled";
                else
                    sMessage = "Successfully finished splitting selected mailboxes into EML files.";

                sMessage += "\n\nYou will find an index file in the folder: " + txtOutput.Text.Trim();
                string sTargetDirectory = txtOutput.Text;
                // The message index cleanup runs before the summary is shown, so it is done by the
                // time the user reads the message.
                Utils_CleanupMessageIndexFiles();
                TopMostMessageBox.Show(sMessage, strTitle);
                // isFailureLogged only changes which notices are shown here. This method does no
                // packaging itself.
                if (this.isFailureLogged)
                {
                    sMessage = "Your results will now be packaged into a zip file.\nAn email client may launch, with the zip file as an attachment. Please send the" +
                                           "email to generate a new case at the support desk.\nClick the OK button to proceed.";
                    MainWindow.TopMostMessageBox.Show(sMessage, this.strTitle);
                }
                // Explorer is started at a fixed Windows path. The output folder is wrapped in
                // quotes so a path with spaces reaches it as one argument. Nothing is opened if
                // the folder does not exist.
                if (System.IO.Directory.Exists(sTargetDirectory))
                    System.Diagnostics.Process.Start(@"C:\WINDOWS\explorer.exe", "\"" + sTargetDirectory + "\"");
            }
            catch (System.Exception exc)
            {
                // Shows only the exception text, with no title.
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Same flow as SplitSelectedMailboxes, but Word is not started and no folder structure is
        /// built. Every mailbox is handed to ReadFolderStructure with mode 4 and the output folder
        /// itself as the target.
        /// </summary>
        void SplitSelectedMailboxesExport()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {

                        // Checked once per mailbox. Mailboxes before the cancelled one have
                        // already been fully handed to ReadFolderStructure.
                        if (isCancelled) break;

                        string strMboxName = string.Empty;
                        int iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strMboxName = srcMboxFiles[i].ToString().Substring(iPos + 1);
                            strFileName = strMboxName;
                            iPos = strMboxName.ToString().LastIndexOf('.');
                            if (iPos != -1) strMboxName = strMboxName.ToString().Substring(0, iPos);
                        }

                        // Every mailbox gets the same target, so output from all of them lands
                        // side by side in the output folder.
                        string sTargetFolder = txtOutput.Text;

                        System.IO.FileStream reader = new System.IO.FileStream(srcMboxFiles[i].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);

                        // We need to read from mailbox file
                        Aspose.Email.Storage.Mbox.MboxrdStorageReader mboxrdReader = new Aspose.Email.Storage.Mbox.MboxrdStorageReader(reader, false);
                        try
                        {
                            // Mode 4 and the plain output folder; the parent argument is null, as
                            // in the other variants.
                            ReadFolderStructure(4, mboxrdReader, null, sTargetFolder, srcMboxFiles[i].ToString(), string.Empty);
                        }
                        finally
                        {
                            mboxrdReader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFailure(srcMboxFiles[i].ToString(), ex);
                    }
                }
                // mboxWriter is the field that SplitSelectedMailboxesAllmessagesInBase opens. This
                // method does not open it, but disposes it here if it is set.
                if (mboxWriter != null) mboxWriter.Dispose();

                string sMessage;

                if (isCancelled)
                    sMessage = "MBox Conversion Cancelled";
                else
                    sMessage = "Successfully finished splitting selected mailboxes into EML files.";

                sMessage += "\n\nYou will find an index file in the folder: " + txtOutput.Text.Trim();
                string sTargetDirectory = txtOutput.Text;
                // As in the other variants, index cleanup runs before the summary message is
                // shown.
                Utils_CleanupMessageIndexFiles();
                TopMostMessageBox.Show(sMessage, strTitle);

                // When failures were logged, a second notice follows the summary.
                if (this.isFailureLogged)
                {
                    sMessage = "Your results will now be packaged into a zip file.\nAn email client may launch, with the zip file as an attachment. Please send the" +
                                        "email to generate a new case at the support desk.\nClick the OK button to proceed.";
                    MainWindow.TopMostMessageBox.Show(sMessage, this.strTitle);
                }
                // The folder is opened only if it still exists. The argument is quoted so spaces
                // survive.
                if (System.IO.Directory.Exists(sTargetDirectory))
                {
                    System.Diagnostics.Process.Start(@"C:\WINDOWS\explorer.exe", "\"" + sTargetDirectory + "\"");
                }

            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Builds the same mirrored folder structure as SplitSelectedMailboxes, but without
        /// starting Word, and passes mode 3 to ReadFolderStructure.
        /// </summary>
        void SplitSelectedMailboxesSubFolder()
        {
            try
            {
                // Root length used to cut each mailbox path down to its part below the root. The
                // mailbox path must start with the root for the result to be correct.
                int x = strSourceDirectory.Length;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {

                        // Checked before each mailbox; a cancelled run still shows a summary and
                        // opens the output folder.
                        if (isCancelled) break;

                        string strMboxName = string.Empty;
                        int iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            strMboxName = srcMboxFiles[i].ToString().Substring(iPos + 1);
                            strFileName = strMboxName;
                            iPos = strMboxName.ToString().LastIndexOf('.');
                            if (iPos != -1) strMboxName = strMboxName.ToString().Substring(0, iPos);
                        }

                        string sTargetSubDirectory = string.Empty, sSubDirectoryContainer = string.Empty;
                        // Container folder named after the last component of the source root and
                        // created under the output folder. Creation errors are ignored here.
                        iPos = strSourceDirectory.ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            sSubDirectoryContainer = strSourceDirectory.ToString().Substring(iPos + 1);
                            sTargetSubDirectory = sSubDirectoryContainer;
                            try
                            {
                                sTargetSubDirectory = txtOutput.Text + '\\' + sTargetSubDirectory;
                                if (!System.IO.Directory.Exists(sTargetSubDirectory))
                                {
                                    System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            sTargetSubDirectory = txtOutput.Text;
                        }

                        // construct new file name, including directory sub structure
                        string sCurrentDirStruct = srcMboxFiles[i].ToString().Substring(x + 1);

                        // The segment walk below runs only when the root or the mailbox path
                        // contains a backslash.
                        iPos = strSourceDirectory.ToString().LastIndexOf('\\');
                        if (iPos == -1) iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (iPos != -1)
                        {
                            // Creates one nested folder per segment, so the final target folder is
                            // named like the mailbox file itself, for example
                            // "...\Work\Inbox.mbox".
                            while (true)
                            {
                                iPos = sCurrentDirStruct.IndexOf('\\');
                                if (iPos != -1)
                                {

                                    string sDirName = sCurrentDirStruct.Substring(0, iPos);
                                    if (!System.IO.Directory.Exists(sTargetSubDirectory + '\\' + sDirName))
                                    {
                                        sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;
                                        System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                    }
                                    else sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;

                                    sCurrentDirStruct = sCurrentDirStruct.Remove(0, iPos + 1);

                                }
                                else
                                {
                                    // The last segment is the file name and closes the walk.
                                    string sDirName = sCurrentDirStruct;
                                    if (!System.IO.Directory.Exists(sTargetSubDirectory + '\\' + sDirName))
                                    {
                                        sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;
                                        System.IO.Directory.CreateDirectory(sTargetSubDirectory);
                                    }
                                    else sTargetSubDirectory = sTargetSubDirectory + '\\' + sDirName;

                                    break;
                                }
                            }
                        }

                        // Read-only open; an error here is caught and logged like any other
                        // failure for this mailbox.
                        System.IO.FileStream reader = new System.IO.FileStream(srcMboxFiles[i].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);

                        // We need to read from mailbox file
                        Aspose.Email.Storage.Mbox.MboxrdStorageReader mboxrdReader = new Aspose.Email.Storage.Mbox.MboxrdStorageReader(reader, false);
                        try
                        {
                            // Mode 3 with the mirrored target folder built above.
                            ReadFolderStructure(3, mboxrdReader, null, sTargetSubDirectory, srcMboxFiles[i].ToString(), string.Empty);
                        }
                        finally
                        {
                            // Runs whether or not ReadFolderStructure succeeds.
                            mboxrdReader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFailure(srcMboxFiles[i].ToString(), ex);
                    }
                }
                // The same summary, cleanup and Explorer steps as the other variants follow.
                string sMessage;

                if (isCancelled)
                    sMessage = "MBox Conversion Cancelled";
                else
                    sMessage = "Successfully finished splitting selected mailboxes into EML files.";

                sMessage += "\n\nYou will find an index file in the folder: " + txtOutput.Text.Trim();
                string sTargetDirectory = txtOutput.Text;
                Utils_CleanupMessageIndexFiles();
                TopMostMessageBox.Show(sMessage, strTitle);
                if (this.isFailureLogged)
                {
                    sMessage = "Your results will now be packaged into a zip file.\nAn email client may launch, with the zip file as an attachment. Please send the" +
                                           "email to generate a new case at the support desk.\nClick the OK button to proceed.";
                    MainWindow.TopMostMessageBox.Show(sMessage, this.strTitle);
                }
                if (System.IO.Directory.Exists(sTargetDirectory))
                {
                    System.Diagnostics.Process.Start(@"C:\WINDOWS\explorer.exe", "\"" + sTargetDirectory + "\"");
                }

            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Each source mailbox gets an empty folder named after its file plus c_SubfolderExtension,
        /// and an output mbox of the same name in the output folder. Its messages are then read
        /// with mode 12. The output location reaches ReadFolderStructure only through the
        /// strOutputMboxPath and mboxWriter fields set just before, because the target argument is
        /// empty.
        /// </summary>
        void SplitSelectedMailboxesAllmessagesInBase()
        {
            try
            {
                // Declared outside the loop and reassigned per mailbox. Here sCurrentDirStruct
                // holds only the file name, not a relative path.
                string sCurrentDirStruct = string.Empty;
                int iPos = 0;
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    try
                    {
                        if (isCancelled) break;

                        string sSubfolderDirectory = string.Empty;
                        iPos = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        // For a path with no backslash, no folder or writer is made for this
                        // mailbox. The writer from the previous mailbox, if any, is still open
                        // when this one is read.
                        if (iPos != -1)
                        {
                            sCurrentDirStruct = srcMboxFiles[i].ToString().Substring(iPos + 1);
                            // Each mailbox gets a folder named after the source file name plus
                            // c_SubfolderExtension. For example, "Inbox.mbox" gives
                            // "Inbox.mbox" followed by that extension.
                            sSubfolderDirectory = txtOutput.Text + '\\' + sCurrentDirStruct + c_SubfolderExtension;
                            if (!System.IO.Directory.Exists(sSubfolderDirectory))
                            {
                                System.IO.Directory.CreateDirectory(sSubfolderDirectory);
                            }

                            // The output mailbox takes the source file name and sits directly
                            // in the output folder, beside the folder created above. An output
                            // mailbox that exists already keeps its messages; these are appended.
                            strOutputMboxPath = txtOutput.Text + '\\' + sCurrentDirStruct;
                            // A new writer is opened for every mailbox. Any earlier writer is
                            // disposed first, so at most one is open at a time.
                            if (mboxWriter != null)
                            {
                                mboxWriter.Dispose();
                                mboxWriter = null;
                            }
                            // FileMode.Append creates the output file when it is missing and
                            // positions at its end otherwise. The stream is opened for writing
                            // only.
                            mboxWriter = new Aspose.Email.Storage.Mbox.MboxrdStorageWriter(new System.IO.FileStream(strOutputMboxPath, System.IO.FileMode.Append, System.IO.FileAccess.Write), false);
                        }

                        System.IO.FileStream reader = new System.IO.FileStream(srcMboxFiles[i].ToString(), System.IO.FileMode.Open, System.IO.FileAccess.Read);

                        // We need to read from mailbox file
                        Aspose.Email.Storage.Mbox.MboxrdStorageReader mboxrdReader = new Aspose.Email.Storage.Mbox.MboxrdStorageReader(reader, false);
                        try
                        {
                            // Mode 12. The target folder argument is empty because output goes
                            // through the fields set above.
                            ReadFolderStructure(12, mboxrdReader, null, string.Empty, srcMboxFiles[i].ToString(), string.Empty);
                        }
                        finally
                        {
                            mboxrdReader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing mailbox is logged; the writer opened for it stays open until
                        // the next mailbox or the final dispose.
                        LogFailure(srcMboxFiles[i].ToString(), ex);
                    }
                }
                // Each writer is closed when the next mailbox opens its own; this closes the last
                // one, also when its mailbox could not be read.
                if (mboxWriter != null) mboxWriter.Dispose();

                string sMessage;
                if (isCancelled)
                    sMessage = "MBox Conversion Cancelled";
                else
                    sMessage = "Successfully finished splitting selected mailboxes into EML files.";

                string sPath = txtOutput.Text.Trim();
                // This variant points to the files in the output folder rather than to an index
                // file.
                sMessage += "\n\nYou will find the files in folder: " + sPath;
                string sTargetDirectory = txtOutput.Text;
                // Cleanup runs before the summary, as in the other variants.
                Utils_CleanupMessageIndexFiles();
                TopMostMessageBox.Show(sMessage, this.strTitle);
                if (this.isFailureLogged)
                {
                    sMessage = "Your results will now be packaged into a zip file.\nAn email client may launch, with the zip file as an attachment. Please send the" +
                                           "email to generate a new case at the support desk.\nClick the OK button to proceed.";
                    MainWindow.TopMostMessageBox.Show(sMessage, this.strTitle);
                }
                // Explorer is opened only if the output folder exists.
                if (System.IO.Directory.Exists(sTargetDirectory))
                {
                    System.Diagnostics.Process.Start(@"C:\WINDOWS\explorer.exe", "\"" + sTargetDirectory + "\"");
                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }


        /// <summary>
        /// Cuts the name at the last ".mbox". The match is case-sensitive, so "Inbox.mbox" gives
        /// "Inbox", "Inbox.MBOX" is returned unchanged, and "a.mbox.bak" gives "a".
        /// </summary>
        string GetDirFromMboxFileName(string sCurrentDirStruct)
        {
            string sResult;
            int iPos = sCurrentDirStruct.LastIndexOf(".mbox");
            if (iPos != -1)
            {
                sResult = sCurrentDirStruct.Substring(0, iPos);
            }
            else
                sResult = sCurrentDirStruct;

            return sResult;
        }

        /// <summary>
        /// Closing is refused as long as the conversionThread field is non-null. In that case the
        /// thread is suspended while the warning is shown, then resumed, and e.Cancel is set.
        /// Otherwise the user confirms the exit. Any exception is swallowed; if it happens before
        /// e.Cancel is set, the form closes.
        /// </summary>
        private void MainWindow_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                string sMessage;
                MessageBoxButtons buttons;
                DialogResult result;

                if (this.conversionThread != null)
                {
                    // suspend
                    if (conversionThread != null)
                        conversionThread.Suspend();
                    sMessage = "Execution of Splitting process is already in progress, please wait for the execution to finish.";
                    buttons = MessageBoxButtons.OK;
                    // The dialog is modal, so the thread stays suspended until the user presses
                    // OK.
                    result = MessageBox.Show(sMessage, this.strTitle, buttons, MessageBoxIcon.Warning);

                    // resume
                    if (conversionThread != null)
                        conversionThread.Resume();
                    // Keeps the form open whatever the user chose in the warning.
                    e.Cancel = true;
                }
                else
                {
                    sMessage = "Are you sure you want to exit?";
                    buttons = MessageBoxButtons.YesNo;
                    result = MessageBox.Show(sMessage, this.strTitle, buttons, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        // After a Yes, every running process whose lower-cased name contains
                        // "excel" anywhere is killed before the form closes. This applies to all
                        // such processes, not only ones this tool started.
                        Process[] arrayProcess = System.Diagnostics.Process.GetProcesses();
                        for (int i = 0; i < arrayProcess.Length; i++)
                        {
                            Process process = arrayProcess[i];
                            string titleHeader = process.ProcessName.ToLower();
                            if (titleHeader.Contains("excel"))
                            {
                                process.Kill();
                            }
                        }

                    }
                    else
                    {
                        // Answering No cancels the close.
                        e.Cancel = true;
                    }

                }
            }
            catch { }
        }

        private void ThreadMakeStore(object sender, System.EventArgs e)
        {

        }

        private void MainWindow_Load(object sender, System.EventArgs e)
        {
            // Runs once when the form loads, before the user can start anything.
            CheckLicences();
        }

        private void label1_Click(object sender, System.EventArgs e)
        {

        }

        private void btnInvokeFile(object sender, System.EventArgs e)
        {
            // The PDF is looked up in the current working directory, which can differ from the
            // program's folder. If it is missing, nothing is opened and no registry value is
            // written.
            if (File.Exists(System.IO.Directory.GetCurrentDirectory() + "\\MboxDocs.pdf"))
            {
                // Starting the PDF path hands it to the shell's associated viewer, with
                // strDocumentationArguments as its arguments.
                System.Diagnostics.Process.Start(System.IO.Directory.GetCurrentDirectory() + "\\MboxDocs.pdf", strDocumentationArguments);
                // The viewer is left running (a viewer already open may take the file and leave no
                // process); the two registry values are written once it is started.
                this.WriteRegistryValue_1();
                this.WriteRegistryValue();
            }
        }

        private void linkLabel2_Click(object sender, System.EventArgs e)
        {
            // Opens the support page with the system's handler for web addresses.
            System.Diagnostics.Process.Start(new ProcessStartInfo(@"http://www.mailtools.example/document_manager.aspx?ID=263"));
        }

        /// <summary>
        /// Called through Control.Invoke, so it runs on the UI thread. The first node always goes
        /// to the tree root, whatever treeNodes is; later nodes go under treeNodes, which may be
        /// null only while the tree is empty. lastAddedNode records the new node for
        /// PopulateTreeView1.
        /// </summary>
        public void Add1(TreeNode treeNodes, string strSource, int iImage, int yImage)
        {
            // The status label shows the name being added on every call.
            this.lblStatus.Text = strSource + "  Processing .....";
            if (tvTreePS.Nodes.Count == 0)
            {
                this.lastAddedNode = tvTreePS.Nodes.Add(strSource, strSource, iImage, yImage);
                tvTreePS.SelectedNode = tvTreePS.Nodes[0];
                tvTreePS.Focus();
            }
            else
            {
                this.lastAddedNode = treeNodes.Nodes.Add(strSource, strSource, iImage, yImage);
            }

            // The whole tree is expanded after each addition, not only the new branch.
            tvTreePS.ExpandAll();
        }

        /// <summary>
        /// Lists .mbox files first, then the subdirectories that contain such files
        /// somewhere beneath them, recursing into each one. This runs off the UI thread, so all
        /// tree changes go through Invoke.
        /// </summary>
        private void PopulateTreeView1(string strSrcDirectory, System.Windows.Forms.TreeNode wtnParent)
        {

            // Any exception, such as denied access, is swallowed. The rest of this directory is
            // then skipped, but a parent call continues with its next subdirectory because each
            // recursion has its own handler.
            try
            {
                string[] FilesInSrcDirectory;
                string strCouldBeFileOrDirectory = string.Empty;

                // Takes all files of this level only; the ".mbox" filter is applied by the test
                // below.
                FilesInSrcDirectory = System.IO.Directory.GetFiles(strSrcDirectory, "*", System.IO.SearchOption.TopDirectoryOnly);
                for (int iFiles = 0; iFiles < FilesInSrcDirectory.Length; iFiles++)
                {

                    // isStopped is checked only in this file loop. The directory loop and the
                    // recursion below do not check it.
                    if (isStopped) break;

                    strCouldBeFileOrDirectory = FilesInSrcDirectory[iFiles];

                    // The extension test ignores case, so ".MBOX" matches as well.
                    if (strCouldBeFileOrDirectory.ToLower().EndsWith(".mbox"))
                    {
                        string sFileName = string.Empty;
                        // A path without a separator would add a node with an empty name.
                        int iPos = strCouldBeFileOrDirectory.ToString().LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                        if (iPos != -1)
                        {
                            sFileName = strCouldBeFileOrDirectory.ToString().Substring(iPos + 1);
                        }
                        // Mailbox files use images 19 and 20, while folders use image 6.
                        this.tvTreePS.Invoke(new Add(Add1), new object[] {wtnParent, sFileName, 19, 20 });
                    }

                }


                // Check Directories
                strCouldBeFileOrDirectory = string.Empty;
                string[] DirsInSrcDirectory;
                // Top level only; deeper levels are reached by the recursive call.
                DirsInSrcDirectory = System.IO.Directory.GetDirectories(strSrcDirectory, "*", System.IO.SearchOption.TopDirectoryOnly);

                for (int iDirs = 0; iDirs < DirsInSrcDirectory.Length; iDirs++)
                {
                    strCouldBeFileOrDirectory = DirsInSrcDirectory[iDirs];
                    string dirName = string.Empty;
                    int iPos = strCouldBeFileOrDirectory.ToString().LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    if (iPos != -1)
                    {
                        dirName = strCouldBeFileOrDirectory.ToString().Substring(iPos + 1);
                    }
                    // Searches the whole subtree so that a directory is listed only when a .mbox
                    // file exists somewhere beneath it. Empty branches are never shown.
                    string[] FilesInDirectory = System.IO.Directory.GetFiles(strCouldBeFileOrDirectory, "*", System.IO.SearchOption.AllDirectories);

                    // A directory with no files anywhere beneath it is skipped without scanning.
                    if (FilesInDirectory.Length > 0)
                    {
                        bool bHasMbox = false;
                        for (int iDir = 0; iDir < FilesInDirectory.Length; iDir++)
                        {
                            string strCouldBeFile = FilesInDirectory[iDir];
                            if (strCouldBeFile.ToLower().EndsWith(".mbox"))
                            {
                                bHasMbox = true;
                                break;
                            }
                        }
                        // A directory is added and then descended into only when it contains at
                        // least one mailbox file.
                        if (bHasMbox)
                        {
                            // Invoke is synchronous, so Add1 has set lastAddedNode to this
                            // directory's node before the next line reads it.
                            this.tvTreePS.Invoke(new Add(Add1), new object[] {
																									  wtnParent, dirName, 6, 6 });
                            // Recursing with lastAddedNode nests this directory's mailboxes and
                            // subfolders under its own node.
                            PopulateTreeView1(strCouldBeFileOrDirectory, this.lastAddedNode);
                        }
                    }

                }
            }
            catch { }


        }
    }
}
