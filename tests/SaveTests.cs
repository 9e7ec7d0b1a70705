using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        /// <summary>Answers the first question of a game in the category, then closes the window and saves; returns the open question.</summary>
        private static int SavedAfterOneAnswer(Play play, int category)
        {
            play.Answer = text => text == play.Text("msgSave") ? "Yes" : "OK";
            play.Open();
            play.Check(category);
            play.Press("btnStart");
            play.Choose(play.Right);
            int open = play.Form.G._question;
            play.Form.Close();
            return open;
        }

        [Fact]
        public void UnfinishedGameIsSavedOnClosingAndContinuedAtTheNextStart()
        {
            // History holds 10 questions, as many as the round: the continued game draws the 8 that its round still needs.
            using (Play play = new Play("en", "keys", round: 10))
            {
                int open = SavedAfterOneAnswer(play, 2);
                Assert.True(File.Exists(play.DB.titel + ".dat"));

                play.Open();
                Assert.Equal(open, play.Form.G._question);
                Assert.True(play.DB.lstCategory.Items[2].Checked);
                Assert.Equal(100, play.DB.total_money);
                Assert.Equal("1 right/0 wrong", play.DB.txtResult.Text);
                for (int i = 2; i <= 10; i++)
                    play.Choose(play.Right);
                Assert.EndsWith("10 right/0 wrong", play.DB.txtResult.Text);
                Assert.Equal(play.Text("msgMoneyYesEnd", 1150) + " " + play.Text("msgTip", 150), play.Messages.Last());

                // Closing a new game, saying No: the next start shows the start screen.
                play.Press("btnStart");
                play.Press("btnStart");
                play.Choose(play.Right);
                play.Answer = text => text == play.Text("msgSave") ? "No" : "OK";
                play.Form.Close();
                Assert.False(File.Exists(play.DB.titel + ".dat"));
                play.Open();
                Assert.True(play.DB.lstCategory.Visible);
                Assert.False(play.DB.txtQuestion.Visible);
            }
        }

        [Fact]
        public void SavedGameWhoseCategoryIsGoneIsPutAside()
        {
            using (Play play = new Play("en", "keys", round: 3))
            {
                SavedAfterOneAnswer(play, 1);

                // The German bank has no category "Geography".
                new zalvinia.start().ini_create("de", "keys", "no", "no", "0", "3", "no", "no", "yes");
                play.Open();
                Assert.Equal(play.Text("msgCategory"), play.Messages[play.Messages.Count - 1]);
                Assert.False(File.Exists(play.DB.titel + ".dat"));
                Assert.True(play.DB.lstCategory.Visible);
            }
        }
    }
}
