/*
 * Checks the three helps of a game, 50:50, changing the question and the second try, along with
 * the time limit, the repeating of missed questions and the report of wrong answers. Playing opens
 * the window, checks entry 1 of the category list and presses Start, so each test begins on the
 * first question of a round. The caller owns and disposes the Play it returns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class HelpTests
    {
        /// <summary>
        /// The view, the length of a round, repeats and the time limit go to Play unchanged;
        /// TimeLimitEndsTheQuestionUnanswered passes limit 1.
        /// </summary>
        private static Play Playing(string view = "keys", int round = 3, string repeats = "no", int limit = 0)
        {
            Play play = new Play("en", view, round, repeats, limit);
            play.Open();
            play.Check(1);
            play.Press("btnStart");
            return play;
        }

        [Fact]
        public void FiftyFiftyHidesTwoWrongAnswersOnceAGame()
        {
            using (Play play = Playing("textbox", round: 1))
            {
                // btnShanti_Click takes the right answer and one more out of the four and hides
                // the other two, so two boxes stay visible, the right one among them.
                play.Press("btnShanti");
                TextBox[] boxes = "ABCD".Select(c => play.Find<TextBox>("txt" + c)).ToArray();
                Assert.Equal(2, boxes.Count(b => b.Visible));
                Assert.True(boxes[play.Right - 1].Visible);
                Assert.False(play.DB.btnShanti.Visible);

                play.Choose(play.Right);
                // Two helps left unused at the round's end.
                Assert.EndsWith(play.Text("msgTip", 100), play.Messages.Last());
                // The first press leaves the finished round for the start screen, and the second
                // starts a new game, where NewGame brings back 50:50 and every answer box.
                play.Press("btnStart");
                play.Press("btnStart");
                Assert.True(play.DB.btnShanti.Visible);
                Assert.True(boxes.All(b => b.Visible));
            }
        }

        [Fact]
        public void ChangedQuestionIsNotAskedAgainAndTheRoundKeepsItsLength()
        {
            using (Play play = Playing())
            {
                int changed = play.Form.G._question;
                // btnQuestion_Click stores the open question in change_question and takes it out
                // of tmpBingo before another is drawn.
                play.Press("btnQuestion");
                Assert.NotEqual(changed, play.Form.G._question);
                Assert.Equal(changed, play.DB.change_question);
                Assert.False(play.Find<Button>("btnQuestion").Visible);
                for (int i = 0; i < 3; i++)
                    play.Choose(play.Right);
                Assert.DoesNotContain(changed, play.DB.tmpBingo);
                // Three questions were counted, none of them the one that was changed, so the
                // change did not shorten the round.
                Assert.Equal(3, play.DB.tmpBingo.Count);
                Assert.EndsWith("3 right/0 wrong", play.DB.txtResult.Text);
            }
        }

        [Fact]
        public void SecondTryLeavesTheQuestionOpenOnce()
        {
            using (Play play = Playing())
            {
                int question = play.Form.G._question;
                // btnError_Click sets buttonError to 1; after the wrong choice it reads 2, no box
                // is shown, and the question stays open with that answer's button hidden.
                play.Press("btnError");
                // The answer after the right one, wrapping around: right 4 gives 1.
                int wrong = play.Right % 4 + 1;
                play.Choose(wrong);
                Assert.Empty(play.Messages);
                Assert.Equal(question, play.Form.G._question);
                Assert.False(play.Find<Button>("btn" + "ABCD"[wrong - 1]).Visible);
                Assert.Equal(2, play.DB.buttonError);
                // A third answer, neither right nor already tried: for right 2, wrong is 3, 3 % 4
                // is not 1, so 4 is chosen.
                play.Choose(wrong % 4 == play.Right - 1 ? (wrong + 1) % 4 + 1 : wrong % 4 + 1);
                // The second wrong answer ends the question with a single box, and another
                // question follows.
                Assert.StartsWith("Wrong.", play.Messages.Single());
                Assert.NotEqual(question, play.Form.G._question);
            }
        }

        [Fact]
        public void TimeLimitEndsTheQuestionUnanswered()
        {
            using (Play play = Playing(limit: 1))
            {
                Stopwatch clock = Stopwatch.StartNew();
                // DoEvents lets the question's timer fire; the loop waits up to five seconds for a
                // second question to be drawn.
                while (play.DB.tmpBingo.Count < 2 && clock.ElapsedMilliseconds < 5000)
                    Application.DoEvents();
                Assert.Equal("0 right/1 wrong", play.DB.txtResult.Text);
                // An unanswered question counts as wrong and costs money_for_answer; the second
                // field of its detail, past its first three characters, is msgNoAnswer.
                Assert.Equal(-100, play.DB.total_money);
                Assert.Equal(play.Text("msgNoAnswer"), play.DB.details.Values.Single()[1].Substring(3));
            }
        }

        [Fact]
        public void MissedQuestionComesBackWithRepeats()
        {
            using (Play play = Playing(round: 2, repeats: "yes"))
            {
                int missed = play.Form.G._question;
                // With repeats on, the missed question must come back; asked stops at five
                // entries, so the loop ends even if it never does.
                play.ChooseWrong();
                List<int> asked = new List<int>();
                while (play.DB.txtQuestion.Visible && asked.Count < 5)
                {
                    asked.Add(play.Form.G._question);
                    play.Choose(play.Right);
                }
                Assert.Contains(missed, asked);
                // The score still ends at one right and one wrong.
                Assert.EndsWith("1 right/1 wrong", play.DB.txtResult.Text);
            }
        }

        [Fact]
        public void ReportShowsEachWrongAnswer()
        {
            using (Play play = Playing(round: 1))
            {
                string question = play.DB.txtQuestion.Text;
                string right = play.Form.G.antw[1];
                // The button after the right one, wrapping from D to A, whose text the report must
                // show as the answer given.
                string given = play.Find<Button>("btn" + "ABCD"[play.Right % 4]).Text;
                play.ChooseWrong();
                play.Press("btnReport");
                // btnReport_Click's layout: the question, then txtYes and txtNo lines, which read
                // right and wrong in English, with the trailing blank lines trimmed.
                Assert.Equal(question + "\r\nright: " + right + "\r\nwrong: " + given, play.Messages.Last());
            }
        }
    }
}
