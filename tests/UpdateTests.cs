/*
 * Checks the update offer at opening: a server reporting 1.1.0 brings msgNewProgram, and one
 * reporting 1.0.0 adds no message.
 */
using System.IO;
using Xunit;
using zalvinia;

namespace Tests
{
    public class UpdateTests
    {
        [Fact]
        public void NewerVersionAtTheServerIsOfferedAndTheSameIsNot()
        {
            using (Play play = new Play("en"))
            {
                new start().ini_create("en", "keys", "no", "no", "0", "3", "no", "yes", "yes");
                play.Answer = text => text == play.Text("msgNewProgram") ? "No" : "OK";
                string server = play.Serve("1.1.0 settings.ini");
                play.Open();
                Assert.Equal(new[] { play.Text("msgNewProgram") }, play.Messages);
                // Answering No leaves no upd.txt in the server's folder.
                Assert.False(File.Exists(Path.Combine(server, "upd.txt")));

                play.StopServer();
                play.Serve("1.0.0 settings.ini");
                play.Open();
                // Messages still holds only the first offer.
                Assert.Single(play.Messages);
            }
        }
    }
}
