using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace zalvinia
{
    /// <summary>
    /// The main window. start finds the controls of its two panels by name; start and game play the
    /// game, and this window hands the player's clicks and keys on to them.
    /// </summary>
    public class mainform : Form
    {
        /// <summary>
        /// A rated game is running.
        /// </summary>
        public static bool runrang = false;
        /// <summary>
        /// The money that one answer wins or loses.
        /// </summary>
        public static int money_for_answer = 100;

        public start DB;
        public game G;

        private FlowLayoutPanel flowLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel1;
        private Button btnStart, btnNext, btnRang, btnReport;
        private Button btnA, btnB, btnC, btnD, btnShanti, btnQuestion, btnError;
        private TextBox txtA, txtB, txtC, txtD, txtQuestion, txtResult;
        private Label lblCategory, lblQuestion, lblResult;
        private ListView lstCategory;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem mnuAdd, mnuAbout;

        public mainform()
        {
            this.InitializeComponent();
            this.DB = new start(this.flowLayoutPanel1.Controls, this.tableLayoutPanel1.Controls, Application.ProductName, null, new SortedList<string, Dictionary<int, string[]>>(), null, false, false);
            Program.test = this.DB;
            this.DB.DBCheck();
            this.DB._all(this.DB._stream("questions.xml", true), null);
            // The questions that the player added with maske.
            if (File.Exists(this.DB.titel.ToLower() + ".xml"))
                this.DB._all(null, this.DB.titel.ToLower() + ".xml");
            this.Text = this.DB.titel;
            // The menu's items carry the titles of the dialogs that they open.
            this.mnuAdd.Text = this.DB.sprache["lblAdd"];
            this.mnuAbout.Text = this.DB.sprache["mnuAbout"];
            this.DB._categories();
            bool saved = this.DB.bingo();
            // After bingo(), which restores the time limit of a saved game.
            this.G = new game(this.DB);
            // A saved game goes on with the question that was open when it was saved.
            if (saved)
                this.G.GameStart(true, this.DB.tmpBingo[this.DB.tmpBingo.Count - 1]);
            else
                this.DB.labels("start");
        }

        private void mainform_Shown(object sender, EventArgs e)
        {
            // The game takes the keyboard at the start, for the screen reader.
            foreground.SetForegroundWindowEx(this);
            // With update = yes: a newer version at the server is offered, and the game restarts with it.
            this.DB.check_update(this.DB.update);
        }

        private void mainform_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 turns the question's game sound on and off.
            if (e.KeyCode == Keys.F2)
                this.DB.PlayStop();
        }

        private void mainform_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The open question's time limit must not go on while the game asks to be saved.
            this.G.timer.Stop();
            this.DB.Gameclosing();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            // At a round's end the button leads back to the start screen.
            if (this.btnStart.Text.Equals(this.DB.sprache["btnStart2"]))
            {
                this.DB.labels("start");
                return;
            }
            mainform.runrang = false;
            this.NewGame();
        }

        /// <summary>
        /// A new game counts every question of the bank again, with all three helps and no result sent yet.
        /// </summary>
        private void NewGame()
        {
            this.DB.categories2();
            this.DB.btnShanti_visible = this.DB.btnQuestion_visible = true;
            this.DB.buttonError = 0;
            this.DB.iq2 = string.Empty;
            this.G.GameStart(false, 0);
        }

        /// <summary>
        /// A rated game: only the newest version plays one, and only a registered player.
        /// </summary>
        private void btnRang_Click(object sender, EventArgs e)
        {
            if (!this.DB.check_update(true, "yes"))
                return;
            if (this.DB.Rating_Register())
                this.Register();
            if (!File.Exists("class.iq"))
                return;
            if (this.btnStart.Text.Equals(this.DB.sprache["btnStart2"]))
                this.DB.labels("start");
            // GameStart counts a rated game's questions over all categories, so it plays over all of them.
            foreach (ListViewItem item in this.lstCategory.Items)
                item.Checked = item.Index == 0;
            mainform.runrang = true;
            this.NewGame();
        }

        /// <summary>
        /// Registers the player under a name that the rating's list does not hold yet, or with
        /// DB.restore takes the player's own line from the list; the line is kept in class.iq.
        /// </summary>
        private void Register()
        {
            string name = Interaction.InputBox(this.DB.sprache["lblName"], this.DB.sprache["mnuRang"], string.Empty).Trim();
            WebClient web = new WebClient();
            web.Encoding = Encoding.UTF8;
            string line = null;
            if (name.Length > 0 && this.DB.restore)
                // A blocked line starts with "|", so its first field is empty.
                line = web.DownloadString(this.DB.url + this.DB.sprache["lang"] + "/rang").Split('\n').Select(l => l.Trim())
                    .FirstOrDefault(l => l.Split('|')[0].ToLower().Equals(name.ToLower()));
            else if (name.Length > 0 && !this.DB.names.Contains(name.ToLower()) && !this.DB.nameX.ContainsKey(name.ToLower()))
            {
                // The name, the player's id, the language and the day of registering; then the
                // date of the last game, points, games and ranking, as statistic() reads them.
                line = string.Format("{0}|{1}|{2}|{3}|{4}|0|0|0", name, Guid.NewGuid().ToString("N"), this.DB.sprache["lang"], DateTime.Now.ToString("dd.MM.yyyy"), DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
                web.DownloadString(this.DB.url + this.DB.sprache["lang"] + "/rang.php?go=\\" + Uri.EscapeDataString(line));
            }
            this.DB.restore = false;
            if (line != null)
                this.DB.Rang(line);
            else if (name.Length > 0)
            {
                if (this.DB.sound) this.DB.player("warning", false, true);
                MessageBox.Show(this.DB.sprache["msgRangName"]);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            this.DB._versuch++;
            this.G.GameStart(true, 0);
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            string report = string.Empty;
            foreach (KeyValuePair<string, string[]> detail in this.DB.details)
                report += string.Format("{0}\r\n{1}: {2}\r\n{3}: {4}\r\n\r\n", detail.Key.Trim(), this.DB.sprache["txtYes"], detail.Value[0], this.DB.sprache["txtNo"], detail.Value[1]);
            MessageBox.Show(report.Trim(), this.btnReport.Text.Replace("&", string.Empty));
        }

        /// <summary>
        /// 50:50, once a game: hides two of the three wrong answers.
        /// </summary>
        private void btnShanti_Click(object sender, EventArgs e)
        {
            List<int> wrong = new List<int> { 1, 2, 3, 4 };
            wrong.Remove(int.Parse(this.G.antw[0]));
            wrong.RemoveAt(this.G.id(0, 3));
            Control[] buttons = { this.btnA, this.btnB, this.btnC, this.btnD };
            Control[] boxes = { this.txtA, this.txtB, this.txtC, this.txtD };
            foreach (int answer in wrong)
                buttons[answer - 1].Visible = boxes[answer - 1].Visible = false;
            this.DB.btnShanti_visible = this.btnShanti.Visible = false;
            this.txtQuestion.Focus();
        }

        /// <summary>
        /// Changes the open question for another one, once a game. The round keeps its length.
        /// </summary>
        private void btnQuestion_Click(object sender, EventArgs e)
        {
            this.G.timer.Stop();
            this.DB.change_question = this.G._question;
            this.DB.tmpBingo.Remove(this.G._question);
            this.DB.fQuestions.Remove(this.G._question);
            this.DB.btnQuestion_visible = this.btnQuestion.Visible = false;
            this.G.start();
        }

        /// <summary>
        /// Second try, once a game: game.antwort() leaves the question open after a wrong answer.
        /// </summary>
        private void btnError_Click(object sender, EventArgs e)
        {
            this.DB.buttonError = 1;
            this.btnError.Visible = false;
            this.txtQuestion.Focus();
        }

        private void mnuAdd_Click(object sender, EventArgs e)
        {
            using (maske dialog = new maske(this.DB))
                dialog.ShowDialog(this);
            // Under Mono the restart that maske asks for closes this window (the new game has started)
            // but leaves its loop running, as the quit message goes to the closed window.
            if (this.IsDisposed)
                Environment.Exit(0);
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            using (about dialog = new about(this.DB))
                dialog.ShowDialog(this);
        }

        private void btnAnswer_Click(object sender, EventArgs e)
        {
            this.G.antwort((int)((Control)sender).Tag);
        }

        private void txtAnswer_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                this.G.antwort((int)((Control)sender).Tag);
            }
        }

        private T Add<T>(T c, string name, int row, int column = 0, int span = 3) where T : Control
        {
            c.Name = name;
            c.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Controls.Add(c, column, row);
            this.tableLayoutPanel1.SetColumnSpan(c, span);
            return c;
        }

        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.SuspendLayout();

            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.ColumnCount = 3;
            for (int i = 0; i < this.tableLayoutPanel1.ColumnCount; i++)
                this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            this.tableLayoutPanel1.RowCount = 15;
            for (int i = 0; i < this.tableLayoutPanel1.RowCount; i++)
                this.tableLayoutPanel1.RowStyles.Add(i == 1 || i == 3 || i == 14 ? new RowStyle(SizeType.Percent, 33.3f) : new RowStyle(SizeType.AutoSize));

            this.lblCategory = this.Add(new Label { AutoSize = true }, "lblCategory", 0);
            this.lstCategory = this.Add(new ListView { CheckBoxes = true, View = View.Details, HeaderStyle = ColumnHeaderStyle.None, FullRowSelect = true, HideSelection = false, MultiSelect = false }, "lstCategory", 1);
            this.lstCategory.Columns.Add(string.Empty);
            this.lblQuestion = this.Add(new Label { AutoSize = true }, "lblQuestion", 2);
            this.txtQuestion = this.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical }, "txtQuestion", 3);
            Button[] answers = { this.btnA = new Button(), this.btnB = new Button(), this.btnC = new Button(), this.btnD = new Button() };
            TextBox[] boxes = { this.txtA = new TextBox(), this.txtB = new TextBox(), this.txtC = new TextBox(), this.txtD = new TextBox() };
            for (int i = 0; i < answers.Length; i++)
            {
                // Tag holds the number that game.antwort() takes for the answer.
                this.Add(answers[i], "btn" + "ABCD"[i], 4 + i).Tag = i + 1;
                answers[i].AutoSize = true;
                answers[i].Click += this.btnAnswer_Click;
                this.Add(boxes[i], "txt" + "ABCD"[i], 8 + i).Tag = i + 1;
                boxes[i].ReadOnly = true;
                boxes[i].KeyDown += this.txtAnswer_KeyDown;
            }
            this.btnShanti = this.Add(new Button { Text = "50:50", AutoSize = true }, "btnShanti", 12, 0, 1);
            this.btnQuestion = this.Add(new Button { AutoSize = true }, "btnQuestion", 12, 1, 1);
            this.btnError = this.Add(new Button { AutoSize = true }, "btnError", 12, 2, 1);
            this.lblResult = this.Add(new Label { AutoSize = true }, "lblResult", 13);
            this.txtResult = this.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical }, "txtResult", 14);

            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Controls.AddRange(new Control[] {
                this.btnStart = new Button { Name = "btnStart", AutoSize = true },
                this.btnNext = new Button { Name = "btnNext", AutoSize = true },
                this.btnRang = new Button { Name = "btnRang", AutoSize = true },
                this.btnReport = new Button { Name = "btnReport", AutoSize = true } });
            this.btnStart.Click += this.btnStart_Click;
            this.btnNext.Click += this.btnNext_Click;
            this.btnRang.Click += this.btnRang_Click;
            this.btnReport.Click += this.btnReport_Click;
            this.btnShanti.Click += this.btnShanti_Click;
            this.btnQuestion.Click += this.btnQuestion_Click;
            this.btnError.Click += this.btnError_Click;

            this.menuStrip1 = new MenuStrip();
            this.menuStrip1.Items.Add(this.mnuAdd = new ToolStripMenuItem { Name = "mnuAdd" });
            this.menuStrip1.Items.Add(this.mnuAbout = new ToolStripMenuItem { Name = "mnuAbout" });
            this.mnuAdd.Click += this.mnuAdd_Click;
            this.mnuAbout.Click += this.mnuAbout_Click;

            this.ClientSize = new Size(640, 520);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "mainform";
            this.FormClosing += this.mainform_FormClosing;
            this.Shown += this.mainform_Shown;
            this.KeyPreview = true;
            this.KeyDown += this.mainform_KeyDown;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
