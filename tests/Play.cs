using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using zalvinia;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A player at the main window, in a working folder of its own. Its hand answers every message
    /// box that the game shows (Answer picks the button by the box's text) and records the text.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public Func<string, string> Answer = text => "OK";
        /// <summary>What the player types into an input box.</summary>
        public string InputName = string.Empty;
        public mainform Form;
        private readonly string Folder;
        private readonly Timer hand = new Timer { Interval = 30 };
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private Process server;
        private Exception failed;

        public Play(string language = null, string view = "keys", int round = 3, string repeats = "no", int limit = 0)
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "classiq-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            Environment.CurrentDirectory = this.Folder;
            mainform.runrang = false;
            // No request leaves this machine: without the stand-in, the proxy's port is closed.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            if (language != null)
                new start().ini_create(language, view, "no", repeats, limit.ToString(), round.ToString(), "no", "no", "yes");
            this.hand.Tick += this.Click;
            this.hand.Start();
        }

        public start DB => this.Form.DB;

        public void Open()
        {
            this.Form = new mainform();
            this.Form.Show();
            Application.DoEvents();
        }

        public T Find<T>(string name) where T : Control => (T)this.Form.Controls.Find(name, true)[0];

        public void Press(string button) => this.Find<Button>(button).PerformClick();

        /// <summary>Checks the category list's items (0 is "all categories").</summary>
        public void Check(params int[] items)
        {
            foreach (int i in items)
                this.DB.lstCategory.Items[i].Checked = true;
        }

        public int Right => int.Parse(this.Form.G.antw[0]);

        /// <summary>Chooses answer 1 to 4 as the view offers it: a button, or Enter in a text box.</summary>
        public void Choose(int answer)
        {
            if (this.DB._view == "textbox")
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(this.Find<TextBox>("txt" + "ABCD"[answer - 1]), new object[] { new KeyEventArgs(Keys.Enter) });
            else
                this.Press("btn" + "ABCD"[answer - 1]);
        }

        public void ChooseWrong() => this.Choose(this.Right % 4 + 1);

        public string Text(string key, params object[] args) => string.Format(this.DB.sprache[key], args);

        /// <summary>
        /// Starts the web server's stand-in and makes it the game's proxy; returns its data folder.
        /// </summary>
        public string Serve(string arguments = "")
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string data = Path.Combine(this.Folder, "server");
            string script = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server.py"));
            this.server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\" {3}", script, port, data, arguments)) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                if (this.server.HasExited) throw new InvalidOperationException("the stand-in did not start");
                try { new TcpClient("127.0.0.1", port).Close(); break; }
                catch (SocketException) { System.Threading.Thread.Sleep(50); }
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            return data;
        }

        public void StopServer()
        {
            this.server.Kill();
            this.server.WaitForExit();
        }

        /// <summary>
        /// Opens a dialog from the main window's menu and runs script on it; the dialog is closed after.
        /// </summary>
        public void Dialog<T>(string item, Action<T> script) where T : Form
        {
            Timer wait = new Timer { Interval = 30 };
            wait.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null) return;
                wait.Dispose();
                try { script(dialog); }
                catch (Exception ex) { this.failed = ex; }
                dialog.Close();
            };
            wait.Start();
            this.Form.MainMenuStrip.Items[item].PerformClick();
            if (this.failed != null) throw new Exception("in the dialog", this.failed);
        }

        private void Click(object sender, EventArgs e)
        {
            foreach (Form input in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == typeof(Form)).ToList())
            {
                input.Controls.OfType<TextBox>().First().Text = this.InputName;
                input.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == this.Answer(text));
                // A button that is not there yet (a label still to come) is looked for again at the next tick.
                if (button == null) continue;
                if (this.seen.Add(box)) this.Messages.Add(text);
                button.PerformClick();
            }
        }

        public void Dispose()
        {
            this.hand.Dispose();
            if (this.server != null && !this.server.HasExited) this.StopServer();
            // Disposing is not closing: the time limit's timer of an open question would go on ticking.
            this.Form?.G.timer.Stop();
            this.Form?.Dispose();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(this.Folder, true);
        }
    }
}
