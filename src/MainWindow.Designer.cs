using System.Drawing;
using System.Windows.Forms;

namespace MBOXConverterWizard
{
    partial class MainWindow
    {
        /// <summary>Output location on step 4: the PST file, the output folder or the Exchange folder prefix.</summary>
        private TextBox txtOutput;
        /// <summary>"One PST file per mailbox" on step 4.</summary>
        private CheckBox cbPstPerMailbox;
        /// <summary>The status line below the steps.</summary>
        private Label lblStatus;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabMainWindow = new TabControl();
            this.tabPageConverter = new TabPage();
            this.tabPageAbout = new TabPage();
            this.rtbEULAText = new RichTextBox();
            this.groupBox1 = new GroupBox();
            this.btnBack = new Button();
            this.btnRegister = new Button();
            this.btnBuyNow = new Button();
            this.lblStatus = new Label();
            this.panel3 = new Panel();
            this.label2 = new Label();
            this.txtSourcePath = new TextBox();
            this.btnBrowse = new Button();
            this.lblAttachments = new Label();
            this.btnBrowseAttachment = new Button();
            this.tvTreePS = new TreeView();
            this.btnNext = new Button();
            this.panel2 = new Panel();
            this.label13 = new Label();
            this.comboBox1 = new ComboBox();
            this.label14 = new Label();
            this.txtOutput = new TextBox();
            this.btnBrowseOutput = new Button();
            this.cbPstPerMailbox = new CheckBox();
            this.label15 = new Label();
            this.textBox1 = new TextBox();
            this.label16 = new Label();
            this.textBox2 = new TextBox();
            this.label17 = new Label();
            this.textBox3 = new TextBox();
            this.progressBar1 = new ProgressBar();
            this.btnStart = new Button();
            this.label1 = new Label();
            this.linkLabel1 = new LinkLabel();
            this.linkLabel2 = new LinkLabel();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.saveFileDialog1 = new SaveFileDialog();
            this.tabMainWindow.SuspendLayout();
            this.tabPageConverter.SuspendLayout();
            this.tabPageAbout.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();

            this.tabMainWindow.Controls.Add(this.tabPageConverter);
            this.tabMainWindow.Controls.Add(this.tabPageAbout);
            this.tabMainWindow.Dock = DockStyle.Fill;
            this.tabMainWindow.Name = "tabMainWindow";
            this.tabMainWindow.SelectedIndex = 0;

            this.tabPageConverter.Controls.Add(this.panel2);
            this.tabPageConverter.Controls.Add(this.panel3);
            this.tabPageConverter.Controls.Add(this.rtbEULAText);
            this.tabPageConverter.Controls.Add(this.groupBox1);
            this.tabPageConverter.Controls.Add(this.btnBack);
            this.tabPageConverter.Controls.Add(this.btnRegister);
            this.tabPageConverter.Controls.Add(this.btnBuyNow);
            this.tabPageConverter.Controls.Add(this.lblStatus);
            this.tabPageConverter.Name = "tabPageConverter";
            this.tabPageConverter.Text = "Converter";

            this.rtbEULAText.Location = new Point(8, 8);
            this.rtbEULAText.Name = "rtbEULAText";
            this.rtbEULAText.ReadOnly = true;
            this.rtbEULAText.Size = new Size(568, 330);
            this.groupBox1.Location = new Point(8, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(568, 330);
            this.groupBox1.Visible = false;
            this.btnBack.Location = new Point(8, 346);
            this.btnBack.Name = "btnBack";
            this.btnBack.Text = "< Back";
            this.btnRegister.Location = new Point(380, 346);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Text = "Register";
            this.btnRegister.Visible = false;
            this.btnBuyNow.Location = new Point(480, 346);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Text = "Buy Now";
            this.btnBuyNow.Visible = false;
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new Point(8, 376);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(568, 20);

            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.txtSourcePath);
            this.panel3.Controls.Add(this.btnBrowse);
            this.panel3.Controls.Add(this.lblAttachments);
            this.panel3.Controls.Add(this.btnBrowseAttachment);
            this.panel3.Controls.Add(this.tvTreePS);
            this.panel3.Controls.Add(this.btnNext);
            this.panel3.Location = new Point(8, 8);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(568, 330);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(8, 12);
            this.label2.Name = "label2";
            this.label2.Text = "Folder holding the MBOX mailboxes:";
            this.txtSourcePath.Location = new Point(8, 34);
            this.txtSourcePath.Name = "txtSourcePath";
            this.txtSourcePath.ReadOnly = true;
            this.txtSourcePath.Size = new Size(460, 20);
            this.btnBrowse.Location = new Point(476, 32);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.lblAttachments.AutoSize = true;
            this.lblAttachments.Location = new Point(8, 70);
            this.lblAttachments.Name = "lblAttachments";
            this.lblAttachments.Text = "Attachments:";
            this.btnBrowseAttachment.Location = new Point(476, 66);
            this.btnBrowseAttachment.Name = "btnBrowseAttachment";
            this.btnBrowseAttachment.Text = "Browse...";
            this.tvTreePS.CheckBoxes = true;
            this.tvTreePS.Location = new Point(8, 8);
            this.tvTreePS.Name = "tvTreePS";
            this.tvTreePS.Size = new Size(552, 280);
            this.btnNext.Location = new Point(484, 296);
            this.btnNext.Name = "btnNext";
            this.btnNext.Text = "Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);

