/*
 * Runs one quiz game session on a set of WinForms controls that it picks out by name. DBCheck
 * loads settings.ini, or creates it after asking for a view style, and fills the language table in
 * sprache, which nearly every other method indexes, so it has to run first. _all reads question
 * XML into all, and _categories builds the category list and its number ranges. bingo restores a
 * saved unfinished game from the zip "<titel>.dat", and Gameclosing writes that file. labels
 * switches the screen between start, question and end stages, and statistic and Rating_Register
 * exchange rating records with the web server at url.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using System.Media;
using System.Resources;
using System.Text.RegularExpressions;
using System.Globalization;
using Ionic.Zip;

namespace zalvinia
{
    public class start
    {
        /// <summary>
        /// Source of the embedded language tables and of the zipped resource read by _stream.
        /// </summary>
        public Assembly _Assembly = Assembly.GetExecutingAssembly();
        /// <summary>
        /// Shared by DBCheck and _all. Each Load replaces whatever the document held before.
        /// </summary>
        public XmlDocument xdoc = new XmlDocument();
        /// <summary>
        /// Base name of the save file "&lt;titel&gt;.dat". The full constructor overwrites it.
        /// </summary>
        public string titel = (Application.ProductName);
        /// <summary>
        /// Base address for the version, rang, rang.php and upd.php requests and for the program
        /// download.
        /// </summary>
        public string url = "http://programs.example/myprogs/classiq/";

        /// <summary>
        /// Category name mapped to (question number to [question, answer, variant_a, variant_b,
        /// variant_c]). Being a SortedList, keys are in name order, and _categories relies on that
        /// order to line up with lstCategory items.
        /// </summary>
        public SortedList<string, Dictionary<int, string[]>> all = new SortedList<string, Dictionary<int, string[]>>();
        /// <summary>
        /// Text table from Read_Lngfile. Its "lang" entry is the language code used in resource
        /// names and server paths.
        /// </summary>
        public Dictionary<string, string> sprache;
        /// <summary>
        /// Numbers of the questions asked so far in this game, in the order asked. Gameclosing
        /// saves them as q1..qn.
        /// </summary>
        public List<int> tmpBingo;
        /// <summary>
        /// Numbers of questions whose XML element carries int="on".
        /// </summary>
        public List<int> inet = new List<int>();
        /// <summary>
        /// Question numbers restored from the save's "null" section, written back unchanged by
        /// Gameclosing.
        /// </summary>
        public List<int> fQuestions;
        /// <summary>
        /// One row per category: [name, remaining count, first question number, last question
        /// number].
        /// </summary>
        public string[,] categories = null;

        public int limit = 0;
        public int max;
        /// <summary>
        /// Round index inside the game. It is saved as "round" and used with _runde to count
        /// finished rounds.
        /// </summary>
        public int _versuch = 0;
        /// <summary>
        /// Questions per round. It is saved as "questions".
        /// </summary>
        public int _runde = 10;
        public int change_question = 0;
        public int total_money = 0;
        /// <summary>
        /// 0 while the error help is still unused. labels shows btnError only in that case.
        /// </summary>
        public int buttonError = 0;

        /// <summary>
        /// Whether the 50/50 and question-change helps are still available. They are restored from
        /// the "tip50" and "qchange" save entries.
        /// </summary>
        public bool btnShanti_visible = true;
        public bool btnQuestion_visible = true;
        public bool restore = false;
        
        /// <summary>
        /// Index of the checked category item, selected again when the start screen is shown.
        /// </summary>
        public int lstIndex = 0;
        public int version = 0;
        /// <summary>
        /// Answer layout: "keys", "normal" or "textbox". It is read from settings or chosen in
        /// KeysOrTextbox.
        /// </summary>
        public string _view = "keys";
        public bool repeats = false;
        public bool setini = false;
        /// <summary>
        /// True while a question screen is shown and false after the end screen. Gameclosing only
        /// offers to save when it is true.
        /// </summary>
        public bool _save = false;
        public bool sound = false;
        public bool sound2 = false;
        /// <summary>
        /// Toggled by PlayStop. While it is set, player loops the chosen sound.
        /// </summary>
        public bool _playstop = false;
        public bool update = false;
        public bool money = true;
        public TimeSpan timeTotal;
        public DateTime timeNow;
        public DateTime timeStart;
        /// <summary>
        /// Current sound player. player stops it before creating the next one.
        /// </summary>
        public SoundPlayer pl = null;
        /// <summary>
        /// Cancellation is enabled so download and Gameclosing can call CancelAsync. Its DoWork
        /// only plays the "update" sound.
        /// </summary>
        public BackgroundWorker BGWorker = new BackgroundWorker() { WorkerSupportsCancellation = true };
        /// <summary>
        /// Raw record read from class.iq by statistic.
        /// </summary>
        public string iq = "";
        /// <summary>
        /// Divisor for fixed rating: every 5 correct answers give one fixed point, so 12 correct
        /// give 2.
        /// </summary>
        public int hardIq = 5;
        /// <summary>
        /// "correct|wrong" counts from this game that were already sent to the server, so statistic
        /// only counts what was added since.
        /// </summary>
        public string iq2 = "";
        /// <summary>
        /// Question text mapped to [answer, variant], restored from and saved to the save's details
        /// section.
        /// </summary>
        public Dictionary<string, string[]> details;

        /// <summary>
        /// Filled by Rating_Register from the server list: names holds lower-cased first fields of
        /// normal lines, and nameX maps lines starting with '|' by their second field.
        /// </summary>
        public List<string> names = null;
        public Dictionary<string, string> nameX = null;

        public Button btnA = null;
        public Button btnB = null;
        public Button btnC = null;
        public Button btnD = null;

        public TextBox txtA = null;
        public TextBox txtB = null;
        public TextBox txtC = null;
        public TextBox txtD = null;

        private Button btnNext = null;
        private Button btnReport = null;
        private Button btnRang = null;
        private Button btnStart = null;
        public  Button btnError = null;
        public  Button btnShanti = null;
        private Button btnQuestion = null;

        private Label lblCategory = null;
        public Label lblResult = null;
        public Label lblQuestion = null;

        public ListView lstCategory = null;

        public TextBox txtQuestion = null;
        public TextBox txtResult = null;

        /// <summary>
        /// Chains to this() so the DoWork handler is attached. Controls are matched by Name in the
        /// two collections. Unmatched fields stay null, and a control whose name matches but whose
        /// type differs throws InvalidCastException.
        /// </summary>
        public start(System.Windows.Forms.Control.ControlCollection flp, System.Windows.Forms.Control.ControlCollection tlp, string _titel, Dictionary<string, string> _sprache, SortedList<string, Dictionary<int, string[]>> _all, string[,] _categories, bool _sound, bool _sound2) : this()
        {
            foreach (Control c in tlp)
            {
                switch (c.Name)
                {
                    case "txtA": txtA = (TextBox)c; break;
                    case "txtB": txtB = (TextBox)c; break;
                    case "txtC": txtC = (TextBox)c; break;
                    case "txtD": txtD = (TextBox)c; break;
                    case "btnA": btnA = (Button)c; break;
                    case "btnB": btnB = (Button)c; break;
                    case "btnC": btnC = (Button)c; break;
                    case "btnD": btnD = (Button)c; break;
                    case "lblCategory": lblCategory = (Label)c; break;
                    case "lblResult": lblResult = (Label)c; break;
                    case "lblQuestion": lblQuestion = (Label)c; break;
                    case "lstCategory": lstCategory = (ListView)c; break;
                    case "txtQuestion": txtQuestion = (TextBox)c; break;
                    case "txtResult": txtResult = (TextBox)c; break;
                    case "btnShanti": btnShanti = (Button)c; break;
                    case "btnQuestion": btnQuestion = (Button)c; break;
                    case "btnError": btnError = (Button)c; break;                   
                }
            }
            foreach (Control c in flp)
            {
                switch (c.Name)
                {
                    //Buttons
                    case "btnNext": btnNext = (Button)c; break;
                    case "btnReport": btnReport = (Button)c; break;
                    case "btnRang": btnRang = (Button)c; break;
                    case "btnStart": btnStart = (Button)c; break;
                }
            }

            // Argument values replace the field initialisers, so the title, language table,
            // question data and sound flags come from the caller.
            titel = _titel;
            sprache = _sprache;
            all = _all;
            categories = _categories;
            sound = _sound;
            sound2 = _sound2;
        }

        public start()
        {
            // Attached once per instance. Every later RunWorkerAsync plays the update sound
            // through this handler.
            BGWorker.DoWork += BGW_DoWork;
        }

        /// <summary>
        /// Проверяем наличие файла настроек "settings.ini", если файл не обнаружен, создаем новый.
        /// </summary>
        public bool DBCheck()
        {
            // Without a settings file, the language comes from the current culture, and
            // Read_Lngfile maps anything but ru or de to en. The user then picks a view. pflicht
            // fills the game-sounds slot, so game sounds start on only for the "normal" view:
            // "keys" writes gamesounds no, repeats no, limit 0, round 10, sounds yes, update yes,
            // money yes.
            if (!File.Exists("settings.ini"))
            {
                Read_Lngfile(CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
                string view = KeysOrTextbox().Trim().ToLower();
                string pflicht = "yes";
                if(!view.Equals("normal"))pflicht = "no";
                ini_create(sprache["lang"], view, pflicht, "no", "0", "10", "yes", "yes", "yes");
            }
            // Reads each child of classiq/settings, which is the "set" element written by
            // ini_create. A missing element makes the indexer return null, and a bad number makes
            // Parse throw. Either case is caught, keeps the field's current value and sets setini.
            xdoc.Load("settings.ini");
            foreach (XmlNode x in xdoc.SelectNodes("classiq/settings/*"))
            {
                try { Read_Lngfile(x["language"].InnerText.ToLower()); }
                catch { setini = true; }
                try { _view = x["view"].InnerText.ToLower(); }
                catch { setini = true; _view = KeysOrTextbox().ToLower(); }
                // Defaults differ by element: repeats and money count as on unless the text is
                // exactly "no", while gamesounds, sounds and update count as on only when the text
                // is "yes".
                try { repeats = !x["repeats"].InnerText.ToLower().Equals("no"); }
                catch { setini = true; }
                try { limit = int.Parse(x["limit"].InnerText); }
                catch { setini = true; }
                try { _runde = int.Parse(x["round"].InnerText); }
                catch { setini = true; }
                try { sound2 = x["gamesounds"].InnerText.ToLower().Equals("yes"); }
                catch { setini = true; }
                try { sound = x["sounds"].InnerText.ToLower().Equals("yes"); }
                catch { setini = true; }
                try { update = x["update"].InnerText.ToLower().Equals("yes"); }
                catch { setini = true; }
                try { money = !x["money"].InnerText.ToLower().Equals("no"); }
                catch { setini = true; }
            }
            // Rewrites settings.ini with the values now in memory, so missing or unreadable
            // elements are filled in. sound2 goes to the game-sounds slot and sound to the sounds
            // slot, following ini_create's parameter order.
            if (setini) ini_create(sprache["lang"], _view, sound2 ? "yes" : "no", repeats ? "yes" : "no", limit.ToString(), _runde.ToString(), sound ? "yes" : "no", update ? "yes" : "no", money ? "yes" : "no");
            return true;
        }

        /// <summary>
        /// Проверяем наличие обновления
        /// </summary>
        public bool check_update(bool _update, string stop="no")
        {
            // Update checking off means no network access and a result of true.
            if (!_update) return true;
            try
            {
                // stop "no" marks the silent startup check, which plays the update sound in the
                // background. Any other value gives a different prompt text and lets download
                // return false.
                if (stop.Equals("no"))BGWorker.RunWorkerAsync();
                if(_update)
                {
                    //скачиваем файл
                    WebClient web = new WebClient();
                    //читаем
                    var match = Regex.Match(web.DownloadString(url + sprache["lang"] + "/version").Trim(), "(\\d+\\.)(.*)");
                    //сравниваем версии по частям: 1.10 новее, чем 1.9
                    Version version_fromServer = new Version(match.Value);
                    //читаем версию программы из свойств
                    var m = Regex.Match(Application.ProductVersion, "(\\d+\\.)(.*)");
                    // The regex keeps text from the first "digits and dot" onward, so a reply like
                    // "v2.3" becomes "2.3". Text that Version cannot parse throws, and the empty
                    // catch turns that into true.
                    Version version_fromProgramm = new Version(m.Value);
                    // Only a strictly newer server version leads to a download. Its result is
                    // passed up, and is false only when the user declines with stop "yes".
                    if (version_fromProgramm < version_fromServer) return download(stop.Equals("no") ? sprache["msgNewProgram"] : sprache["msgNewProgram2"], url + "classiq.exe", stop);
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Открытие ресурса указанного файла.
        /// </summary>
        /// <param name="file">файл</param>
        /// <param name="isRessource">из ресурсов сборки или из файла</param>
        /// <returns></returns>
        public Stream _stream(string file,bool isRessource)
        {
            // Returns one zip entry, named by file, as a MemoryStream rewound to position 0. The
            // caller owns the stream.
            MemoryStream _stream = new MemoryStream();
            Stream s = _Assembly.GetManifestResourceStream("zalvinia." + sprache["lang"] + ".dll");
            // On disk, "class.iq" is read from the file of the same name, and every other entry
            // comes from the save file "<titel>.dat".
            string _file = (file.Equals("class.iq")) ? file : titel + ".dat";
            // isRessource reads from the zip embedded as "zalvinia.<lang>.dll", which depends on
            // sprache["lang"] already being set.
            if (isRessource)
            {
                using (ZipFile dl = ZipFile.Read(s)){
                    dl.Password = "ZIP_PASSWORD";
                    dl[file].Extract(_stream);    
                }
                
            }
            else
            {
                using (ZipFile game = ZipFile.Read(_file)) { game.Password = "ZIP_PASSWORD"; game[file].Extract(_stream); }
            }
            // Extract leaves the position at the end, so without this rewind readers would see an
            // empty stream.
            _stream.Seek(0, SeekOrigin.Begin);
            return _stream;
        }

        /// <summary>
        /// Read the sets from a file. This file can contain any number of questions and answers.
        /// </summary>
        /// <param name="stream">In the beginning of the loading A stream file or empty if file in not stream.</param>
        /// <param name="file">If stream is not found, we try to open the file.</param>
        public void _all(Stream stream, string file)
        {
            // A null stream means the XML is loaded from the path in file.
            if (stream == null) xdoc.Load(file);
            else xdoc.Load(stream);
            // Each child of a games/game element must have category, question, answer and
            // variant_a..c. A missing one makes the indexer return null and throws out of this
            // method.
            foreach (XmlNode x in xdoc.SelectNodes("games/game/*"))
            {
                if (!all.ContainsKey(x["category"].InnerText)) all.Add(x["category"].InnerText, new Dictionary<int, string[]>());
                // Question numbers come from ++max, not from the XML, so numbering continues
                // across calls. For example, two files of 3 questions give numbers 1–3 and 4–6.
                all[x["category"].InnerText].Add(++max, new string[] { x["question"].InnerText, x["answer"].InnerText, x["variant_a"].InnerText, x["variant_b"].InnerText, x["variant_c"].InnerText });
                // An element without an int attribute throws inside the try and is skipped. Only
                // the value "on", trimmed and in any case, marks a question.
                try{if (!inet.Contains(max) && x.Attributes["int"].Value.Trim().ToLower().Equals("on")) inet.Add(max);}catch { }
            }
        }

        /// <summary>
        /// Outputs the categories from "all" to list.
        /// </summary>
        public string[,] _categories()
        {
            // Rebuilds categories from scratch. Item 0 of the list is the "all categories" entry,
            // so list item i+1 matches row i, and bingo uses that c-1 mapping.
            categories = new string[all.Count,4];
            lstCategory.Items.Add(sprache["itemAllcategories"]);
            for (int i = 0; i < all.Count; i++)
            {
                lstCategory.Items.Add(all.Keys[i]);
                categories[i, 0] = all.Keys[i];
                categories[i, 1] = all.Values[i].Count.ToString();
                // Columns 2 and 3 are the first and last keys in the dictionary's enumeration
                // order. For a category holding questions 4, 5 and 6 the row is ["name", "3", "4",
                // "6"].
                categories[i, 2] = all.Values[i].Keys.ElementAt(0).ToString();
                categories[i, 3] = all.Values[i].Keys.ElementAt(all.Values[i].Count-1).ToString();
            }
            return categories;
        }

        /// <summary>
        /// Same rows as _categories without touching the list view, for when the list is already
        /// filled.
        /// </summary>
        public string[,] categories2()
        {
            categories = new string[all.Count, 4];
            for (int i = 0; i < all.Count; i++)
            {
                categories[i, 0] = all.Keys[i];
                categories[i, 1] = all.Values[i].Count.ToString();
                categories[i, 2] = all.Values[i].Keys.ElementAt(0).ToString();
                categories[i, 3] = all.Values[i].Keys.ElementAt(all.Values[i].Count - 1).ToString();
            }
            return categories;
        }

        /// <summary>
        /// Let's see if the game that was abandoned by us.
        /// </summary>
        /// <returns>Returns the continuation of the game. True - if the game is found. False - if the game is not found. </returns>
        public bool bingo()
        {
            // Returns true only when a save file exists and its common section was read. In that
            // case tmpBingo, details, fQuestions and many counters are overwritten. Note that
            // tmpBingo is reset even when no save exists.
            bool result = false;
            tmpBingo = new List<int>();
            if (File.Exists(titel + ".dat"))
            {
                Stream s = _stream("continue.xml",false);
                XmlDocument xd = new XmlDocument();
                xd.Load(s);
                // Takes the first child of each section (pos, num, id, id as Gameclosing writes
                // them). A file missing a section throws out of this method.
                XmlNode common = xd.SelectNodes("games/common/*")[0];
                XmlNode game = xd.SelectNodes("games/game/*")[0];
                XmlNode detailsNode = xd.SelectNodes("games/details/*")[0];
                XmlNode nullq = xd.SelectNodes("games/null/*")[0];
                for (int i = 0; i < common.ChildNodes.Count; i++)
                {
                    string name = common.ChildNodes[i].Name;
                    string val = common.ChildNodes[i].InnerText;
                    // Entries named category, category1, category2 and so on re-check the saved
                    // categories. lstIndex ends up as the first checked index.
                    if (name.Contains("category"))
                    {
                        try
                        {
                            // When no item has that text, FindItemWithText returns null and
                            // setting Checked throws, which leads to the catch below.
                            lstCategory.FindItemWithText(val).Checked = true;
                            lstIndex = lstCategory.CheckedIndices[0];
                            lstCategory.Items[lstIndex].Checked = true;
                        }
                        catch
                        {
                            if (sound) player("warning", false, true);
                            MessageBox.Show(sprache["msgCategory"]);
                            // The unreadable save is moved aside, not deleted. With two .bac files
                            // already in the startup folder the name becomes "<titel>_2.bac".
                            string[] q = Directory.GetFiles(Application.StartupPath, "*.bac");
                            if (q.Length == 0) File.Move(titel + ".dat", titel + ".bac");
                            else File.Move(titel + ".dat", titel + "_" + q.Length +".bac");
                            return false;
                        }
                    } else if (name.Equals("result")) txtResult.Text = val;
                    else if (name.Equals("questions")) { try { _runde = int.Parse(val); } catch { } }
                    else if (name.Equals("gametime")) { try { timeStart = Convert.ToDateTime(val); } catch { } }
                    else if (name.Equals("totaltime")) { try { timeTotal = TimeSpan.Parse(val); } catch { } }
                    else if (name.Equals("limit")) { try { limit = int.Parse(val); } catch { } }
                    else if (name.Equals("repeats")) { try { repeats = val.ToLower().Equals("yes"); } catch { } }
                    else if (name.Equals("error")) { try { buttonError = int.Parse(val.ToLower()); } catch { } }
                    else if (name.Equals("tip50")) { try { btnShanti_visible = val.ToLower().Equals("yes"); } catch { } }
                    else if (name.Equals("qchange")) { try { btnQuestion_visible = val.ToLower().Equals("yes"); } catch { } }
                    else if (name.Equals("rating")) { try { mainform.runrang = val.ToLower().Equals("yes"); } catch { } }
                    else if (name.Equals("iq")) { try { iq2 = val; } catch { } }
                    else if (name.Equals("totalmoney")) { try { total_money = int.Parse(val); } catch { } }
                    else if (name.Equals("qnumber")) { try { change_question = int.Parse(val); } catch { } }
                    else if (name.Equals("round")) { try { _versuch = int.Parse(val); } catch { } }
                }
                // From here on the game is treated as restored, whatever the sections below
                // contain.
                result = true;
                // Each distinct numeric entry is re-added to tmpBingo and lowers the remaining
                // count of the category whose number range contains it. For example, with row
                // ["History", "10", "1", "10"], restoring 3 leaves "9".
                for (int i = 0; i < game.ChildNodes.Count; i++)
                {
                    string val = game.ChildNodes[i].InnerText;
                    int v;
                    if (int.TryParse(val, out v) && !tmpBingo.Contains(v))
                    {
                        tmpBingo.Add(v);
                        // With "all categories" checked every row is searched. Otherwise only the
                        // checked items are searched, shifted by one for the extra first item.
                        if (lstCategory.CheckedIndices[0] == 0)
                        {
                            for (int j = 0; j < categories.GetLength(0); j++)
                            {
                                if (int.Parse(categories[j, 2]) <= v && int.Parse(categories[j, 3]) >= v)
                                {
                                    categories[j, 1] = (int.Parse(categories[j, 1]) - 1).ToString();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (int c in lstCategory.CheckedIndices)
                            {
                                if (int.Parse(categories[c-1, 2]) <= v && int.Parse(categories[c-1, 3]) >= v)
                                {
                                    categories[c-1, 1] = (int.Parse(categories[c-1, 1]) - 1).ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
                details = new Dictionary<string, string[]>();
                // Details come in triples of question, answer and variant, as Gameclosing writes
                // them. A duplicate question text or a trailing incomplete triple throws, is
                // caught, and that triple is dropped.
                for (int i = 0; i < detailsNode.ChildNodes.Count; i+=3)
                {
                    try
                    {
                        string q = detailsNode.ChildNodes[i].InnerText;
                        string a = detailsNode.ChildNodes[i+1].InnerText;
                        string v = detailsNode.ChildNodes[i+2].InnerText;
                        details.Add(q, new string[]{a,v});
                    }
                    catch { }
                }
                fQuestions = new List<int>();
                for (int i = 0; i < nullq.ChildNodes.Count; i++)
                {
                    string val = nullq.ChildNodes[i].InnerText;
                    int v;
                    // Non-numeric and duplicate entries are skipped.
                    if(int.TryParse(val,out v) && !fQuestions.Contains(v))
                    {
                        fQuestions.Add(v);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Read language file. This is a selection check languages.
        /// </summary>
        public void Read_Lngfile(string lng)
        {
            // Replaces the whole table, so nothing from a previous language remains.
            sprache = new Dictionary<string, string>();
            // Only ru and de have their own resource. Every other code, including an empty one,
            // loads en.
            if (!lng.ToLower().Equals("ru") && !lng.ToLower().Equals("de")) lng = "en";
            Stream s = _Assembly.GetManifestResourceStream("zalvinia." + lng.ToLower());
            string line = string.Empty;
            StreamReader istream = new StreamReader(s);
            while (!istream.EndOfStream)
            {
                line = istream.ReadLine().Trim();
                // Each non-empty line is split on '='. For example, "btnStart=Start" gives key
                // btnStart and value "Start". Text after a second '=' is dropped, a line without
                // '=' throws IndexOutOfRangeException, and a repeated key throws
                // ArgumentException.
                if (line.Length > 0) sprache.Add(line.Split('=')[0], line.Split('=')[1]);
            }
            istream.Close();
        }

        /// <summary>
        /// Shows the controls for the given game stage.
        /// </summary>
        /// <param name="_pos">start - start screen<br>end - display results<br>otherwise - question</param>
        public void labels(string _pos)
        {
            //hide all
            btnRang.Visible = false;
            // Every control is hidden first, so each stage below only turns on its own set.
            // Captions are reloaded from sprache on each call.
            btnStart.Visible = false;
            btnNext.Visible = false;
            btnError.Visible = false;
            btnError.Text = sprache["btnError"];
            btnShanti.Visible = false;
            btnQuestion.Visible = false;
            btnQuestion.Text = sprache["btnQuestion"];
            btnNext.Visible = false;
            btnReport.Visible = false;
            lblQuestion.Visible = false;
            lblResult.Visible = false;
            lblCategory.Visible = false;
            lstCategory.Visible = false;
            txtQuestion.Visible = false;
            // The question box goes back to its small height. Only the "normal" question view
            // enlarges it again.
            txtQuestion.Height = 20;
            txtResult.Visible = false;
            btnA.Visible = false;
            btnB.Visible = false;
            btnC.Visible = false;
            btnD.Visible = false;
            txtA.Visible = false;
            txtB.Visible = false;
            txtC.Visible = false;
            txtD.Visible = false;
            txtQuestion.Multiline = true;
            
            if (_pos.Equals("start"))
            {
                // The start screen resets the per-game state. tmpBingo must already exist, which
                // bingo guarantees because it creates a new list.
                fQuestions = new List<int>();
                lblCategory.Text = sprache["lblCategory"] + ":";
                lblCategory.Visible = true;
                lstCategory.AccessibleName = sprache["lstCategory"];
                lstCategory.Visible = true;
                btnRang.Text = sprache["btnRang"];
                btnRang.Visible = true;
                btnStart.Text = sprache["btnStart"];
                btnStart.Visible = true;
                lstCategory.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                txtResult.Text ="0/0";
                lstCategory.Focus();
                if (sound) player("start", false, true);
                tmpBingo.Clear();
                details = new Dictionary<string, string[]>();
                _versuch = 0;
                total_money = 0;
                change_question = 0;
                // Selects the item remembered in lstIndex, which has to be a valid index into the
                // list.
                lstCategory.Items[lstIndex].Selected = true;
            }
            else if (_pos.Equals("end"))
            {
                // Clearing _save makes Gameclosing delete the save file instead of offering to
                // keep it.
                _save = false;
                DateTime _end = DateTime.Now;
                // Duration since timeStart was last set on a question screen, added to the running
                // total.
                TimeSpan _game = _end.Subtract(timeStart);
                timeTotal = timeTotal.Add(_game);
                string game = string.Empty;
                // After at least one finished round the summary shows the total time as well. In
                // both forms the score text is on the second line, which the question stage and
                // Gameclosing read back.
                if (_versuch > 0) game = string.Format("{0}: {1} {2}: {3}\r\n{4}", sprache["txtDurationNow"], _game.ToString("hh\\:mm\\:ss"), sprache["txtDurationTotal"], timeTotal.ToString("hh\\:mm\\:ss"), txtResult.Text);
                else game = string.Format("{0}: {1}\r\n{2}", sprache["txtDurationNow"], _game.ToString("hh\\:mm\\:ss"), txtResult.Text);

    
            

                // statistic first sends this game's result and returns [record, ratfin, ranking,
                // correct, fixed]. Any failure, including a failed server call, is caught below
                // and shows only the plain summary.
                if (mainform.runrang)
                {
                    try
                    {
                        string[] stat = statistic();
                        string rang = stat[0];
                        int rating = int.Parse(stat[1]);
                        int ratingF = int.Parse(stat[2]);
                        int yespoints = int.Parse(stat[3]);
                        string ratingFix = stat[4];
                        SortedList<int, SortedList<int, SortedList<int, List<string>>>> list = new SortedList<int, SortedList<int, SortedList<int, List<string>>>>();
                        WebClient wc = new WebClient();
                        wc.Encoding = Encoding.UTF8;
                        string txt;
                        try
                        {
                            txt = wc.DownloadString(url + sprache["lang"] + "/rang");
                            // Server lines starting with '|' and blank lines are skipped. The
                            // others are grouped by field 7 (ranking), then field 5 (points), then
                            // field 6 (games). A line that does not parse stops reading, but keeps
                            // what was grouped so far.
                            foreach (string s in txt.Split('\n'))
                            {
                                if (s.Trim().StartsWith("|")) continue;
                                if (s.Trim().Length == 0) continue;
                                string[] t = s.Split('|');
                                if (list.ContainsKey(int.Parse(t[7])))
                                {
                                    if (list[int.Parse(t[7])].ContainsKey(int.Parse(t[5])))
                                    {
                                        if (list[int.Parse(t[7])][int.Parse(t[5])].ContainsKey(int.Parse(t[6]))) list[int.Parse(t[7])][int.Parse(t[5])][int.Parse(t[6])].Add(s);
                                        else list[int.Parse(t[7])][int.Parse(t[5])].Add(int.Parse(t[6]), new List<string>() { s });
                                    }
                                    else list[int.Parse(t[7])].Add(int.Parse(t[5]), new SortedList<int, List<string>>() { { int.Parse(t[6]), new List<string>() { s } } });
                                }
                                else list.Add(int.Parse(t[7]), new SortedList<int, SortedList<int, List<string>>>() { { int.Parse(t[5]), new SortedList<int, List<string>>() { { int.Parse(t[6]), new List<string>() { s } } } } });
                            }
                        }
                        catch { }
                        StringBuilder stb = new StringBuilder();
                        stb.AppendLine(sprache["lblRang"] + ":");
                        // Walks every level from the highest key down. place = list.Count - i, so
                        // with rankings {3, 7, 12}, 12 gets place 1 and 7 gets place 2, and
                        // players with equal ranking share a place.
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            string place = (list.Count - i).ToString();
                            for (int x = list.Values[i].Count - 1; x >= 0; x--)
                            {
                                for (int y = list.Values[i].Values[x].Count - 1; y >= 0; y--)
                                {
                                    foreach (string s in list.Values[i].Values[x].Values[y])
                                    {
                                        string[] res = s.Split('|');
                                        string name = res[0];
                                        string points = res[5];
                                        string games = res[6];
                                        string rate = res[7];
                                        // Placeholders of msgRangAll: {0} place, {1} ranking, {2}
                                        // name, {3} points, {4} games.
                                        stb.AppendLine(string.Format(sprache["msgRangAll"],place,rate,name,points,games));
                                    }
                                }
                            }
                        }
                        txtResult.Text = game;
                        if (mainform.runrang)
                        {
                            txtResult.Text += string.Format("\r\n" + sprache["msgRang"]+"\r\n", rating, ratingF);
                            txtResult.Text += stb.ToString().Trim();
                        }
                        if (sound) player("yes", false, true);
                        // yespoints/hardIq is integer division, so the fixed-rating line appears
                        // only from 5 correct answers upward. 12 correct gives 2.
                        MessageBox.Show(string.Format(sprache["msgRang"] + (yespoints/hardIq>0 ? "\r\n" + sprache["msgRangFix"] : "") + "\r\n" + sprache["msgRang2"], rating, ratingF, yespoints/hardIq, ratingFix));
                    }
                    catch { txtResult.Text = game; }
                }
                else txtResult.Text = game;
                // In money mode without rating, each unused help (question change, 50/50, error)
                // adds half of money_for_answer. With 100 and all three unused the bonus is 150,
                // and 101 gives 50 per help.
                if (money && !mainform.runrang)
                {
                    int total_for_answer = (((btnQuestion_visible == true ? mainform.money_for_answer / 2 : 0) +
                                            (btnShanti_visible == true ? mainform.money_for_answer / 2 : 0) +
                                            (buttonError == 0 ? mainform.money_for_answer / 2 : 0)));
                    total_money += total_for_answer;
                    string Gamewin = string.Format(sprache["msgTip"], total_for_answer);
                    // The sign of the total picks the message and sound. A loss is shown as a
                    // positive amount.
                    if (total_money > 0)
                    {
                        if (sound) player("ausgabe", false, true);
                        MessageBox.Show(string.Format(sprache["msgMoneyYesEnd"], total_money) + (total_for_answer > 0 ? " " + Gamewin : ""));
                    }
                    else if (total_money < 0)
                    {
                        if (sound) player("verloren", false, true);
                        MessageBox.Show(string.Format(sprache["msgMoneyNoEnd"], total_money*-1) + (total_for_answer > 0 ? " " + Gamewin : ""));
                    }
                    else
                    {
                        if (sound) player("ende", false, true);
                        MessageBox.Show(sprache["msgMoneyNullEnd"] + (total_for_answer > 0 ? " " + Gamewin : ""));
                    }
                }

                lblResult.Text = sprache["lblResult"] + ":";
                lblResult.Visible = true;
                txtResult.Visible = true;
                btnRang.Text = sprache["btnRang2"];
                // Rating can only be opened from here when a registration file exists.
                if (File.Exists("class.iq")) btnRang.Visible = true;
                btnStart.Visible = true;
                btnStart.Text = sprache["btnStart2"];
                btnNext.Visible = true;
                btnNext.Text = sprache["btnNext"];
                // The report button appears only when there are answer details to show.
                if (details.Count > 0)
                {
                    btnReport.Visible = true;
                    btnReport.Text = sprache["btnReport"];
                }
                txtResult.SelectionStart = 0;
                txtResult.Focus();
                // With menu sounds the end sound plays. Otherwise, with game sounds on, the
                // looping game sound is stopped.
                if (sound) player("ende", false, true);
                else if (sound2) pl.Stop();
            }
            else
            {
                // Each question screen restarts the duration clock and marks the game as worth
                // saving.
                timeStart = DateTime.Now;
                _save = true;
                lblQuestion.Visible = true;
                if (txtResult.Lines.Length > 1)
                {
                    // After an end screen the box holds several lines. Only the second non-empty
                    // line, the score such as "7/3", is kept.
                    txtResult.Text = txtResult.Text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
                }
                txtQuestion.Visible = true;
                btnShanti.Visible = btnShanti_visible;
                btnQuestion.Visible = btnQuestion_visible;
                // The error help stays available only while buttonError is 0.
                btnError.Visible = buttonError == 0;
                // The layout follows the view of the instance held in Program.test, not this
                // instance's _view. "keys" and "normal" use the four answer buttons, "normal" also
                // enlarges the question box to 90, and "textbox" shows the four text boxes.
                if (!Program.test._view.Equals("textbox"))
                {
                    btnA.Visible = true;
                    btnB.Visible = true;
                    btnC.Visible = true;
                    btnD.Visible = true;
                    if (Program.test._view.Equals("normal"))
                    {
                        txtQuestion.Height = 90;
                    }
                }
                else
                {
                    txtA.Visible = true;
                    txtB.Visible = true;
                    txtC.Visible = true;
                    txtD.Visible = true;
                }
                txtQuestion.Focus();
            }
        }

        //Проигрывание звуков.
        public void player(string file, bool _playsync, bool _play)
        {
            // Only one sound plays at a time: the previous player is stopped and replaced.
            if (pl != null) pl.Stop();
            pl = new SoundPlayer();
            pl.Stream = zalvinia.Properties.Resources.ResourceManager.GetStream(file);
            // The flag combination picks the mode. _play without _playsync plays once, and
            // _playsync without _play blocks until the end, both only when sound is on. Otherwise
            // the sound loops when sound2 or _playstop is set. For example, player("game", false,
            // false) with sound2 on loops, and with only sound on it stays silent.
            if (_play && !_playsync && sound) pl.Play();
            else if (!_play & _playsync && sound) pl.PlaySync();
            else if (sound2 || _playstop || _play & _playsync && sound) pl.PlayLooping();
        }

        //Останавливаем или запускаем звуки в игре.
        public void PlayStop()
        {
            // Toggles in-game sound. Turning it off needs an existing player.
            if (_playstop && pl != null)
            {
                _playstop = false;
                pl.Stop();
            }
            else if (!_playstop)
            {
                // _playstop is set before calling player, so the "game" sound loops even when game
                // sounds are off. It only starts while a question is on screen.
                _playstop = true;
                if (txtQuestion.Visible) player("game", false, false);
            }
        }

        public bool download(string msg, string file, string stop)
        {
            // Stops the update sound worker before warning, so the two sounds do not overlap.
            if (Program.test.sound)
            {
                BGWorker.CancelAsync();
                player("warning",false, true);
            }
            DialogResult result = MessageBox.Show(msg,sprache["lblWarning"],MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button1);
            if (result == DialogResult.Yes)
            {
                // On Yes the new program is downloaded to a temporary name and swapped in with
                // File.Replace, which keeps the old file as classiq.bac. A failed download or
                // replace throws to the caller.
                BGWorker.RunWorkerAsync();
                WebClient down = new WebClient();
                down.DownloadFile(url + "classiq.exe", "2classiq.exe");
                File.Replace("2classiq.exe", "classiq.exe", "classiq.bac");

                try
                {
                    // Notifies the server and drops the save file, ignoring any failure, then
                    // restarts the application.
                    down.DownloadString(url + "upd.php?lang=" + sprache["lang"]);
                    if (File.Exists(titel + ".dat")) File.Delete(titel + ".dat");
                }
                catch { }
                Application.Restart();
            }
            else if (stop.Equals("yes")) return false;
            return true;
        }

        //Закрытие игры
        public void Gameclosing()
        {
            // In rating mode with more than one question asked and no exactly finished round, the
            // partial result is sent. For example, with _runde 10 and _versuch 0, exactly 10
            // questions asked skips the send.
            BGWorker.CancelAsync();
            if (mainform.runrang && ((tmpBingo.Count > 1) && (tmpBingo.Count != _runde * (_versuch + 1))))
            {
                // A server that can't be reached gets no statistic, and the game still closes.
                try { statistic(); }
                catch (WebException) { }
            }
            else if (tmpBingo.Count >= 2)
            {
                // Keeps only the score line when the result box holds a multi-line end summary.
                string res = txtResult.Lines.Length > 1 ? txtResult.Text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)[1].Trim() : txtResult.Text;
                // Saving is offered only when a question screen was left open, that is, when
                // labels has not reached "end".
                if (_save)
                {
                    if (pl != null) pl.Stop();
                    if (sound) player("warning", false, true);
                    DialogResult result = MessageBox.Show(sprache["msgSave"], sprache["lblWarning"], MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (result == DialogResult.Yes)
                    {
                        //Save the game.
                        MemoryStream _strmnew = new MemoryStream();
                        // Layout is games/common/pos, games/game/num, games/details/id and
                        // games/null/id. bingo reads the first child of each section, so this
                        // structure has to match it.
                        using (XmlWriter x = XmlWriter.Create(_strmnew))
                        {
                            x.WriteStartDocument();
                            x.WriteStartElement("games");
                            x.WriteStartElement("common");
                            x.WriteStartElement("pos");
                            // With nothing checked or "all categories" checked, a single
                            // "category" entry is written. Otherwise category1..n hold the checked
                            // item texts.
                            if (lstCategory.CheckedIndices.Count == 0 || lstCategory.CheckedIndices[0] == 0) x.WriteElementString("category", lstCategory.Items[0].Text);
                            else if (lstCategory.CheckedIndices.Count >= 1 && lstCategory.CheckedIndices[0] != 0)
                            {
                                for (int i=0; i< lstCategory.CheckedIndices.Count; i++)x.WriteElementString("category" + (i+1), lstCategory.Items[lstCategory.CheckedIndices[i]].Text);
                            }
                            // _versuch is written as "round" and _runde as "questions". bingo
                            // reads them back into the same fields.
                            x.WriteElementString("round", _versuch.ToString());
                            x.WriteElementString("questions", _runde.ToString());
                            x.WriteElementString("result", res);
                            // Written as a time of day. bingo parses it back with
                            // Convert.ToDateTime.
                            x.WriteElementString("gametime", DateTime.Now.ToString("hh\\:mm\\:ss"));
                            x.WriteElementString("totaltime", timeTotal.ToString("hh\\:mm\\:ss"));
                            x.WriteElementString("limit", Program.test.limit.ToString());
                            x.WriteElementString("repeats", Program.test.repeats ? "yes" : "no");
                            x.WriteElementString("error", buttonError.ToString());
                            // Help availability is taken from the buttons' current visibility, not
                            // from the *_visible flags.
                            x.WriteElementString("tip50", btnShanti.Visible ? "yes" : "no");
                            x.WriteElementString("qchange", btnQuestion.Visible ? "yes" : "no");
                            x.WriteElementString("rating", mainform.runrang ? "yes" : "no");
                            x.WriteElementString("iq", iq2);
                            x.WriteElementString("totalmoney", total_money.ToString());
                            x.WriteElementString("qnumber", change_question.ToString());
                            x.WriteEndElement();
                            x.WriteEndElement();
                            x.Flush();
                            x.WriteStartElement("game");
                            x.WriteStartElement("num");
                            for (int i = 0; i < tmpBingo.Count; i++) x.WriteElementString("q" + (i + 1), tmpBingo[i].ToString());
                            x.WriteEndElement();
                            x.WriteEndElement();
                            x.Flush();
                            x.WriteStartElement("details");
                            x.WriteStartElement("id");
                            // Each detail is written as question, answer, variant, the order bingo
                            // reads in triples.
                            foreach(KeyValuePair<string,string[]> kvp in details)
                            {
                                x.WriteElementString("question",kvp.Key);
                                x.WriteElementString("answer",kvp.Value[0]);
                                x.WriteElementString("variant",kvp.Value[1]);
                            }
                            x.WriteEndElement();
                            x.WriteEndElement();
                            x.Flush();
                            x.WriteStartElement("null");
                            x.WriteStartElement("id");
                            for (int i = 0; i < fQuestions.Count; i++) x.WriteElementString("q" + (i + 1), fQuestions[i].ToString());
                            x.WriteEndElement();
                            x.WriteEndElement();
                            x.Flush();
                            x.WriteEndDocument();
                        }
                        // The stream is rewound so the zip entry is read from its start when it is
                        // saved.
                        _strmnew.Seek(0, SeekOrigin.Begin);
                        using (ZipFile z = new ZipFile())
                        {
                            ZipEntry ze = z.AddEntry("continue.xml", _strmnew);
                            // The password is set on the entry before Save, so continue.xml is
                            // stored encrypted in "<titel>.dat", which is overwritten.
                            ze.Password = "ZIP_PASSWORD";
                            z.Save(titel + ".dat");
                        }
                    }
                    else if (File.Exists(titel + ".dat")) File.Delete(titel + ".dat");
                }
                else if (File.Exists(titel + ".dat")) File.Delete(titel + ".dat");
            }
        }

        private void BGW_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. With _play false, player only loops this sound when
            // sound2 or _playstop is set.
            if (sound) player("update", false, false);
        }

        public void ini_create(string lng, string view="keys", string gsnds="no",string rpt="no",string lmt="0",string rnd="10",string snds="yes", string upd="yes", string coin="yes")
        {
            // Overwrites settings.ini. The classiq/settings/set structure is what DBCheck selects.
            // Parameters follow their own order, not the element order, so callers must pass them
            // by position as declared.
            XmlTextWriter textWritter = new XmlTextWriter("settings.ini", Encoding.UTF8);
            textWritter.Formatting = Formatting.Indented;
            textWritter.WriteStartDocument(false);
            textWritter.WriteStartElement("classiq");
            textWritter.WriteStartElement("settings");
            textWritter.WriteStartElement("set");
            textWritter.WriteElementString("language", lng);
            textWritter.WriteElementString("view", view);
            textWritter.WriteElementString("repeats", rpt);
            textWritter.WriteElementString("limit", lmt);
            textWritter.WriteElementString("round", rnd);
            textWritter.WriteElementString("sounds", snds);
            textWritter.WriteElementString("gamesounds", gsnds);
            textWritter.WriteElementString("money",coin);
            textWritter.WriteElementString("update", upd);
            textWritter.WriteEndElement();
            textWritter.WriteEndElement();
            textWritter.Close();
        }

        public string KeysOrTextbox()
        {
            string view = "keys";
            //buttons
            MessageBoxManager.Yes = sprache["mnuNormal"];
            MessageBoxManager.No = sprache["mnuKeys"];
            MessageBoxManager.Cancel = sprache["mnuTextbox"];
            //msg
            string msg = string.Format("{0}\r\n{1};\r\n{2};\r\n{3};",sprache["msgView"],sprache["msgView1"],sprache["msgView2"],sprache["msgView3"]);
            MessageBoxManager.Register();
            player("warning", false, true);
            DialogResult result = MessageBox.Show(msg, sprache["lblWarning"], MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
            // Yes gives "normal" and No gives "keys". Cancel, or closing the dialog, gives
            // "textbox", which is also the default button.
            if (result == DialogResult.Yes) view = "normal";
            else if (result == DialogResult.No) view = "keys";
            else view = "textbox";
            MessageBoxManager.Unregister();
            return view;
        }

        public bool Rating_Register()
        {
            // Both lookup tables are rebuilt on every call.
            names = new List<string>();
            nameX= new Dictionary<string,string>();
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            string lstxt;
            // A server that can't be reached registers nobody; a registered player plays on.
            try { lstxt = wc.DownloadString(url + sprache["lang"] + "/rang"); }
            catch (WebException) { return false; }
            // An existing registration is read from the zipped class.iq. It is dropped, and rating
            // mode is turned off, when the server list no longer contains it.
            if (File.Exists("class.iq"))
            {
                string ls = "";
                using (StreamReader r = new StreamReader(_stream("class.iq", false), Encoding.UTF8))
                {
                    ls = r.ReadToEnd();
                }
                if (!lstxt.ToLower().Trim().Contains(ls.ToLower().Trim()))
                {
                    File.Delete("class.iq");
                    mainform.runrang = false;
                }
                else if (lstxt.ToLower().Contains("|"+ls.ToLower()))
                {
                    if (Program.test.sound) player("warning", false, true);
                    MessageBox.Show(sprache["msgRangName"]);
                    File.Delete("class.iq");
                    mainform.runrang = false;
                }
            }
            if (!File.Exists("class.iq"))
            {
                if (Program.test.sound) player("warning", false, true);
                MessageBoxManager.Register();
                MessageBoxManager.Yes = sprache["btnYes"];
                MessageBoxManager.No = sprache["btnNo"];
                MessageBoxManager.Cancel = sprache["btnRestore"];
                DialogResult result = MessageBox.Show(sprache["msgRating"], sprache["mnuRang"], MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                MessageBoxManager.Unregister();
                // Yes parses the server list into names and nameX and returns true. A duplicate
                // nameX key throws and stops the parse, which is caught.
                if (result == DialogResult.Yes)
                {
                    try
                    {
                        if (lstxt.Trim().Length > 0)
                        {
                            foreach (string s in lstxt.Split('\n'))
                            {
                                if (s.StartsWith("|"))nameX.Add(s.Split('|')[1].ToLower(), s);
                                else names.Add(s.Split('|')[0].ToLower());
                            }
                        }
                    }
                    catch { }
                    return true;
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel is the "restore" button. It sets restore and also returns true.
                    restore = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // Reached with a valid registration already present, so no new registration is needed
            // and the result is false.
            MessageBoxManager.Unregister();
            return false;
        }

        public void Rang(string msg)
        {
            // Replaces class.iq with a zip holding msg as UTF-8 in a password-protected entry of
            // the same name.
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(msg));
            stream.Seek(0, SeekOrigin.Begin);
            using (ZipFile z = new ZipFile())
            {
                ZipEntry ze = z.AddEntry("class.iq", stream);
                ze.Password = "ZIP_PASSWORD";
                z.Save("class.iq");
            }
        }

        private string[] statistic()
        {
            // The registration record is split on '|'. Fields 0–3 are copied unchanged, 4 becomes
            // the current timestamp, 5 holds points, 6 games, 7 ranking, and an optional field 8
            // holds fixed rating.
            using (StreamReader strmr = new StreamReader(_stream("class.iq", false)))
            {
                iq = strmr.ReadToEnd().Trim();
            }
            string ergebnis = "";
            string[] file = iq.Split('|');
            //результат в текущей игре
            int Gresult = int.Parse(Regex.Match(txtResult.Text, "(?>[0-9]+)").Value);
            //вычитываем то что уже было в игре.
            if (iq2.Contains("|")) Gresult -= int.Parse(iq2.Split('|')[0]);
            //очки в конечном варианте
            int res = Gresult + int.Parse(file[5]);
            //+1 пункт - 5 очков
            int Gratingfix = Gresult / hardIq;
            //результат за неправильные ответы в текущей игре.
            int nopoints = int.Parse(Regex.Match(txtResult.Text, "(?>[0-9]+)", RegexOptions.RightToLeft).Value);
            //вычитываем то что уже было в игре.
            if(iq2.Contains("|"))nopoints -= int.Parse(iq2.Split('|')[1]);
            //записываем в iq2
            iq2 = (!iq2.Contains("|"))?Gresult + "|" + nopoints: (int.Parse(iq2.Split('|')[0].Trim()) + Gresult) + "|" + (int.Parse(iq2.Split('|')[1].Trim()) + nopoints);
            //кол-во игр
            int games = int.Parse(file[6].Trim()) + ((_runde != tmpBingo.Count - (_runde * _versuch))? tmpBingo.Count - (_runde * _versuch) -1 : _runde);
            //конечный результат
            int ratfin = Gresult - nopoints;
            // New ranking is the old ranking plus correct minus wrong in this call. For example,
            // old 2 with ratfin 1 gives 3.
            int Granking = int.Parse(file[7].Trim()) + ratfin;
            //фиксированный ранг
            if (file.Length == 8)
            {
                Gratingfix += int.Parse(file[5]) / hardIq;
            }
            else
            {
                Gratingfix += int.Parse(file[8].Trim());
            }
            //сравнить ранги.
            Granking = (Granking < Gratingfix) ? Gratingfix : Granking;

            //создаем строку
            ergebnis = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}\r\n", file[0], file[1], file[2], file[3], DateTime.Now.ToString("dd.MM.yyyy HH:mm"), res, games, Granking, Gratingfix);
            //отправляем на сервер
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            // Sends the old record and the new 9-field record, each escaped and joined by a
            // backslash. The reply is ignored, and a WebException propagates to the caller.
            string req = string.Format("{0}{1}/rang.php?go={2}\\{3}\r\n", url, sprache["lang"], Uri.EscapeDataString(iq), Uri.EscapeDataString(ergebnis.Trim()));
            wc.DownloadString(req);
            //если файл существует, сохраняем локально.
            if (File.Exists("class.iq"))Rang(ergebnis);
            // Order used by labels: record, this call's correct minus wrong, ranking, correct
            // count, fixed rating.
            return new string[]{ergebnis,ratfin.ToString(),Granking.ToString(),Gresult.ToString(),Gratingfix.ToString()};
        }
    }
}
