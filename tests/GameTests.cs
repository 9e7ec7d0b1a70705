/*
 * Plays games through the main window: the first run's choice of language and view, a round to its
 * end followed by the next round and a new game, the window's focus and F2, and a start with no
 * category checked. Each test builds its own Play in a using block. The first test also sets the
 * thread's culture, which decides the language on a first run, and restores it in finally.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using zalvinia;

namespace Tests
{
    public class GameTests
    {
        [Fact]
        public void FirstRunAsksForTheViewInTheSystemLanguageAndWritesSettings()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // With no settings yet, the language follows the culture, so ru-RU must lead to
            // Russian settings and Russian category names.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                using (Play play = new Play())
                {
                    // The box's buttons carry the views' names only once MessageBoxManager has relabelled them.
                    play.Answer = text => "Текстовые поля";
                    play.Open();
                    // A first run shows exactly one box, the question about the view.
                    Assert.Single(play.Messages);
                    XmlDocument settings = new XmlDocument();
                    settings.Load("settings.ini");
                    Assert.Equal("ru", settings.SelectSingleNode("classiq/settings/set/language").InnerText);
                    Assert.Equal("textbox", settings.SelectSingleNode("classiq/settings/set/view").InnerText);
                    // Entry 0 stands for all categories, the entry that btnRang_Click checks
                    // alone.
                    Assert.Equal(new[] { "Все категории", "География", "История", "Наука" }, play.DB.lstCategory.Items.Cast<ListViewItem>().Select(i => i.Text));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData("normal", "en")]
        [InlineData("keys", "de")]
        [InlineData("textbox", "ru")]
        public void RoundPlaysToItsEndThenNextRoundAndNewGame(string view, string language)
        {
            using (Play play = new Play(language, view, round: 3))
            {
                play.Open();
                play.Check(1);
                play.Press("btnStart");
                // Read before answering, as the first message must name this text as the right
                // answer.
                string right = play.Form.G.antw[1];
                play.Choose(play.Right);
                play.ChooseWrong();
                play.ChooseWrong();

                // The right answer wins money_for_answer, 100.
                Assert.Equal(play.Text("msgMoneyYes", right, 100), play.Messages[0]);
                // Only the first word of the message is compared.
                Assert.StartsWith(play.Text("msgMoneyNo", "", -100).Split(' ')[0], play.Messages[2]);
                // -100 for the round, and 150 back for the three helps left unused.
                Assert.Equal(play.Text("msgMoneyYesEnd", 50) + " " + play.Text("msgTip", 150), play.Messages.Last());
                Assert.EndsWith(play.Text("txtYes") + "/2 " + play.Text("txtNo"), play.DB.txtResult.Text);
                Assert.True(play.Find<Button>("btnNext").Visible);

                // The next round numbers its first question 4 and carries over the score of 1
                // right and 2 wrong.
                play.Press("btnNext");
                Assert.Equal(play.Text("lblQuestion") + " 4:", play.DB.lblQuestion.Text);
                Assert.Equal("1 " + play.Text("txtYes") + "/2 " + play.Text("txtNo"), play.DB.txtResult.Text);
                for (int i = 0; i < 3; i++)
                    play.Choose(play.Right);
                // Eight boxes: three answers and the end of the round in the first round, then the
                // same in the second.
                Assert.Equal(8, play.Messages.Count);

                // At the end of a round the press leads back to the start screen instead of
                // starting a game.
                play.Press("btnStart");
                Assert.True(play.DB.lstCategory.Visible);
                Assert.False(play.DB.txtQuestion.Visible);
            }
        }

        [Fact]
        public void WindowComesToTheFrontAndF2TurnsTheGameSoundOnAndOff()
        {
            using (Play play = new Play())
            {
                // With sounds on, the start screen's sound gives the game its player. No question is open, so
                // F2 starts no looping sound: Mono loses a Stop() that comes before the loop's thread runs.
                new start().ini_create("en", "keys", "no", "no", "0", "3", "yes", "no", "yes");
                play.Open();
                // TopMost is taken as the sign that the window was brought to the front when it
                // was shown.
                Assert.True(play.Form.TopMost);
                // OnKeyDown is protected, so it is called through reflection, which raises the
                // form's KeyDown just as a key would.
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                keyDown.Invoke(play.Form, new object[] { new KeyEventArgs(Keys.F2) });
                // Each F2 goes through PlayStop, and _playstop flips with each press.
                Assert.True(play.DB._playstop);
                keyDown.Invoke(play.Form, new object[] { new KeyEventArgs(Keys.F2) });
                Assert.False(play.DB._playstop);
            }
        }

        [Fact]
        public void NoCategoryCheckedStaysOnTheStartScreen()
        {
            using (Play play = new Play("en"))
            {
                play.Open();
                // With nothing checked, the press gives only msgNoCategory, and the question never
                // shows.
                play.Press("btnStart");
                Assert.Equal(new[] { play.Text("msgNoCategory") }, play.Messages);
                Assert.True(play.DB.lstCategory.Visible);
                Assert.False(play.DB.txtQuestion.Visible);
            }
        }
    }
}
