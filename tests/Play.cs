using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        public mainform Form;
        public readonly string Folder;
        private readonly Timer hand = new Timer { Interval = 30 };
        private readonly HashSet<Form> seen = new HashSet<Form>();

        public Play(string language = null, string view = "keys", int round = 3, string repeats = "no", int limit = 0)
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "classiq-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Folder);
            Environment.CurrentDirectory = this.Folder;
            mainform.runrang = false;
            if (language != null)
                new start().ini_create(language, view, "no", repeats, limit.ToString(), round.ToString(), "no", "no", "yes");
            this.hand.Tick += this.Click;
            this.hand.Start();
        }

        public start DB => this.Form.DB;

        public mainform Open()
        {
            this.Form = new mainform();
            this.Form.Show();
            Application.DoEvents();
            return this.Form;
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

        private void Click(object sender, EventArgs e)
        {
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
            // Disposing is not closing: the time limit's timer of an open question would go on ticking.
            this.Form?.G.timer.Stop();
            this.Form?.Dispose();
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(this.Folder, true);
        }
    }
}
