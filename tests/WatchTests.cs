/*
 * These tests check what oFileSystemWatch sends to a window when watched files change. A
 * MessageForm records each message from 0x5000 to 0x6000 together with the path in WParam.
 * Helpers.WaitFor pumps window messages so that the posted notices arrive on the test thread. Only
 * files with the extensions given to the constructor are reported.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace oPhotoAlbum2.Tests
{
    public class WatchTests
    {
        [Fact]
        public void NewFileOfAWatchedTypeIsSentToTheWindow()
        {
            string folder = Helpers.NewFolder();
            using (MessageForm form = new MessageForm())
            {
                oFileSystemWatch watch = new oFileSystemWatch(form.Handle, ".png");
                watch.StartWatch(folder);
                // A second StartWatch must leave the first folder watched, because the png written
                // below in the first folder is still expected to be reported.
                watch.StartWatch(Helpers.NewFolder());
                File.WriteAllText(Path.Combine(folder, "y.txt"), "text");
                string png = Helpers.Picture(folder, "x.png");

                // Pumps messages until the creation notice arrives, for up to 10 seconds.
                Assert.True(Helpers.WaitFor(() => form.Received.Any(m => m.Key == 0x5000)));
                Assert.Equal(png, form.Received.First(m => m.Key == 0x5000).Value);
                Assert.DoesNotContain(form.Received, m => m.Value.EndsWith("y.txt"));

                watch.StopWatch();
                Helpers.Picture(folder, "z.png");
                // Here WaitFor is expected to time out, so it only serves as a 10-second pause
                // before the check.
                Helpers.WaitFor(() => form.Received.Any(m => m.Value.EndsWith("z.png")));
                Assert.DoesNotContain(form.Received, m => m.Value.EndsWith("z.png"));
                // Exactly one creation notice arrives in the whole test, for x.png.
                Assert.Single(form.Received, m => m.Key == 0x5000);
                watch.Dispose();
            }
        }

        [Fact]
        public void ATemporaryFileDropsOnlyTheNextDeletion()
        {
            string folder = Helpers.NewFolder();
            string first = Helpers.Picture(folder, "a.png");
            string second = Helpers.Picture(folder, "b.png");
            using (MessageForm form = new MessageForm())
            {
                oFileSystemWatch watch = new oFileSystemWatch(form.Handle, ".png");
                watch.StartWatch(folder);
                // A .tmp file appears in the folder, but .png is the only watched extension.
                File.WriteAllText(Path.Combine(folder, "save.tmp"), "text");
                // The pauses keep the three events apart, so that the first deletion alone follows
                // the temporary file.
                Thread.Sleep(1000);
                File.Delete(first);
                Thread.Sleep(1000);
                File.Delete(second);

                Assert.True(Helpers.WaitFor(() => form.Received.Any(m => m.Key == 0x5001)));
                // Only the second deletion is reported, so the temporary file drops just one
                // deletion notice.
                Assert.Equal(second, form.Received.Single(m => m.Key == 0x5001).Value);
                watch.Dispose();
            }
        }
    }
}
