/*
 * Lets the user add a multiple-choice quiz entry (a category, a question, a right answer and three
 * wrong variants) to a local XML file named after DB.titel, and sends a copy to DB.url. On load
 * the form takes its captions from DB.sprache and builds lowercase lookup tables from DB.all.
 * QuestionAdd uses these tables to warn about a question already stored with other answers, or an
 * answer already shared by several questions. btnAdd_Click checks for empty and repeated fields
 * first. QuestionAdd then either stops to show a warning list and returns false, or saves, uploads
 * and clears the inputs and returns true; pressing Add again while a list is visible goes past
 * that warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.IO;

namespace zalvinia
{
    public partial class maske : Form
    {
        /// <summary>
        /// Supplies the texts (sprache), stored entries (all), categories, file name (titel) and
        /// server address (url). It must be set before the form loads, which the constructor does.
        /// </summary>
        public start DB;
        /// <summary>
        /// Maps each lowercase question to its lowercase right answers. When a question appears
        /// more than once, its answers are joined by the three-character separator \|\.
        /// </summary>
        Dictionary<String, String> fragen = new Dictionary<string, string>();
        /// <summary>
        /// Maps each lowercase right answer to the lowercase questions that have it, joined with
        /// the same separator.
        /// </summary>
        Dictionary<String, String> antworten = new Dictionary<string, string>();
        /// <summary>
        /// Maps each lowercase wrong variant to the lowercase right answers of the entries that
        /// offer it.
        /// </summary>
        Dictionary<String, String> varianten = new Dictionary<string, string>();

        public maske(start _db)
        {
            InitializeComponent();

            DB = _db;
        }

        private void maske_Load(object sender, EventArgs e)
        {
            this.Text = DB.sprache["lblAdd"];
            // The two read-only lists get no clipboard or other editing shortcuts.
            txtQuestion2.ShortcutsEnabled = false;
            txtAnswer2.ShortcutsEnabled = false;

            btnCancel.Text = DB.sprache["btnCancel"];
            btnAdd.Text = DB.sprache["btnAdd"];

            lblQuestion.Text = DB.sprache["lblQuestion"] + ":";
            lblAnswer.Text = DB.sprache["lblAnswer"] + ":";
            lblCategory.Text = DB.sprache["lblCategory"] + ":";

            lblVariant1.Text = DB.sprache["lblVariant1"] + ":";
            lblVariant2.Text = DB.sprache["lblVariant2"] + ":";
            lblVariant3.Text = DB.sprache["lblVariant3"] + ":";

            // Clearing removes the designer's placeholder texts, so every input starts empty.
            lstCategory.Items.Clear();
            txtCategory.Clear();
            txtQuestion2.Clear();
            txtQuestion.Clear();
            txtAnswer2.Clear();
            txtAnswer.Clear();
            txtVariant1.Clear();
            txtVariant2.Clear();
            txtVariant3.Clear();

            txtAnswer.SelectionStart = 1;
            txtQuestion2.SelectionStart = 1;
            txtQuestion.SelectionStart = 1;
            txtCategory.SelectionStart = 1;
            txtVariant1.SelectionStart = 1;
            txtVariant2.SelectionStart = 1;
            txtVariant3.SelectionStart = 1;

            txtAnswer.AccessibleName = DB.sprache["lblAnswer"] + ":";
            txtQuestion2.AccessibleName = DB.sprache["lblQuestion"] + ":";
            txtQuestion.AccessibleName = DB.sprache["lblQuestion"] + ":";
            txtCategory.AccessibleName = DB.sprache["lblCategory"] + ":";
            txtVariant1.AccessibleName = DB.sprache["lblVariant1"] + ":";
            txtVariant2.AccessibleName = DB.sprache["lblVariant2"] + ":";
            txtVariant3.AccessibleName = DB.sprache["lblVariant3"] + ":";

            //Список дублирующихся правильных вопросов и неправильных ответов
            foreach (KeyValuePair<String, Dictionary<Int32, String[]>> entry in DB.all)
            {
                // Each record's array is read as the question at index 0, the right answer at 1
                // and the three variants at 2 to 4. Repeats of a key are appended with the
                // separator, so two records asking "Q" with answers "A" and "B" give fragen["q"] =
                // "a\|\b".
                foreach (KeyValuePair<int, String[]> rec in entry.Value)
                {
                    if (!fragen.ContainsKey(rec.Value[0].ToLower()))
                        fragen.Add(rec.Value[0].ToLower(), rec.Value[1].ToLower());
                    else
                        fragen[rec.Value[0].ToLower()] = fragen[rec.Value[0].ToLower()] + "\\|\\" + rec.Value[1].ToLower();

                    if (!antworten.ContainsKey(rec.Value[1].ToLower()))
                        antworten.Add(rec.Value[1].ToLower(), rec.Value[0].ToLower());
                    else
                        antworten[rec.Value[1].ToLower()] = antworten[rec.Value[1].ToLower()] + "\\|\\" + rec.Value[0].ToLower();

                    if (!varianten.ContainsKey(rec.Value[2].ToLower()))
                        varianten.Add(rec.Value[2].ToLower(), rec.Value[1].ToLower());
                    else
                        varianten[rec.Value[2].ToLower()] = varianten[rec.Value[2].ToLower()] + "\\|\\" + rec.Value[1].ToLower();

                    if (!varianten.ContainsKey(rec.Value[3].ToLower()))
                        varianten.Add(rec.Value[3].ToLower(), rec.Value[1].ToLower());
                    else
                        varianten[rec.Value[3].ToLower()] = varianten[rec.Value[3].ToLower()] + "\\|\\" + rec.Value[1].ToLower();

                    if (!varianten.ContainsKey(rec.Value[4].ToLower()))
                        varianten.Add(rec.Value[4].ToLower(), rec.Value[1].ToLower());
                    else
                        varianten[rec.Value[4].ToLower()] = varianten[rec.Value[4].ToLower()] + "\\|\\" + rec.Value[1].ToLower();
                }
            }

            // Only column 0 of each category row is listed. The new-category item is added last,
            // so with zero rows it becomes index 0.
            for (int i = 0; i < DB.categories.GetLength(0); i++)
                lstCategory.Items.Add(DB.categories[i, 0]);

            lstCategory.Items.Add(DB.sprache["itemNewcategory"]);
            // Selecting index 0 raises SelectedIndexChanged, which shows txtCategory when that
            // index holds the new-category item.
            lstCategory.SelectedIndex = 0;

            lstCategory.Focus();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Validates in order: empty fields (msgEmpty), then any two of the four answers equal
        /// ignoring case and surrounding spaces (msgEqual), then QuestionAdd. Only a true result
        /// from QuestionAdd leads to the msgNext question.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // DB.player is called with "warning", false, true before any of the checks run.
            DB.player("warning", false, true);

            // The category box counts only while it is visible. Any input that is empty after
            // trimming stops the add here.
            if ((txtCategory.Visible && txtCategory.Text.Trim().Length == 0) || txtQuestion.Text.Trim().Length == 0 || txtAnswer.Text.Trim().Length == 0 ||
                txtVariant1.Text.Trim().Length == 0 || txtVariant2.Text.Trim().Length == 0 || txtVariant3.Text.Trim().Length == 0)
                MessageBox.Show(DB.sprache["msgEmpty"], DB.sprache["lblWarning"]);
            else
                if (txtAnswer.Text.ToLower().Trim().Equals(txtVariant1.Text.ToLower().Trim()) ||
                    txtAnswer.Text.ToLower().Trim().Equals(txtVariant2.Text.ToLower().Trim()) ||
                    txtAnswer.Text.ToLower().Trim().Equals(txtVariant3.Text.ToLower().Trim()) ||
                    txtVariant1.Text.ToLower().Trim().Equals(txtVariant2.Text.ToLower().Trim()) ||
                    txtVariant1.Text.ToLower().Trim().Equals(txtVariant3.Text.ToLower().Trim()) ||
                    txtVariant3.Text.ToLower().Trim().Equals(txtVariant2.Text.ToLower().Trim()))
                    MessageBox.Show(DB.sprache["msgEqual"], DB.sprache["lblWarning"]);
                else
                    if (QuestionAdd())
                    {
                        DialogResult result = MessageBox.Show(DB.sprache["msgNext"], DB.sprache["lblWarning"],
                                                              MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                                              MessageBoxDefaultButton.Button1);
                        // Yes keeps the form open for another entry, whose inputs QuestionAdd has
                        // already cleared. No restarts the whole application.
                        if (result == DialogResult.Yes)
                            lstCategory.Focus();
                        else
                            Application.Restart();
                    }
        }

        private void lstCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The match is by text, so any list item whose text equals the new-category caption
            // shows the box.
            if (lstCategory.Text.Equals(DB.sprache["itemNewcategory"]))
            {
                txtCategory.Visible = true;
                txtCategory.Clear();
                txtCategory.SelectionStart = 1;
                txtCategory.Focus();
            }
            else
                txtCategory.Visible = false;
        }

        /// <summary>
        /// Returns false when a duplicate is refused or a warning list is shown. Returns true after
        /// the save, upload and reset steps have run, whether or not the save succeeded.
        /// </summary>
        private Boolean QuestionAdd()
        {
            //Проверка вопроса на двойки

            String category = (txtCategory.Visible ? txtCategory.Text.Trim() : lstCategory.Text.Trim());
            Int32 counter = 1;
            String question = txtQuestion.Text.Trim();

            // The duplicate checks run only for a question already in fragen; a new question goes
            // straight to the save.
            if (fragen.ContainsKey(question.ToLower()))
            {
                String answers = fragen[question.ToLower()];
                String[] doubleA = null;

                // One stored answer has no separator and becomes a one-element array. A stored
                // text that contains the separator itself is split into extra parts.
                if (answers.Contains("\\|\\"))
                    doubleA = answers.Split(new string[] { "\\|\\" }, StringSplitOptions.RemoveEmptyEntries);
                else
                    doubleA = new String[] { answers };

                //Проверка на дублированные ответы
                // A list that is not shown is made again; one that is shown stays as it is.
                if (!txtAnswer2.Visible)
                    txtAnswer2.Clear();
                foreach (String value in doubleA)
                {
                    // Stored values are already lowercase, so this compares the typed answer
                    // ignoring case. A match with any stored answer refuses the entry outright.
                    if (value.ToLower() == txtAnswer.Text.ToLower().Trim())
                    {
                        MessageBox.Show(DB.sprache["msgDouble"], DB.sprache["lblWarning"]);
                        return false;
                    }
                    else if (!txtAnswer2.Visible)
                        txtAnswer2.Text += "\r\n" + counter++ + ". " + value;
                }

                // Runs only when the question already has two or more answers and neither list is
                // visible. With a single stored answer that differs, the code moves on to the
                // question check.
                if (doubleA.Length > 1 && !txtAnswer2.Visible && !txtQuestion2.Visible)
                {
                    String text = String.Empty;
                    // counter ends one past the last number: three values leave it at 4, so it
                    // drops to 3.
                    counter--;

                    if (DB.sprache["lang"].Equals("de"))
                    {
                        String label = (counter > 1 ? DB.sprache["lblAnswer"] + "en" : DB.sprache["lblAnswer"]);
                        text = String.Format(DB.sprache["msgDouble2"], question, counter, label);
                    }
                    else
                        if (DB.sprache["lang"].Equals("ru"))
                        {
                            String label = String.Empty;

                            // Russian endings: 1 takes the bare word, 2 to 4 add "а", and 5 or
                            // more add "ов". For example, 3 answers give lblAnswer + "а".
                            if (counter == 1)
                                label = DB.sprache["lblAnswer"];
                            else
                                if (counter < 5)
                                    label = DB.sprache["lblAnswer"] + "а";
                                else
                                    label = DB.sprache["lblAnswer"] + "ов";

                            text = String.Format(DB.sprache["msgDouble2"], question, counter, label);
                        }
                        else
                        {
                            String label = (counter > 1 ? DB.sprache["lblAnswer"] + "s" : DB.sprache["lblAnswer"]);
                            text = String.Format(DB.sprache["msgDouble2"], question, counter, label);
                        }

                    // The heading goes above the numbered list, and Trim drops the leading line
                    // break of item 1.
                    txtAnswer2.Text = text + "\r\n" + txtAnswer2.Text.Trim();
                    txtAnswer2.Visible = true;
                    txtAnswer2.SelectionStart = 0;
                    txtAnswer2.Focus();

                    counter = 1;
                    // Returning false stops the save. The next press finds txtAnswer2 visible and
                    // skips this block.
                    return false;
                }

                //Проверка на дублированные вопросы
                if (antworten.ContainsKey(txtAnswer.Text.ToLower().Trim()) &&
                    antworten[txtAnswer.Text.ToLower().Trim()].Contains("\\|\\") && !txtQuestion2.Visible)
                {
                    counter = 1;
                    // Reached only when the typed answer belongs to two or more stored questions
                    // and txtQuestion2 is hidden. The numbered list is appended to txtQuestion2's
                    // current text.
                    String[] doubleQ = antworten[txtAnswer.Text.ToLower().Trim()].Split(new string[] { "\\|\\" }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (String value in doubleQ)
                        txtQuestion2.Text += "\r\n" + counter++ + ". " + value;

                    String text = String.Empty;
                    counter--;

                    if (DB.sprache["lang"].Equals("de"))
                    {
                        String label = (counter > 1 ? DB.sprache["lblQuestion"] + "n" : DB.sprache["lblQuestion"]);
                        text = String.Format(DB.sprache["msgDouble3"], txtAnswer.Text.Trim(), counter, label);
                    }
                    else
                        if (DB.sprache["lang"].Equals("ru"))
                        {
                            String label = String.Empty;

                            // Russian uses the bare word for 1 and adds "ов" for any larger count.
                            if (counter == 1)
                                label = DB.sprache["lblQuestion"];
                            else
                                label = DB.sprache["lblQuestion"] + "ов";

                            text = String.Format(DB.sprache["msgDouble3"], txtAnswer.Text.Trim(), counter, label);
                        }
                        else
                        {
                            String label = (counter > 1 ? DB.sprache["lblQuestion"] + "s" : DB.sprache["lblQuestion"]);
                            text = String.Format(DB.sprache["msgDouble3"], txtAnswer.Text.Trim(), counter, label);
                        }

                    txtQuestion2.Text = text + "\r\n" + txtQuestion2.Text.Trim();
                    txtQuestion2.Visible = true;
                    // Hiding txtAnswer2 does not bring back the answer warning on the next press,
                    // because that block also needs txtQuestion2 to be hidden.
                    txtAnswer2.Visible = false;
                    txtQuestion2.SelectionStart = 0;
                    txtQuestion2.Focus();

                    // The next press, with txtQuestion2 visible, passes both checks and reaches
                    // the save.
                    return false;
                }
            }

            //Запись в базу
            try
            {
                XmlDocument xDocument = new XmlDocument();

                if (File.Exists(DB.titel + ".xml"))
                    xDocument.Load(DB.titel.ToLower() + ".xml");

                XmlElement root = null;

                // A new file gets an XML declaration, then a games element holding one game
                // element that will take the entry. Because the document is still empty, the
                // declaration goes first.
                if (!File.Exists(DB.titel + ".xml"))
                {
                    XmlDeclaration xDec = xDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement xGames = xDocument.DocumentElement;
                    xDocument.InsertBefore(xDec, xGames);
                    XmlElement xGames1 = xDocument.CreateElement(string.Empty, "games", string.Empty);
                    xDocument.AppendChild(xGames1);
                    root = xDocument.CreateElement(string.Empty, "game", string.Empty);
                    xGames1.AppendChild(root);
                }

                //<id int="add">
                XmlElement id = xDocument.CreateElement("id");
                // Saved entries carry int="add", while the uploaded copy below carries int="off".
                id.SetAttribute("int", "add");

                //<category>Категория</category>
                XmlElement xcategory = xDocument.CreateElement("category");
                xcategory.InnerText = (txtCategory.Visible ? txtCategory.Text.Trim() : lstCategory.Text);

                //<question>Вопрос</question>
                XmlElement xquestion = xDocument.CreateElement("question");
                xquestion.InnerText = txtQuestion.Text.Trim();

                //<answer>Правильный ответ</answer>
                XmlElement xanswer = xDocument.CreateElement("answer");
                xanswer.InnerText = txtAnswer.Text.Trim();

                //<variant_a>ответ 1</variant_a>
                XmlElement variant_a = xDocument.CreateElement("variant_a");
                variant_a.InnerText = txtVariant1.Text.Trim();

                //<variant_b>ответ 2</variant_b>
                XmlElement variant_b = xDocument.CreateElement("variant_b");
                variant_b.InnerText = txtVariant2.Text.Trim();

                //<variant_c>ответ 3</variant_c>
                XmlElement variant_c = xDocument.CreateElement("variant_c");
                variant_c.InnerText = txtVariant3.Text.Trim();

                id.AppendChild(xcategory);
                id.AppendChild(xquestion);
                id.AppendChild(xanswer);
                id.AppendChild(variant_a);
                id.AppendChild(variant_b);
                id.AppendChild(variant_c);

                if (File.Exists(DB.titel.ToLower() + ".xml"))
                {
                    // In an existing file the entry goes right after the last child element of any
                    // games/game, which puts it at the end of the last game.
                    XmlNodeList nodes = xDocument.SelectNodes("games/game/*");
                    XmlNode node = nodes[nodes.Count - 1];
                    node.ParentNode.InsertAfter(id, node);
                }
                else
                    root.AppendChild(id);

                xDocument.Save(DB.titel.ToLower() + ".xml");

                // The saved entry counts in the duplicate checks of the next one.
                String answer = xanswer.InnerText.ToLower();
                fragen[question.ToLower()] = fragen.ContainsKey(question.ToLower()) ? fragen[question.ToLower()] + "\\|\\" + answer : answer;
                antworten[answer] = antworten.ContainsKey(answer) ? antworten[answer] + "\\|\\" + question.ToLower() : question.ToLower();
            }
            catch (Exception ex)
            {
                // A failed save is reported and appended to a UTF-8 .log file, if that can be
                // written. The upload and the form reset still run afterwards.
                MessageBox.Show(String.Format(DB.sprache["msgError"], DB.titel), DB.sprache["lblWarning"]);
                try
                {
                    // Opened in append mode, so earlier log blocks are kept and each failure adds
                    // one block between the begin and end markers.
                    using (StreamWriter streamer = new StreamWriter(DB.titel.ToLower() + ".log", true, Encoding.UTF8))
                    {
                        streamer.WriteLine(DateTime.Now);
                        streamer.WriteLine("***begin***");
                        streamer.WriteLine("Version: " + Application.ProductVersion);
                        streamer.WriteLine(this.Text);
                        streamer.WriteLine("Error:");
                        streamer.WriteLine(ex.Message);
                        streamer.WriteLine("***end***");
                    }
                }
                catch { }
            }

            try
            {
                WebClient browser = new WebClient();
                browser.Encoding = Encoding.UTF8;

                StringBuilder value = new StringBuilder();
                value.AppendLine("<id int=\"off\">");
                // Each field is XML-escaped before it goes into the fragment, and the whole
                // fragment is URL-escaped once. This way markup characters and & in user text
                // survive both steps.
                value.AppendLine("<category>" + System.Security.SecurityElement.Escape(category) + "</category>");
                value.AppendLine("<question>" + System.Security.SecurityElement.Escape(txtQuestion.Text.Trim()) + "</question>");
                value.AppendLine("<answer>" + System.Security.SecurityElement.Escape(txtAnswer.Text.Trim()) + "</answer>");
                value.AppendLine("<variant_a>" + System.Security.SecurityElement.Escape(txtVariant1.Text.Trim()) + "</variant_a>");
                value.AppendLine("<variant_b>" + System.Security.SecurityElement.Escape(txtVariant2.Text.Trim()) + "</variant_b>");
                value.AppendLine("<variant_c>" + System.Security.SecurityElement.Escape(txtVariant3.Text.Trim()) + "</variant_c>");
                value.AppendLine("</id>");

                string encoded = Uri.EscapeDataString(value.ToString());
                // Both uploads are GET requests with the fragment in the query string. Their
                // replies are ignored, and any failure is swallowed by the empty catch.
                browser.DownloadString(DB.url + "add.php?lng=" + DB.sprache["lang"] + "&id=" + encoded);
                browser.DownloadString(DB.url + "mail.php?from=support@quiz.example&name=classiq&bf=Frage hinzufügen&msg=" + encoded);
            }
            catch
            { }

            // Inputs and both lists are reset. Setting SelectedIndex to 0 fires
            // SelectedIndexChanged again, which hides or shows txtCategory for that item.
            txtCategory.Clear();
            txtCategory.Visible = false;
            lstCategory.SelectedIndex = 0;
            txtQuestion.Clear();
            txtQuestion2.Clear();
            txtQuestion2.Visible = false;
            txtAnswer.Clear();
            txtAnswer2.Clear();
            txtAnswer2.Visible = false;
            txtVariant1.Clear();
            txtVariant2.Clear();
            txtVariant3.Clear();

            return true;
        }
    }
}
