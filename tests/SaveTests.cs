using System.IO;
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
            using (Play play = new Play("en", "keys", round: 3))
            {
                int open = SavedAfterOneAnswer(play, 2);
                Assert.True(File.Exists(play.DB.titel + ".dat"));

                play.Open();
                Assert.Equal(open, play.Form.G._question);
                Assert.True(play.DB.lstCategory.Items[2].Checked);
                Assert.Equal(100, play.DB.total_money);
                Assert.Equal("1 right/0 wrong", play.DB.txtResult.Text);
                play.Choose(play.Right);
                play.Choose(play.Right);
                Assert.EndsWith("3 right/0 wrong", play.DB.txtResult.Text);
                Assert.True(play.Find<System.Windows.Forms.Button>("btnNext").Visible);

                // Closing in the next round, saying No: the next start shows the start screen.
                play.Press("btnNext");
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