            this.panel2.Controls.Add(this.label13);
            this.panel2.Controls.Add(this.comboBox1);
            this.panel2.Controls.Add(this.label14);
            this.panel2.Controls.Add(this.txtOutput);
            this.panel2.Controls.Add(this.btnBrowseOutput);
            this.panel2.Controls.Add(this.cbPstPerMailbox);
            this.panel2.Controls.Add(this.label15);
            this.panel2.Controls.Add(this.textBox1);
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.textBox2);
            this.panel2.Controls.Add(this.label17);
            this.panel2.Controls.Add(this.textBox3);
            this.panel2.Controls.Add(this.progressBar1);
            this.panel2.Controls.Add(this.btnStart);
            this.panel2.Location = new Point(8, 8);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(568, 330);
            this.label13.AutoSize = true;
            this.label13.Location = new Point(8, 12);
            this.label13.Name = "label13";
            this.label13.Text = "Output format:";
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] {
                "Outlook PST",
                "Lotus Notes",
                "Exchange mailbox",
                "Maildir",
                "EML files, folder per mailbox (Word)",
                "EML files in one folder",
                "EML files, folder per mailbox",
                "MBOX, one file per mailbox"});
            this.comboBox1.Location = new Point(130, 8);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(338, 21);
            this.comboBox1.SelectedIndex = 0;
            this.label14.AutoSize = true;
            this.label14.Location = new Point(8, 46);
            this.label14.Name = "label14";
            this.label14.Text = "Output location:";
            this.txtOutput.Location = new Point(130, 42);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new Size(338, 20);
            this.btnBrowseOutput.Location = new Point(476, 40);
            this.btnBrowseOutput.Name = "btnBrowseOutput";
            this.btnBrowseOutput.Text = "Browse...";
            this.btnBrowseOutput.Click += new System.EventHandler(this.btnBrowseOutput_Click);
            this.cbPstPerMailbox.AutoSize = true;
            this.cbPstPerMailbox.Location = new Point(130, 72);
            this.cbPstPerMailbox.Name = "cbPstPerMailbox";
            this.cbPstPerMailbox.Text = "One PST file per mailbox";
            this.label15.AutoSize = true;
            this.label15.Location = new Point(8, 110);
            this.label15.Name = "label15";
            this.label15.Text = "Exchange address:";
            this.textBox1.Location = new Point(130, 106);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(338, 20);
            this.label16.AutoSize = true;
            this.label16.Location = new Point(8, 138);
            this.label16.Name = "label16";
            this.label16.Text = "User:";
            this.textBox2.Location = new Point(130, 134);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(338, 20);
            this.label17.AutoSize = true;
            this.label17.Location = new Point(8, 166);
            this.label17.Name = "label17";
            this.label17.Text = "Password:";
            this.textBox3.Location = new Point(130, 162);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Size(338, 20);
            this.textBox3.UseSystemPasswordChar = true;
            this.progressBar1.Location = new Point(8, 260);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(552, 20);
            this.btnStart.Location = new Point(484, 296);
            this.btnStart.Name = "btnStart";
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);

            this.tabPageAbout.Controls.Add(this.label1);
            this.tabPageAbout.Controls.Add(this.linkLabel1);
            this.tabPageAbout.Controls.Add(this.linkLabel2);
            this.tabPageAbout.Name = "tabPageAbout";
            this.tabPageAbout.Text = "About";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Text = "MBOX Converter Wizard";
            this.label1.Click += new System.EventHandler(this.label1_Click);
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(16, 48);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Text = "Documentation";
            this.linkLabel1.Click += new System.EventHandler(this.btnInvokeFile);
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new Point(16, 72);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Text = "Online documentation";
            this.linkLabel2.Click += new System.EventHandler(this.linkLabel2_Click);

            this.saveFileDialog1.DefaultExt = "pst";
            this.saveFileDialog1.Filter = "Outlook PST files (*.pst)|*.pst";

            this.ClientSize = new Size(600, 430);
            this.Controls.Add(this.tabMainWindow);
            this.Name = "MainWindow";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.MainWindow_Closing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.tabMainWindow.ResumeLayout(false);
            this.tabPageConverter.ResumeLayout(false);
            this.tabPageAbout.ResumeLayout(false);
            this.tabPageAbout.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
