using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// One window and its message boxes at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MBOXConverterWizard.Tests
{
    /// <summary>
    /// The real MainWindow on the tests' UI thread, driven as the program drives it: its
    /// handlers and private members are reached through reflection, its message boxes are read
    /// and closed from the test thread.
    /// </summary>
    sealed class Wizard : IDisposable
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "wizard-" + Guid.NewGuid().ToString("N"));
        public MainWindow Form;

        /// <summary>One UI thread serves every test: Mono's Windows Forms copes badly with many.</summary>
        static readonly Control Host = StartUIThread();

        static Control StartUIThread()
        {
            Control host = null;
            ManualResetEvent started = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                host = new Control();
                host.CreateControl();
                started.Set();
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            started.WaitOne();
            return host;
        }

        public Wizard()
        {
            Directory.CreateDirectory(Dir);
            Host.Invoke((MethodInvoker)(() =>
            {
                Form = new MainWindow();
                Form.Show();
            }));
        }

        public object this[string field]
        {
            get { return UI(() => typeof(MainWindow).GetField(field, Members).GetValue(Form)); }
            set { UI<object>(() => { typeof(MainWindow).GetField(field, Members).SetValue(Form, value); return null; }); }
        }

        public T UI<T>(Func<T> call)
        {
            return (T)Form.Invoke(call);
        }

        /// <summary>Calls a method of the window on its UI thread.</summary>
        public object Call(string method, params object[] args)
        {
            return UI(() => typeof(MainWindow).GetMethod(method, Members).Invoke(Form, args));
        }

        /// <summary>Calls a handler that may show a modal box, without waiting for it.</summary>
        public void Post(string handler)
        {
            Form.BeginInvoke((MethodInvoker)(() => typeof(MainWindow).GetMethod(handler, Members).Invoke(Form, new object[] { null, EventArgs.Empty })));
        }

        /// <summary>Waits for the next message box, answers it and returns its text.</summary>
        public static string Answer(DialogResult answer = DialogResult.OK, int timeout = 30000)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(timeout); DateTime.Now < end; Thread.Sleep(50))
            {
                Form box = OpenBox();
                if (box == null)
                    continue;
                string text = (string)box.GetType().GetField("msgbox_text", Members).GetValue(box);
                box.Invoke((MethodInvoker)(() => box.DialogResult = answer));
                while (OpenBox() == box)
                    Thread.Sleep(20);
                return text;
            }
            return null;
        }

        static Form OpenBox()
        {
            foreach (Form form in Application.OpenForms)
                if (form.GetType().Name == "MessageBoxForm" && form.Visible)
                    return form;
            return null;
        }

        /// <summary>
        /// Lists the source folder as the Browse button does after its dialog, checks the nodes
        /// named (the root when none is) and goes to step 4 with Next.
        /// </summary>
        public void SelectSource(string source, params string[] check)
        {
            this["strSourceDirectory"] = source;
            UI<object>(() => { ((TreeView)this["tvTreePS"]).Nodes.Clear(); return null; });
            typeof(MainWindow).GetMethod("LoadSourceTree", Members).Invoke(Form, null);
            UI<object>(() =>
            {
                foreach (TreeNode node in Nodes(((TreeView)this["tvTreePS"]).Nodes))
                    node.Checked = check.Length == 0 ? node.Parent == null : Array.IndexOf(check, node.Text) >= 0;
                return null;
            });
            Call("btnNext_Click", null, EventArgs.Empty);
        }

        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>Sets format and output on step 4, clicks Start and returns the conversion thread.</summary>
        public Thread Start(int format, string output)
        {
            return UI(() =>
            {
                ((ComboBox)this["comboBox1"]).SelectedIndex = format;
                ((TextBox)this["txtOutput"]).Text = output;
                // A click gives the button the focus.
                ((Button)this["btnStart"]).Focus();
                typeof(MainWindow).GetMethod("btnStart_Click", Members).Invoke(Form, new object[] { null, EventArgs.Empty });
                return (Thread)typeof(MainWindow).GetField("conversionThread", Members).GetValue(Form);
            });
        }

        /// <summary>Answers every box the run shows until it ends; returns their texts.</summary>
        public static List<string> Finish(Thread run)
        {
            List<string> texts = new List<string>();
            while (run.IsAlive)
            {
                string text = Answer(DialogResult.OK, 200);
                if (text != null)
                    texts.Add(text);
            }
            return texts;
        }

        /// <summary>Writes an mbox file of messages with the given subjects; each body has a "From " line.</summary>
        public string Mbox(string relativePath, params string[] subjects)
        {
            string path = Path.Combine(Dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (StreamWriter mbox = new StreamWriter(path))
                foreach (string subject in subjects)
                    mbox.Write("From sender@example.org Mon Jan  5 10:00:00 2026\nFrom: Sender <sender@example.org>\n" +
                        "To: rcpt@example.org\nSubject: " + subject + "\nDate: Mon, 5 Jan 2026 10:00:00 +0000\n\n" +
                        "Body of " + subject + "\n>From the start\n\n");
            return path;
        }

        public void Dispose()
        {
            Form.Invoke((MethodInvoker)(() => Form.Dispose()));
            // Finalizers of the window's fonts run now, while no window is drawn.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
