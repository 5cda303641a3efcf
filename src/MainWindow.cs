/*
 * Drives a multi-step conversion wizard form and holds the state that its source, Exchange, Notes,
 * PST and MBOX work shares. The constructor loads the licence text and opens on step 2.
 * ShowContent switches between steps by toggling which controls are visible, and hops onto the UI
 * thread when it is called from another thread. CheckLicences reads a registry key under
 * HKEY_CLASSES_ROOT, whose name comes from GetBytes, and uses its values to set edition flags, the
 * window caption and whether the Register and Buy Now buttons show.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using Microsoft.Win32;
using SautinSoft;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;

namespace MBOXConverterWizard
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Wizard and conversion state shared by the form's methods; the thread fields let work run
        /// off the UI thread, which is why ShowContent marshals back.
        /// </summary>
        private TreeNode selectedNode;
        private string selectedFolderPath;
        private Domino.NotesSession notesSession;
        private Domino.NotesDatabase notesDatabase;
        private Domino.NotesDatabase sourceDatabase;
        private Domino.NotesDatabase targetDatabase;
        private string strServerName;
        private string strDatabasePath;
        private string strOutputPath;
        private ExchangeMailboxInfo mailboxInfo;
        private ExchangeFolderInfo rootFolderInfo;
        public List<string> ListSelectedPath;
        private int totalCount;
        private int processedCount;
        public string strSourceDirectory;
        private bool isCancelled;
        private Thread conversionThread;
        private string strDestination;
        private Thread loadThread;
        private TreeNode rootNode;
        private bool isNsfInstalled;
        private bool isPstInstalled;
        /// <summary>
        /// Form controls; ShowContent toggles most of these to present each wizard step.
        /// </summary>
        private TabControl tabMainWindow;
        private TabPage tabPageConverter;
        private Button btnNext;
        private ImageList imageListTree;
        private ImageList imageListIcons;
        private RichTextBox rtbEULAText;
        private Button btnEULA;
        private Panel panel1;
        private Label label1;
        private Panel panel4;
        private Panel panel5;
        private Label label3;
        private Panel panel6;
        private Label label4;
        private Panel panel7;
        private Label label5;
        private Button btnStart;
        private Label label6;
        private Panel panel8;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ContextMenuStrip contextMenuTree;
        private TabPage tabPageAbout;
        private Label label7;
        private LinkLabel linkLabel1;
        private Label label8;
        private LinkLabel linkLabel2;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private LinkLabel linkLabel3;
        private FolderBrowserDialog folderBrowserDialog1;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private Panel panel2;
        private ComboBox comboBox1;
        private Label label13;
        private Label label14;
        private TextBox textBox1;
        private Label label15;
        private TextBox textBox2;
        private Button btnBrowseOutput;
        private Label label16;
        private Label label17;
        private ComboBox comboBox2;
        private TextBox textBox3;
        private Label label18;
        private ProgressBar progressBar1;
        private Panel panel9;
        private Panel panel3;
        private TextBox txtSourcePath;
        private TreeView tvTreePS;
        private Label label2;
        private Label label19;
        private Label label20;
        private Button btnRegister;
        private Button btnBuyNow;
        private Button btnBrowse;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private Button btnBrowseAttachment;
        private ImageList imageList3;
        private OpenFileDialog openFileDialog2;
        private Label lblAttachments;
        private CheckBox cbIncludeAttachments;
        private ComboBox comboBox3;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private GroupBox groupBox1;
        private Button btnBack;
        private Label label21;
        private ProgressBar progressBar2;
        private IEWSClient client;
        /// <summary>
        /// Starts as a fresh instance rather than null, so readers never see a null folder before
        /// one is chosen.
        /// </summary>
        private ExchangeFolderInfo currentFolderInfo = new ExchangeFolderInfo();
        private MboxrdStorageWriter mboxWriter = null;
        private string strCurrentFolder = string.Empty;
        private List<FolderInfoClass> folderInfoList = new List<FolderInfoClass>();
        private bool isStopped = false;
        private int folderCount = 0;
        private int messageCount = 0;
        private int errorCount = 0;
        private PersonalStorage pst = null;
        private string strPstPath = string.Empty;
        public ArrayList srcMboxFiles = new ArrayList();
        private bool isLoaded = false;
        private string strFileName = string.Empty;
        private string strFolderName = string.Empty;
        public bool blNsfURL = false;
        private string strUrl = string.Empty;
        private string strLogPath = string.Empty;
        private UseOffice useOffice = null;
        private string strFormat = string.Empty;
        private bool isLotusInstalled = false;
        private bool isRunning = false;
        private string strTitle = string.Empty;
        private string lotusPath = string.Empty;
        private string strNsfLicense = string.Empty;
        /// <summary>
        /// Wizard step passed to ShowContent: 1 licence text, 2 source settings, 3 folder tree, 4
        /// progress; any other value changes nothing.
        /// </summary>
        private int nCurrentTab = 2;
        private Stopwatch stopwatch = new Stopwatch();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fills the licence text box before the first ShowContent call, so step 1 has its text
        /// ready whenever it is shown.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.rtbEULAText.Rtf = Resources.LicenseAgreementRTF;

            // Opens on step 2, the source settings page, since nCurrentTab starts at 2.
            ShowContent(nCurrentTab);

        }

        /// <summary>
        /// Plain get/set over client with no checks, so callers can store or read null.
        /// </summary>
        public IEWSClient Client
        {
            get { return client; }
            set { client = value; }
        }

        /// <summary>
        /// Works out the edition from the registry and reflects it in the UI; it returns true on
        /// every path, so the result carries no information.
        /// </summary>
        private bool CheckLicences()
        {
            // These defaults stand if the key is missing, has an empty default value, or access
            // throws; that case leads to the "Installed" title below.
            isNsfInstalled = true;
            isPstInstalled = true;
            isLotusInstalled = true;
            // The literal passes through GetBytes with key 10, and the resulting bytes become the
            // subkey name opened next.
            string pKeyC = "123456789013";
            byte[] b11 = Encoding.UTF8.GetBytes(pKeyC);
            byte[] b21 = GetBytes(b11, 10);
            lotusPath = Encoding.UTF8.GetString(b21);
            try
            {
                // OpenSubKey opens read-only and returns null when the subkey is absent, which
                // skips all the flag changes.
                RegistryKey R2 = Registry.ClassesRoot.OpenSubKey(lotusPath);
                if (R2 != null)
                {
                    // An empty name reads the key's default value; only a non-empty default
                    // switches to the restricted flags.
                    Object o = R2.GetValue("");
                    if (o != null && o.ToString() != "")
                    {
                        isNsfInstalled = false;
                        isPstInstalled = true;
                        isLotusInstalled = false;
                        Object p = R2.GetValue("Path");
                        if (p != null && p.ToString() != "")
                        {
                            string path = string.Empty;
                            path = p.ToString();
                            // Only the exact string "1" turns PST and Lotus back on; any other
                            // Path value leaves Lotus off.
                            if (path == "1")
                            {
                                isPstInstalled = true;
                                isLotusInstalled = true;
                            }
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

            // True only when the key was absent, had an empty default value, or reading it threw,
            // because the restricted branch clears this flag.
            if (isNsfInstalled)
            {
                strTitle = "Installed";
                strNsfLicense = "V6 MBOX Converter (NSF License)";
            }
            else
            {
                // Set to the same text in both branches, so the edition does not affect it.
                strNsfLicense = "V6 MBOX Converter (NSF License)";
                // isPstInstalled is always true here, so this branch gives "Trial" when Path was
                // "1" and "Limited" otherwise.
                if (isPstInstalled && isLotusInstalled)
                {
                    strTitle = "Trial";
                }
                else if (isPstInstalled)
                {
                    strTitle = "Limited";
                }
                // These buttons are hidden only for the Trial and Limited editions; the Installed
                // edition leaves them as they were.
                this.btnRegister.Visible = false;
                this.btnBuyNow.Visible = false;
            }

            // The edition title becomes the form caption.
            this.Text = strTitle;
            return true;
        }

        /// <summary>
        /// XORs each byte with iValue into a new array of the same length, so applying it twice
        /// with the same value restores the input; for example 0x41 ^ 10 gives 0x4B. An empty array
        /// gives an empty array. Convert.ToByte throws OverflowException if iValue is outside 0 to
        /// 255 and a result leaves the byte range.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {
            byte[] retString = new byte[szData.Length];
            for (int i = 0; i < szData.Length; i++)
            {
                retString[i] = Convert.ToByte(szData[i] ^ iValue);
            }
            return retString;
        }

        /// <summary>
        /// Any exception, including one from Invoke or LoadSelectedPath, is swallowed, so a step
        /// change that fails partway leaves controls half-toggled with no error shown.
        /// </summary>
        private void ShowContent(int nTb)
        {
            try
            {
                // Controls may only be touched on the thread that created them, so worker threads
                // take the else branch.
                if (this.tabMainWindow.InvokeRequired == false)
                {
                    // The licence view hides every input control and shows only the rich text box.
                    if (nTb == 1)
                    {
                        this.tabMainWindow.TabPages[0].Text = Resources.EULA;
                        this.rtbEULAText.Visible = true;
                        this.btnNext.Visible = false;
                        this.label2.Visible = false;
                        this.txtSourcePath.Visible = false;
                        this.btnBrowse.Visible = false;
                        this.btnBrowseAttachment.Visible = false;
                        this.lblAttachments.Visible = false;
                        this.panel3.Visible = false;
                        this.tvTreePS.Visible = false;
                        this.panel2.Visible = false;
                        this.groupBox1.Visible = false;
                        this.btnBack.Visible = false;
                    }
                    // Settings view: the source path box and the browse buttons, with Back and
                    // Next hidden.
                    if (nTb == 2)
                    {
                        this.tabMainWindow.TabPages[0].Text = Resources.InitialConvertorSettings;
                        this.panel3.Visible = true;
                        txtSourcePath.Visible = true;
                        btnBrowse.Visible = true;
                        btnBrowseAttachment.Visible = true;
                        lblAttachments.Visible = true;
                        label2.Visible = true;
                        this.rtbEULAText.Visible = false;
                        this.tvTreePS.Visible = false;
                        this.panel2.Visible = false;
                        this.groupBox1.Visible = false;
                        btnBack.Visible = false;
                        btnNext.Visible = false;
                    }
                    // Tree view: it does not touch groupBox1 or btnBack, so they keep the
                    // visibility set by the previous step.
                    if (nTb == 3)
                    {
                        this.tabMainWindow.TabPages[0].Text = Resources.YourBackup;
                        tvTreePS.Visible = true;
                        btnNext.Visible = true;
                        panel3.Visible = true;
                        this.txtSourcePath.Visible = false;
                        this.btnBrowse.Visible = false;
                        this.btnBrowseAttachment.Visible = false;
                        this.lblAttachments.Visible = false;
                        this.rtbEULAText.Visible = false;
                        this.label2.Visible = false;
                        this.panel2.Visible = false;
                        // btnStart reads "Next" here; step 4 sets it back to the localized Start
                        // text.
                        btnStart.Text = "Next";
                    }
                    // Changes only panel2, the tree and btnStart, so other controls keep their
                    // step-3 state.
                    if (nTb == 4)
                    {
                        this.tabMainWindow.TabPages[0].Text = Resources.ConvertorProgress;
                        this.panel2.Visible = true;
                        this.tvTreePS.Visible = false;
                        btnStart.Text = Resources.Start;
                        // Runs every time step 4 is shown, after the progress panel becomes
                        // visible.
                        LoadSelectedPath();
                    }
                }
                else
                {
                    // Re-enters this method on the UI thread; Invoke blocks the caller until the
                    // step change finishes.
                    ShowHelper d = new ShowHelper(this.ShowContent);
                    this.Invoke(d, new object[] { nTb });
                }
            }
            catch
            {
            }
        }

       
    }
}
