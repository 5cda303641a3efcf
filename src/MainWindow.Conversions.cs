/*
 * Converts each mbox file listed in srcMboxFiles into one of four targets: a mirrored directory
 * tree packed into a .tgz archive, a Lotus Notes database created from a mail template, a new
 * folder in an Exchange mailbox, or an Outlook PST store. Every method walks srcMboxFiles in order
 * and checks isCancelled before each file. It opens the file with an Aspose MboxrdStorageReader
 * and hands it to ReadFolderStructure, whose first argument and target arguments differ per
 * method. Target state not passed as an argument, such as targetDatabase, rootFolderInfo and pst,
 * lives in form fields set just before that call. After the loop each method builds a Cancelled or
 * Completed message, calls ResetFields, shows the message, and shows a second one when
 * isFailureLogged is set; all but the Exchange method then open the output folder in Explorer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Chilkat;
using Domino;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;

namespace MBOXConverterWizard
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Convert mbox files to maildir format
        /// </summary>
        private void ConvertMBoxToMailDirOne()
        {
            // Exceptions in the archive step are logged and the loop moves on. Any other
            // exception, for example from reading a file, lands in the outer catch, which shows
            // only the message and skips the remaining files, ResetFields and the summary.
            try
            {
                // Length of the source root, used below to cut that root and its following
                // backslash off each file path.
                int intStartChar = strSourceDirectory.Length;
                for (int x = 0; x < srcMboxFiles.Count; x++)
                {
                    if (isCancelled == true)
                    {
                        break;
                    }
                    // Get file name
                    string srcFileName = string.Empty;
                    // Splits the path into the name with extension, kept in the strFileName field,
                    // and the name without extension, used for the archive name. For example,
                    // C:\Mail\inbox.mbox gives inbox.mbox and inbox. A path without a backslash
                    // leaves srcFileName empty.
                    int index = srcMboxFiles[x].ToString().LastIndexOf('\\');
                    if (index != -1)
                    {
                        srcFileName = srcMboxFiles[x].ToString().Substring(index + 1);
                        strFileName = srcFileName;
                        index = srcFileName.ToString().LastIndexOf('.');
                        if (index != -1)
                            srcFileName = srcFileName.ToString().Substring(0, index);
                    }
                    string strWork = string.Empty;
                    string strModFileName = string.Empty;
                    // The output base for this file is the output folder plus the last segment of
                    // the source directory, so C:\Mail becomes <output>\Mail. Errors while
                    // creating it are swallowed. It is rebuilt for every file, so each file starts
                    // from the same base.
                    index = strSourceDirectory.ToString().LastIndexOf('\\');
                    if (index != -1)
                    {
                        strModFileName = (strSourceDirectory.ToString().Substring(index + 1));
                        strWork = strModFileName;
                        try
                        {
                            strWork = txtOutput.Text + '\\' + strWork;
                            if (Directory.Exists(strWork) == false)
                            {
                                Directory.CreateDirectory(strWork);
                            }
                        }
                        catch { }
                    }
                    else
                        strWork = txtOutput.Text;
                    // Relative path below the source root. For example, with root C:\Mail (7
                    // chars), C:\Mail\Work\inbox.mbox gives Work\inbox.mbox.
                    string strRemoveRoot = srcMboxFiles[x].ToString().Substring(intStartChar + 1);

                    // The folder loop runs only if the source directory or the file path holds a
                    // backslash; otherwise strWork stays at the base.
                    index = strSourceDirectory.ToString().LastIndexOf('\\');
                    if (index == -1)
                        index = srcMboxFiles[x].ToString().LastIndexOf('\\');
                    if (index != -1)
                    {
                        // Each pass peels one segment off strRemoveRoot and appends it to strWork,
                        // creating the directory if needed. For Work\inbox.mbox it first creates
                        // <base>\Work, then <base>\Work\inbox.mbox, and then stops. The file's own
                        // name therefore becomes the deepest directory, which is what strWork
                        // points at after the loop.
                        while (index != -1)
                        {
                            index = strRemoveRoot.IndexOf('\\');
                            if (index != -1)
                            {
                                string strFolderPath = strRemoveRoot.Substring(0, index);

                                if (Directory.Exists(strWork + '\\' + strFolderPath) == false)
                                {
                                    strWork = strWork + '\\' + strFolderPath;
                                    Directory.CreateDirectory(strWork);
                                }
                                else
                                    strWork = strWork + '\\' + strFolderPath;
                                strRemoveRoot = strRemoveRoot.Remove(0, index + 1);
                            }
                            else
                            {
                                string strFolderPath = strRemoveRoot;
                                if (Directory.Exists(strWork + '\\' + strFolderPath) == false)
                                {
                                    strWork = strWork + '\\' + strFolderPath;
                                    Directory.CreateDirectory(strWork);
                                }
                                else
                                    strWork = strWork + '\\' + strFolderPath;
                                break;
                            }
                        }
                    }

                    // The stream is passed to the reader and closed by reader.Dispose, also when
                    // reading fails.
                    FileStream f = new FileStream(srcMboxFiles[x].ToString(), FileMode.Open, FileAccess.Read);
                    MboxrdStorageReader reader = new MboxrdStorageReader(f, false);
                    // Here ReadFolderStructure gets null for the folder argument that the PST
                    // method fills, and the per-file directory strWork as its output location.
                    try
                    {
                        // Iterate through all top level folders
                        ReadFolderStructure(9, reader, null, strWork, srcMboxFiles[x].ToString(), "");
                    }
                    finally
                    {
                        reader.Dispose();
                    }

                    // Create Zip ball
                    try
                    {
                        // -1 and -2 mark the start and end of the archive step for the progress
                        // display.
                        ShowProgress(-1);
                        // The archive is built only if the Chilkat component unlocks; otherwise
                        // the step is skipped without logging and the directory is left in place.
                        Chilkat.Tar targz = new Chilkat.Tar();
                        bool success;
                        success = targz.UnlockComponent("<CHILKAT-UNLOCK-CODE>");

                        if (success == true)
                        {
                            targz.WriteFormat = "gnu";
                            // Adds the per-file directory, the deepest one built above, not the
                            // whole base tree.
                            success = targz.AddDirRoot(strWork);
                            if (success == true)
                            {
                                // For example, inbox.mbox yields <output>\inbox_PSTWizard.tgz.
                                // Files with the same base name in different source folders map to
                                // the same archive path.
                                string strTarFile = txtOutput.Text + "\\" + srcFileName + "_PSTWizard" + ".tgz";
                                success = targz.WriteTarGz(strTarFile);
                                if (success == true)
                                {
                                    ShowProgress(-2);
                                    // The extracted directory is removed only after the archive
                                    // was written, so a failed write leaves the files on disk.
                                    System.IO.Directory.Delete(strWork, true);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Records the failure for this file and continues with the next one.
                        LogFailure(srcMboxFiles[x].ToString(), ex);
                    }
                }
                // This summary is reached both after normal completion and after a cancel break.
                string strMessage = string.Empty;
                if (isCancelled == true)
                    strMessage = "MBox Conversion Cancelled\n\n";
                else
                    strMessage = "MBox Conversion Completed\n\n";

                strMessage = strMessage + "All converted messages may be found in " + txtOutput.Text.Trim();
                // Save the file directory path
                string dirPath = txtOutput.Text;
                ResetFields();
                TopMostMessageBox.Show(strMessage, strTitle);
                if (isFailureLogged == true)
                {
                    strMessage = "Please check the conversion log file for more details";
                    TopMostMessageBox.Show(strMessage, strTitle);
                }
                // Explorer is started only for an existing directory, so an empty or invalid
                // output path opens nothing.
                if (System.IO.Directory.Exists(dirPath))
                    System.Diagnostics.Process.Start("explorer.exe", dirPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Convert mbox files to lotus notes
        /// </summary>
        private void ConvertMBoxToLotusNotesOne()
        {
            // An exception outside the inner blocks shows its message and still resets the fields,
            // unlike the maildir method.
            try
            {
                string strVersion = string.Empty;
                string dominoVersion = string.Empty;

                try
                {
                    // CREATE THE NOTES SESSION     
                    ShowNotesProgress(-1);
                    // One Notes session is created for all files. Any failure here or in the
                    // version parsing below is reported as a missing Notes environment.
                    notesSession = new NotesSessionClass();
                    notesSession.Initialize("");

                    // GET THE DB INFORMATION     
                    dominoVersion = notesSession.NotesVersion;
                    // Derives the template suffix from the release string. For example, Release
                    // 8.5.3 becomes " 8.5.3", then " 8." after Substring, then 8, so the template
                    // is mail8.ntf. Release 10.0.1 gives 10 and mail10.ntf. A version string
                    // shorter than 3 chars makes Substring throw into the catch below.
                    dominoVersion = dominoVersion.Replace("Release", "");
                    strVersion = dominoVersion.Substring(0, 3);
                    if (strVersion.Length > 0)
                    {
                        strVersion = strVersion.Replace(".", "");
                        strVersion = strVersion.Replace(" ", "");
                    }
                }
                catch
                {
                    // On failure the method resets the fields and returns before touching any mbox
                    // file.
                    string strMessage = "Notes environment not found on this computer\n Please check intalation";
                    TopMostMessageBox.Show(strMessage, strTitle, MessageBoxButtons.OK);
                    ResetFields();
                    return;
                }

                blNsfURL = true;
                // Each file gets its own database, so these fields are reset before use and
                // cleared after.
                for (int x = 0; x < srcMboxFiles.Count; x++)
                {
                    if (isCancelled == true)
                    {
                        break;
                    }
                    // CONVERT MBOX FILE TO LOTUS NOTES STRUCTURE
                    try
                    {
                        string strMailboxName = string.Empty;
                        int index = srcMboxFiles[x].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strMailboxName = srcMboxFiles[x].ToString().Substring(index + 1);
                        }
                        try
                        {
                            // GET MBOX FILE INFORMATION
                            notesDocument = null;
                            targetDatabase = null;
                            // Both names keep the mbox extension, for example
                            // <output>\inbox.mbox_PSTWizard_TempFile for the database.
                            // strNsfLinkPath is a field set per file for use outside this method.
                            strNsfLinkPath = txtOutput.Text + "\\" + strMailboxName + "_PSTWizard_NSFLink.txt";
                            string strPath = txtOutput.Text + "\\" + strMailboxName + "_PSTWizard_TempFile";
                            string dbname = "mail" + strVersion + ".ntf";
                            // Create the nsf file from the template
                            NotesDatabase dbDir = notesSession.GetDatabase("", dbname, true);
                            targetDatabase = dbDir.CreateFromTemplate("", strPath, true, 0);
                            // Grant reader access on the database
                            targetDatabase.GrantAccess("PHOTONADMIN", ACLLEVEL.ACLLEVEL_READER);

                            // READ THE MBOX FILE
                            FileStream f = new FileStream(srcMboxFiles[x].ToString(), FileMode.Open, FileAccess.Read);
                            MboxrdStorageReader reader = new MboxrdStorageReader(f, false);
                            try
                            {
                                // Iterate through all top level folders
                                ReadFolderStructure(10, reader, null, "", srcMboxFiles[x].ToString(), strMailboxName);
                            }
                            finally
                            {
                                reader.Dispose();
                            }
                            // Only the references are dropped; nothing here explicitly closes the
                            // database.
                            targetDatabase = null;
                            notesDocument = null;
                            dbDir = null;
                        }
                        catch
                        {
                            // Any failure with one mailbox stops the whole loop, but the summary
                            // below still runs.
                            string strMessage = "Problem Creating MBox Conversion\n Check MBox folders mbox file might be open";
                            TopMostMessageBox.Show(strMessage, strTitle, MessageBoxButtons.OK);
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
                // Setting the field to null only releases the reference to the session.
                try
                {
                    // Close the notes session

                    notesSession = null;
                }
                catch { }

                string strMessageBoxText1 = string.Empty;
                if (isCancelled == true)
                    strMessageBoxText1 = "MBox Conversion Cancelled\n\n";
                else
                    strMessageBoxText1 = "MBox Conversion Completed\n\n";

                strMessageBoxText1 = strMessageBoxText1 + "All converted messages may be found in " + txtOutput.Text.Trim();

                // Read before ResetFields so the Explorer step uses the output path as it was
                // during conversion.
                string strDir = txtOutput.Text;
                ResetFields();
                TopMostMessageBox.Show(strMessageBoxText1, strTitle);
                if (isFailureLogged == true)
                {
                    strMessageBoxText1 = "Please check the conversion log file for more details";
                    TopMostMessageBox.Show(strMessageBoxText1, strTitle);
                }
                if (System.IO.Directory.Exists(strDir))
                    System.Diagnostics.Process.Start("explorer.exe", strDir);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ResetFields();
            }
        }

        /// <summary>
        /// Convert mbox files to folders of the exchange mailbox
        /// </summary>
        private void ConvertMBoxToExchangeOne()
        {
            // The first failing file shows its message, resets the fields and returns, so no
            // summary is shown in that case.
            try
            {
                for (int x = 0; x < srcMboxFiles.Count; x++)
                {
                    // CONVERT MBOX FILE FORMAT
                    try
                    {
                        if (isCancelled == true)
                        {
                            break;
                        }
                        // GET MBOX FILE INFORMATION
                        string strMailboxName = string.Empty;
                        int index = srcMboxFiles[x].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strMailboxName = srcMboxFiles[x].ToString().Substring(index + 1);
                            strFolderName = strMailboxName;
                        }
                        // Create the target folder in the mailbox
                        string strTargetFolder = txtOutput.Text.ToString() + "-" + strMailboxName;
                        // The new top-level folder is named from the output box text plus the file
                        // name. For example, Imported and inbox.mbox give Imported-inbox.mbox. It
                        // is created directly under the mailbox root.
                        strCurrentFolder = strTargetFolder;
                        // rootFolderInfo and currentFolderInfo both start at the new folder, and
                        // strExchangeMboxPath holds the source path. ReadFolderStructure gets
                        // neither a folder nor a directory here, so these fields carry the target.
                        rootFolderInfo = Client.CreateFolder(mailboxInfo.RootUri, strTargetFolder);
                        currentFolderInfo = rootFolderInfo;
                        strExchangeMboxPath = srcMboxFiles[x].ToString();
                        // READ THE MBOX FILE
                        FileStream f = new FileStream(srcMboxFiles[x].ToString(), FileMode.Open, FileAccess.Read);
                        MboxrdStorageReader reader = new MboxrdStorageReader(f, false);
                        try
                        {
                            // Iterate through all top level folders
                            ReadFolderStructure(11, reader, null, "", srcMboxFiles[x].ToString(), "");
                        }
                        finally
                        {
                            reader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the PST and maildir methods, a failure is not logged; it ends the
                        // whole conversion.
                        MessageBox.Show(ex.Message);
                        ResetFields();
                        return;
                    }
                }
                string strMessage = string.Empty;
                if (isCancelled == true)
                    strMessage = "MBox Conversion Cancelled\n\n";
                else
                    strMessage = "MBox Conversion Completed\n\n";

                // The result lives in the mailbox, so there is no folder to open in Explorer.
                strMessage = strMessage + "All converted messages may be found in the mailbox folder " + txtOutput.Text.Trim();
                ResetFields();
            
                TopMostMessageBox.Show(strMessage, strTitle);
                if (isFailureLogged == true)
                {
                    strMessage = "Please check the conversion log file for more details";
                    TopMostMessageBox.Show(strMessage, strTitle);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ResetFields();
            }
        }

        /// <summary>
        /// Convert mbox files to outlook's PST or OST format 
        /// </summary>
        private void ConvertMBoxToPstOrOst()
        {
            // The output path must end in a 4-char extension such as .pst, because per-mailbox
            // mode cuts off the last four chars. A failure creating the single store lands in the
            // outer catch before any file is read.
            try
            {
                // Create PST or OST
                pst = null;
                // In single-store mode, one PST at the output path holds a subfolder per mbox
                // file. Its display name comes from the save dialog's file name.
                if (cbPstPerMailbox.Checked == false)
                {
                    pst = PersonalStorage.Create(txtOutput.Text.Trim(), FileFormatVersion.Unicode);
                    pst.Store.ChangeDisplayName(saveFileDialog1.FileName);
                }
                for (int x = 0; x < srcMboxFiles.Count; x++)
                {
                    // CONVERT MBOX FILE FORMAT
                    try
                    {
                        if (isCancelled == true)
                        {
                            break;
                        }
                        // GET MBOX FILE INFORMATION
                        string strFolderName = string.Empty;
                        int index = srcMboxFiles[x].ToString().LastIndexOf('\\');
                        if (index != -1)
                        {
                            strFolderName = srcMboxFiles[x].ToString().Substring(index + 1);
                        }
                        FolderInfo newFolder = null;
                        if (cbPstPerMailbox.Checked == true)
                        {
                            //Close the store
                            if (pst != null)
                                pst.Dispose();
                            // For example, C:\Out\mail.pst and inbox.mbox give
                            // C:\Out\mail_inbox.mbox_MBoxWizard.pst. The previous store is
                            // disposed first, so only one store is open at a time.
                            string strUpdateTargetPSTPath = txtOutput.Text.Substring(0, txtOutput.Text.Length - 4);
                            strUpdateTargetPSTPath = strUpdateTargetPSTPath + "_" + strFolderName + "_MBoxWizard.pst";

                            if (File.Exists(strUpdateTargetPSTPath) == true)
                            {
                                // Suffixes accumulate on strFolderName: inbox.mbox_0, then
                                // inbox.mbox_0_1, and so on. After 100 tries the last candidate is
                                // used whether or not it exists. The suffixed name also feeds the
                                // display name below.
                                for (int y = 0; y < 100; y++)
                                {
                                    // Create unique name for PST
                                    strUpdateTargetPSTPath = txtOutput.Text.Substring(0, txtOutput.Text.Length - 4);
                                    strFolderName = strFolderName + "_" + y.ToString();
                                    strUpdateTargetPSTPath = strUpdateTargetPSTPath + "_" + strFolderName + "_MBoxWizard.pst";
                                    if (File.Exists(strUpdateTargetPSTPath) == false)
                                        break;
                                }
                            }
                            // The mailbox's messages go into the store's root folder rather than a
                            // subfolder.
                            string strUpdateTopLevelFolderName = saveFileDialog1.FileName + "_" + strFolderName;
                            pst = PersonalStorage.Create(strUpdateTargetPSTPath.Trim(), FileFormatVersion.Unicode);
                            pst.Store.ChangeDisplayName(strUpdateTopLevelFolderName);
                            newFolder = pst.RootFolder;
                        }
                        else
                        {
                            // Any AddSubFolder failure is treated as a duplicate name and retried
                            // once with the file index. For example, the third file inbox.mbox
                            // becomes inbox.mbox_2. A second failure goes to the per-file log.
                            try
                            {
                                newFolder = pst.RootFolder.AddSubFolder(strFolderName);
                            }
                            catch
                            {
                                // Sub folder with same name exist
                                strFolderName = strFolderName + "_" + x.ToString();
                                newFolder = pst.RootFolder.AddSubFolder(strFolderName);
                            }
                        }
                        // READ THE MBOX FILE
                        FileStream f = new FileStream(srcMboxFiles[x].ToString(), FileMode.Open, FileAccess.Read);
                        MboxrdStorageReader reader = new MboxrdStorageReader(f, false);
                        try
                        {
                            // Iterate through all top level folders
                            ReadFolderStructure(0, reader, newFolder, "", srcMboxFiles[x].ToString(), "");
                        }
                        finally
                        {
                            reader.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFailure(srcMboxFiles[x].ToString(), ex);
                    }
                }
                // Disposes the single store, or the last per-mailbox store; the earlier
                // per-mailbox stores were disposed inside the loop.
                if (pst != null)
                    pst.Dispose();

                // Show the Convert Messages
                string strMessageBoxText = string.Empty;
                if (isCancelled == true)
                    strMessageBoxText = "MBox Conversion Cancelled\n\n";
                else
                    strMessageBoxText = "MBox Conversion Completed\n\n";
                string strTargetFile = txtOutput.Text.Trim();
                // In per-mailbox mode the message shows a name built from the base path with ANDXX
                // in place of a mailbox name, not any one created file.
                if (cbPstPerMailbox.Checked == true)
                {
                    strTargetFile = strTargetFile.Substring(0, strTargetFile.Length - 4);
                    strTargetFile = strTargetFile + "_ANDXX_MBoxWizard.pst";
                }
                strMessageBoxText = strMessageBoxText + "All converted messages may be found in " + strTargetFile;

                string strDirToCheck = string.Empty;
                // Keeps the folder part including its trailing backslash, so C:\Out\mail.pst gives
                // C:\Out\. A path without a backslash leaves it empty, and then Explorer is not
                // started.
                int dirIndex = txtOutput.Text.LastIndexOf('\\');
                if (dirIndex != -1)
                {
                    strDirToCheck = txtOutput.Text;
                    strDirToCheck = strDirToCheck.Remove(dirIndex + 1);
                }
                ResetFields();
                TopMostMessageBox.Show(strMessageBoxText, strTitle);
                if (isFailureLogged == true)
                {
                    strMessageBoxText = "Please check the conversion log file for more details";
                    TopMostMessageBox.Show(strMessageBoxText, strTitle);
                }
                if (System.IO.Directory.Exists(strDirToCheck))
                {
                    System.Diagnostics.Process.Start("explorer.exe", strDirToCheck);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ResetFields();
            }
        }
    }
}
