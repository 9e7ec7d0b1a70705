/*
 * Runs a multiple-choice quiz round against the object held in DB. GameStart checks that the
 * checked categories still hold enough questions. start() draws an unused question id at random,
 * and start(int) shows it with its four answers shuffled. antwort, or the time-limit timer, judges
 * the reply, and then endAnswer picks the next question (now and then a question from
 * DB.fQuestions) until start() finds the round full and sets the labels to "end". State is shared
 * through DB (tmpBingo for asked ids, categories for remaining counts, txtResult for the
 * right/wrong tally, details for missed questions) and through antw, which ties each shown
 * question to its right button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;

namespace zalvinia
{
    public class game
    {
        /// <summary>
        /// Every method reads and changes the controls, settings and question data held here.
        /// </summary>
        public start DB;
        /// <summary>
        /// True while a question from DB.fQuestions is asked again; such a repeat changes neither
        /// the tally in txtResult nor total_money, except for the deduction on a timeout, which
        /// unAnswer always makes.
        /// </summary>
        public bool _repeat = false;
        /// <summary>
        /// Id of the question on screen; antwort removes it from DB.fQuestions when it is answered
        /// right.
        /// </summary>
        public int _question = 0;
        public BackgroundWorker BGW = new BackgroundWorker();
        public BackgroundWorker bgwTimer = new BackgroundWorker();
        public System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public System.Windows.Forms.Timer timer2 = new System.Windows.Forms.Timer();
        /// <summary>
        /// [0] holds, as text, the number (1 to 4) of the button with the right answer, and [1]
        /// holds the right answer itself; endAnswer replaces the array with an empty one.
        /// </summary>
        public string[] antw = new string[2];

        public game(start _db)
        {
            DB = _db;
            // Each question plays its looping game sound.
            BGW.DoWork += (s, e) => DB.player("game", false, false);
            // The time limit: a question left open for limit seconds counts as not answered.
            if (DB.limit > 0)
                timer.Interval = DB.limit * 1000;
            // When the limit runs out, the open question is scored as unanswered (button 0) and
            // play moves on; stopping first keeps the timer from firing again before start(int)
            // restarts it.
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                unAnswer(0);
                endAnswer();
            };
        }

        public void GameStart(bool fort, int q)
        { // Spielstart
            if (DB.lstCategory.CheckedIndices.Count == 0)
            {
                if (DB.sound) DB.player("warning", false, true);

                MessageBox.Show(DB.sprache["msgNoCategory"]);
                DB.lstCategory.Focus();
            }
            else
            {
                // With fort false the asked ids in tmpBingo are cleared and the round sound plays;
                // with fort true they are kept, so the current round goes on.
                if (fort == false)
                {
                    DB.tmpBingo.Clear();
                    if (DB.sound) DB.player("round", true, false);
                }

                int tmpRunde = 0;

                // Sums column 1 of the categories table, the count of questions each category
                // still has. With list entry 0 checked, every row is summed; otherwise list index
                // i maps to row i - 1. For example, checked indices 2 and 4 with counts "5" and
                // "3" give tmpRunde 8.
                if (DB.lstCategory.CheckedIndices.Count != 0 && DB.lstCategory.CheckedIndices[0] != 0)
                {
                    for (int i = 0; i < DB.lstCategory.CheckedIndices.Count; i++)
                        tmpRunde = tmpRunde + Int32.Parse(DB.categories[DB.lstCategory.CheckedIndices[i] - 1, 1]);
                }
                else
                {
                    for (int i = 0; i < DB.categories.GetLength(0); i++)
                        tmpRunde = tmpRunde + Int32.Parse(DB.categories[i, 1]);
                }

                // The round still needs DB._runde questions less those already asked in it: all of
                // them for a new game or round, the rest for a continued one. In ranked mode, only
                // questions in inet that have not been asked yet count toward filling it.
                int need = DB._runde - (DB.tmpBingo.Count - DB._versuch * DB._runde);
                // Example: _runde 10, _versuch 1 and 14 ids in tmpBingo mean 4 of this round are
                // asked, so need is 6; with only 5 questions left the round cannot be filled and
                // play is reset.
                if ((!mainform.runrang && tmpRunde < need) || (mainform.runrang && (DB.inet.Count - DB.tmpBingo.Count < need)))
                {
                    if (DB.sound)
                    {
                        DB.pl.Stop();
                        DB.player("warning", false, true);
                    }

                    MessageBox.Show(DB.sprache["msgNoQuestion"]);

                    // Reloads the categories table through categories2(), then clears tmpBingo,
                    // _versuch and the tally, so the next attempt starts over.
                    DB.categories = DB.categories2();

                    if (fort == true)
                        DB.labels("start");

                    DB.tmpBingo.Clear();

                    DB._versuch = 0;
                    DB.txtResult.Text = string.Format("0 {0}/0 {1}", DB.sprache["txtYes"], DB.sprache["txtNo"]);
                }
                else
                {
                    if (fort == false)
                        DB.tmpBingo.Clear();

                    // A positive q is shown as is, without a draw and without being added to
                    // tmpBingo.
                    if (q > 0)
                        start(q);
                    else
                        start();

                    DB.labels("game");
                }
            }
        }

        /// <summary>
        /// Collects the 1-based row numbers of the usable categories that still have questions
        /// left. It then either ends the round, repeats a missed question, or picks a random unused
        /// id within a random category's id range.
        /// </summary>
        public void start()
        {
            int all = 0;
            int next = 0;

            if (DB.lstCategory.CheckedIndices.Count != 0 && DB.lstCategory.CheckedIndices[0] != 0)
            {
                foreach (int ind in DB.lstCategory.CheckedIndices)
                {
                    if (Int32.Parse(DB.categories[ind - 1, 1]) > 0)
                        all++;
                }
            }
            else
            {
                for (int i = 0; i < DB.categories.GetLength(0); i++)
                {
                    if (Int32.Parse(DB.categories[i, 1]) > 0)
                        all++;
                }

            }

            // The first pass only counted rows so that the array can be sized; this pass fills it
            // with the same rows, as 1-based row numbers.
            int[] cat = new int[all];
            all = 0;

            if (DB.lstCategory.CheckedIndices.Count != 0 && DB.lstCategory.CheckedIndices[0] != 0)
            {
                foreach (int ind in DB.lstCategory.CheckedIndices)
                {
                    if (Int32.Parse(DB.categories[ind - 1, 1]) > 0)
                    {
                        cat[all] = ind;
                        all++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < DB.categories.GetLength(0); i++)
                {
                    if (Int32.Parse(DB.categories[i, 1]) > 0)
                    {
                        cat[all] = i + 1;
                        all++;
                    }
                }
            }

            // No category has questions left but the round is not full: GameStart(false, 0)
            // rechecks the counts with cleared ids, and the labels go back to "start".
            if (cat.Length == 0 && DB.tmpBingo.Count < DB._runde)
            {
                GameStart(false, 0);
                DB.labels("start");
            }
            else if ((DB.tmpBingo.Count - (DB._versuch * DB._runde)) == DB._runde && DB.fQuestions.Count == 0)
            {
                // This round's ids reach _runde (ids from the _versuch earlier rounds stay in
                // tmpBingo and are subtracted), and nothing is left to repeat.
                DB.labels("end");
            }
            else
            {
                if (((DB.tmpBingo.Count - (DB._versuch * DB._runde)) == DB._runde) && DB.fQuestions.Count > 0)
                {
                    // The round is full but missed questions remain, so the first of them is asked
                    // again without being added to tmpBingo a second time.
                    next = DB.fQuestions[0];
                }
                else
                {
                    // id(0, n) returns 0 to n - 1, so it is always a valid index into cat.
                    int category = cat.Length == 1 ? cat[0] : cat[id(0, cat.Length)];

                    // The id range comes from columns 2 and 3 of that category's row, or from 1 to
                    // DB.max when list entry 0 is checked.
                    int min = DB.lstCategory.CheckedIndices[0] == 0 ? 1 : Int32.Parse(DB.categories[category - 1, 2]);
                    int max = DB.lstCategory.CheckedIndices[0] == 0 ? DB.max : Int32.Parse(DB.categories[category - 1, 3]);

                    // Draws until the id is unused in tmpBingo, is not change_question and, in
                    // ranked mode, is one of the ids in inet; max + 1 is passed because id
                    // excludes its upper bound. The loop has no other exit, so such an id must
                    // exist in the range.
                    do
                    {
                        next = id(min, max + 1);
                    }
                    while ((DB.tmpBingo.Contains(next) || DB.change_question == next) || (mainform.runrang && !DB.inet.Contains(next)));

                    _repeat = false;
                    DB.tmpBingo.Add(next);
                    // Records the id as asked and lowers the category's remaining count, stored as
                    // text, by one; GameStart and the passes above read this count.
                    DB.categories[category - 1, 1] = (Int32.Parse(DB.categories[category - 1, 1]) - 1).ToString();
                }

                start(next);
            }
        }

        /// <summary>
        /// Finds the id in any category of DB.all, shuffles its four answers, notes the right
        /// button in antw, fills the controls for the current view, then starts the game sound and
        /// the time limit.
        /// </summary>
        public void start(int _id)
        {
            _question = _id;
            // Called with no button number, this re-shows the four answer controls when btnShanti
            // or btnError is hidden.
            buttons();

            foreach (KeyValuePair<string, Dictionary<int, string[]>> all in DB.all)
            {

                if (all.Value.ContainsKey(_id))
                {
                    List<int> tmp = new List<int>();

                    DB.txtQuestion.Text = all.Value[_id][0];
                    // The screen-reader text is "Category: <lblQuestion> N:" when more than one
                    // entry or entry 0 is checked, otherwise it has no category. N is the id's
                    // position in tmpBingo, and an id not in it gives 0. unAnswer later cuts the
                    // details key out of this text.
                    DB.txtQuestion.AccessibleName = (DB.lstCategory.CheckedIndices.Count > 1 || DB.lstCategory.CheckedIndices[0] == 0 ? all.Key + ": " : string.Empty)
                        + DB.sprache["lblQuestion"] + " " + (DB.tmpBingo.IndexOf(_id) + 1) + ": \r\n";

                    DB.lblQuestion.Text = DB.sprache["lblQuestion"] + " " + DB.tmpBingo.Count + ":";

                    // With repeats on, every shown question enters fQuestions and a right answer
                    // takes it out again, so the list keeps the missed and timed-out ones.
                    if (!DB.fQuestions.Contains(_id) && Program.test.repeats == true)
                    {
                        DB.fQuestions.Add(_id);
                    }

                    int fid = 0;

                    // Draws 1 to 4 until all four appear, giving a random order of the answer
                    // slots; slot 1 of the entry is the right answer. For example, draws 3, 1, 3,
                    // 4, 2 give tmp = {3, 1, 4, 2}.
                    do
                    {
                        fid = id(1,5);

                        if (!tmp.Contains(fid))
                            tmp.Add(fid);
                    }
                    while (tmp.Count != 4);

                    // Finds where slot 1 landed: with tmp = {3, 1, 4, 2} it is at position 1, so
                    // button 2 (B) is right and antw[0] becomes "2".
                    for (int ii = 0; ii < tmp.Count; ii++)
                    {
                        if (tmp[ii] == 1)
                        {
                            antw[0] = (ii + 1).ToString();
                            antw[1] = all.Value[_id][1];
                        }
                    }

                    // "normal" appends the answers to the question text and keeps only letters on
                    // the buttons; "keys" puts letter and answer on each button; any other view
                    // fills the four text boxes.
                    if (Program.test._view.Equals("normal"))
                    {
                        DB.txtQuestion.Text += string.Format("\r\n{0} {1}\t{2} {3}\r\n{4} {5}\t{6} {7}", DB.sprache["lblA"], all.Value[_id][tmp[0]], DB.sprache["lblB"], all.Value[_id][tmp[1]], DB.sprache["lblC"],
                            all.Value[_id][tmp[2]], DB.sprache["lblD"], all.Value[_id][tmp[3]]);

                        DB.txtQuestion.AccessibleName += DB.txtQuestion.Text;

                        DB.btnA.Text = DB.sprache["lblA"];
                        DB.btnA.AccessibleName = "1) " + all.Value[_id][tmp[0]];
                        DB.btnB.Text = DB.sprache["lblB"];
                        DB.btnB.AccessibleName = "2)  " + all.Value[_id][tmp[1]];
                        DB.btnC.Text = DB.sprache["lblC"];
                        DB.btnC.AccessibleName = "3) " + all.Value[_id][tmp[2]];
                        DB.btnD.Text = DB.sprache["lblD"];
                        DB.btnD.AccessibleName = "4) " + all.Value[_id][tmp[3]];
                    }
                    else if (Program.test._view.Equals("keys"))
                    {
                        DB.btnA.Text = DB.sprache["lblA"] + " " + all.Value[_id][tmp[0]];
                        DB.btnA.AccessibleName = "1) " + all.Value[_id][tmp[0]];
                        DB.btnB.Text = DB.sprache["lblB"] + " " + all.Value[_id][tmp[1]];
                        DB.btnB.AccessibleName = "2)  " + all.Value[_id][tmp[1]];
                        DB.btnC.Text = DB.sprache["lblC"] + " " + all.Value[_id][tmp[2]];
                        DB.btnC.AccessibleName = "3) " + all.Value[_id][tmp[2]];
                        DB.btnD.Text = DB.sprache["lblD"] + " " + all.Value[_id][tmp[3]];
                        DB.btnD.AccessibleName = "4) " + all.Value[_id][tmp[3]];
                    }
                    else
                    {
                        DB.txtA.Text = "1) " + all.Value[_id][tmp[0]];
                        DB.txtB.Text = "2)  " + all.Value[_id][tmp[1]];
                        DB.txtC.Text = "3) " + all.Value[_id][tmp[2]];
                        DB.txtD.Text = "4) " + all.Value[_id][tmp[3]];
                    }
                }
            }

            // RunWorkerAsync throws while the sound worker is still busy. The empty catch lets the
            // question stay shown, and in that case the timer start is skipped.
            try
            {
                BGW.RunWorkerAsync();

                if (Program.test.limit > 0)
                    timer.Start();
            }
            catch { }

            DB.txtQuestion.SelectionStart = 0;
            DB.txtQuestion.Focus();
        }

        /// <summary>
        /// Returns a whole number from min to max - 1: the range is scaled by 1000, drawn and
        /// divided back, so id(1, 5) draws 1000 to 4999 and yields 1 to 4. A new Random is made on
        /// every call.
        /// </summary>
        public int id(int min, int max)
        {
            Random rn = new Random();
            int x = 1000;

            try
            {
                return rn.Next(min * x, max * x) / x;
            }
            catch
            {
                // If the scaled draw throws, the same draw is tried on the unscaled range.
                return rn.Next(min, max);
            }
        }

        /// <summary>
        /// Judges button btn (1 to 4) against antw[0]. A right answer raises the right count; a
        /// wrong one goes through unAnswer, unless buttonError 1 allows another try. Either way,
        /// endAnswer moves on.
        /// </summary>
        public void antwort(int btn)
        {
            timer.Stop();
            timer2.Stop();

            // For a tally like "3 Yes/2 No", the first number is the right count r = 3 and the
            // last, found right to left, is the wrong count f = 2.
            int r = Int32.Parse(Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)").Value);
            int f = Int32.Parse(Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)", RegexOptions.RightToLeft).Value);

            // When iq2 holds two numbers split by '|', they are subtracted from r and f, which
            // only feed the ranked message below.
            if (DB.iq2.Contains("|"))
            {
                r -= Int32.Parse(DB.iq2.Split('|')[0]);
                f -= Int32.Parse(DB.iq2.Split('|')[1]);
            }

            if (Int32.Parse(antw[0]) == btn)
            {
                if (DB.sound)
                {
                    if (DB.money == false || mainform.runrang)
                        DB.player("yes", false, true);
                    else if (!mainform.runrang)
                        DB.player("gewinn", false, true);
                }
                else if (DB.sound2)
                    DB.pl.Stop();

                // Any answer given while buttonError is 1 sets it to 2, so the extra try is spent.
                if (DB.buttonError == 1)
                    DB.buttonError = 2;

                if (_repeat == false)
                    DB.total_money += mainform.money_for_answer;

                // t is the net score after this right answer: r = 3 and f = 2 give 2, shown with
                // the new right count 4.
                int t = r + 1 - f;
                string tr = mainform.runrang ? string.Format(DB.sprache["msgRangAnswer"], t.ToString(), r + 1, f) : "";

                string sR = (DB.money == true && !mainform.runrang) ? string.Format(DB.sprache["msgMoneyYes"], antw[1], DB.total_money) :
                        string.Format(DB.sprache["msgYes"] + tr, antw[1]);

                // Blocks the UI thread briefly so the result sound plays before the message box
                // appears.
                Thread.Sleep(1200);

                MessageBox.Show(sR);

                // The tally is rebuilt from its own text, not from r and f, so the iq2 offset
                // never reaches it.
                if (_repeat == false)
                    DB.txtResult.Text = string.Format("{0} {1}/{2} {3}", (Int32.Parse(Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)").Value) + 1), DB.sprache["txtYes"],
                        Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)", RegexOptions.RightToLeft).Value, DB.sprache["txtNo"]);

                if (DB.fQuestions.Count > 0)
                    DB.fQuestions.Remove(_question);
            }
            else
            {
                if (DB.sound)
                {
                    if (DB.money == false || mainform.runrang)
                        DB.player("no", false, true);
                    else if (!mainform.runrang)
                        DB.player("pleite", false, true);
                }
                else if (DB.sound2)
                    DB.pl.Stop();

                // While buttonError is 1, a wrong pick only hides that answer and restarts the
                // time limit; nothing is counted and the same question stays open.
                if (DB.buttonError == 1)
                {
                    DB.buttonError = 2;

                    buttons(btn);

                    // not correct anymore,
                    // so we starts the timer again
                    if (Program.test.limit > 0)
                        timer.Start();

                    DB.txtQuestion.Focus();

                    return;
                }

                if (_repeat == false)
                    DB.total_money -= mainform.money_for_answer;

                // rT is the net score after this wrong answer: r = 3 and f = 2 give 0, shown with
                // the new wrong count 3.
                int rT = r - f - 1;
                string tr = mainform.runrang ? string.Format(DB.sprache["msgRangAnswer"], rT.ToString(), r, f + 1) : "";

                string sR = (DB.money == true && !mainform.runrang) ? string.Format(DB.sprache["msgMoneyNo"], antw[1], DB.total_money) :
                    string.Format(DB.sprache["msgNo"] + tr, antw[1]);

                Thread.Sleep(800);

                MessageBox.Show(sR);

                unAnswer(btn);
            }

            endAnswer();
        }

        /// <summary>
        /// Raises the wrong count unless the question is a repeat, and stores the right and the
        /// chosen answer in DB.details. btn 0 means time ran out; 1 to 3 map to A to C, and any
        /// other value to D.
        /// </summary>
        public void unAnswer(int btn)
        {
            if (_repeat == false)
                DB.txtResult.Text = string.Format("{0} {1}/{2} {3}", Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)").Value, DB.sprache["txtYes"],
                    Int32.Parse(Regex.Match(DB.txtResult.Text, @"(?>[0-9]+)", RegexOptions.RightToLeft).Value) + 1, DB.sprache["txtNo"]);

            string answer = string.Empty;

            switch (btn)
            {
                // Only the timeout deducts money here, even on a repeat; a wrong pick has already
                // been charged in antwort.
                case 0:
					answer = "0) " + DB.sprache["msgNoAnswer"];
                    DB.total_money -= mainform.money_for_answer;                    
                    break;
                case 1:
                    // The chosen answer is read back from wherever the current view put its text.
                    if (DB._view.Equals("keys"))
                        answer = DB.btnA.Text;
                    else if (DB._view.Equals("normal"))
                        answer = DB.btnA.AccessibleName;
                    else
                        answer = DB.txtA.Text;
                    break;
                case 2:
                    if (DB._view.Equals("keys"))
                        answer = DB.btnB.Text;
                    else if (DB._view.Equals("normal"))
                        answer = DB.btnB.AccessibleName;
                    else
                        answer = DB.txtB.Text;
                    break;
                case 3:
                    if (DB._view.Equals("keys"))
                        answer = DB.btnC.Text;
                    else if (DB._view.Equals("normal"))
                        answer = DB.btnC.AccessibleName;
                    else
                        answer = DB.txtC.Text;
                    break;
                default:
                    if (DB._view.Equals("keys"))
                        answer = DB.btnD.Text;
                    else if (DB._view.Equals("normal"))
                        answer = DB.btnD.AccessibleName;
                    else
                        answer = DB.txtD.Text;
                    break;
            }

            // In "normal" view the answers follow the question text, so only the first non-empty
            // line is kept.
            string question = (DB.txtQuestion.Lines.Length > 1 ? DB.txtQuestion.Text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries)[0].Trim() :
                DB.txtQuestion.Text.Trim());

            // The key is the AccessibleName text up to its second colon (for example "History:
            // Question 3:"), a line break, then the question. An existing key keeps its first
            // entry, so a question missed twice is stored once.
            if (!DB.details.ContainsKey(Regex.Match(DB.txtQuestion.AccessibleName, @"(.*?\:\s+.*?\:).*").Groups[1].Value.Trim() + "\r\n" + question))
            {
                DB.details.Add(Regex.Match(DB.txtQuestion.AccessibleName, @"(.*?\:\s+.*?\:).*").Groups[1].Value.Trim() + "\r\n" + question,
                    new string[] { antw[1], answer });
            }
        }

        /// <summary>
        /// Runs after every judged answer or timeout, and always re-enables btnError and btnShanti
        /// at the end.
        /// </summary>
        public void endAnswer()
        {
            antw = new string[2];

            DB.pl.Stop();

            if (DB.fQuestions.Count > 0)
            {
                // id(1, 10) yields 1 to 9, so a missed question returns about one time in nine,
                // and always once the round is full.
                if (id(1, 10) == 3 || ((DB.tmpBingo.Count - (DB._versuch * DB._runde)) == DB._runde))
                {
                    _repeat = true;
                    // The repeat goes straight to start(int), so it is neither added to tmpBingo
                    // nor counted against a category.
                    _question = DB.fQuestions[id(0, DB.fQuestions.Count)];
                    start(_question);
                }
                else
                {
                    _repeat = false;
                    start();
                }
            }
            else
            {
                _repeat = false;

                start();
            }

            DB.btnError.Enabled = true;
            DB.btnShanti.Enabled = true;
        }

        /// <summary>
        /// With btn 0 it shows all four answer controls for the current view, but only when
        /// btnShanti or btnError is hidden; with both visible it changes nothing. With btn 1 to 4
        /// it hides that answer's button and text box.
        /// </summary>
        private void buttons(int btn = 0)
        {
            if ((DB.btnShanti.Visible == false || DB.btnError.Visible == false) && btn == 0)
            {
                if (!Program.test._view.Equals("textbox"))
                {
                    DB.btnA.Visible = true;
                    DB.btnB.Visible = true;
                    DB.btnC.Visible = true;
                    DB.btnD.Visible = true;
                }
                else
                {
                    DB.txtA.Visible = true;
                    DB.txtB.Visible = true;
                    DB.txtC.Visible = true;
                    DB.txtD.Visible = true;
                }
            }
            else
            {
                switch (btn)
                {
                    case 1:
                        DB.btnA.Visible = false;
                        DB.txtA.Visible = false;
                        break;
                    case 2:
                        DB.btnB.Visible = false;
                        DB.txtB.Visible = false;
                        break;
                    case 3:
                        DB.btnC.Visible = false;
                        DB.txtC.Visible = false;
                        break;
                    case 4:
                        DB.btnD.Visible = false;
                        DB.txtD.Visible = false;
                        break;
                }
            }
        }
    }
}
