using System.IO;
using System.Linq;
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
                File.WriteAllText(Path.Combine(folder, "y.txt"), "text");
                string png = Helpers.Picture(folder, "x.png");

                Assert.True(Helpers.WaitFor(() => form.Received.Any(m => m.Key == 0x5000)));
                Assert.Equal(png, form.Received.First(m => m.Key == 0x5000).Value);
                Assert.DoesNotContain(form.Received, m => m.Value.EndsWith("y.txt"));

                watch.StopWatch();
                Helpers.Picture(folder, "z.png");
                Helpers.WaitFor(() => form.Received.Any(m => m.Value.EndsWith("z.png")));
                Assert.DoesNotContain(form.Received, m => m.Value.EndsWith("z.png"));
                watch.Dispose();
            }
        }
    }
}
