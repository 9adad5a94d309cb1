/*
 * These tests cover copying, cutting and pasting files through the clipboard, both through the
 * list view and through Files directly. Each album test lists a fresh temporary folder and selects
 * its one picture before acting on the selection. The tests then check the disk, the list items
 * and what Files reports about the clipboard contents. Because every test uses the single system
 * clipboard, they depend on Helpers turning off parallel test runs.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace oPhotoAlbum2.Tests
{
    public class ClipboardTests
    {
        /// <summary>
        /// Lists the folder in a shown window and selects "a.png" by name, so the copy and cut
        /// calls have a selection to act on. The caller disposes the returned album, which closes
        /// its window.
        /// </summary>
        static Album Listed(string folder)
        {
            Album album = new Album();
            album.View.AddItems2ListView(album.Form.Handle, folder);
            album.View.SetSlectedFromFileName("a.png");
            return album;
        }

        [Fact]
        public void CopiedFilesArePastedByTypeAndTheSourceStays()
        {
            string source = Helpers.NewFolder();
            string png = Helpers.Picture(source, "a.png");
            string target = Helpers.NewFolder();
            using (Album album = Listed(source))
            {
                // false asks for a copy, so the clipboard reports no cut and the source file must
                // survive the paste.
                album.View.CopyCutFiles2Clipboard(false);
                Files files = new Files();
                Assert.False(files.IsDataFromCutInClipboard());
                // The type check goes by extension: the clipboard holds a .png path, so ".png"
                // matches and ".pdf" does not.
                Assert.True(files.IsFilesInClipBoard(".png"));
                Assert.False(files.IsFilesInClipBoard(".pdf"));

                // The same folder is passed for all four folder arguments. The list keeps showing
                // the source folder, yet the test expects the pasted copy to be appended as a
                // second item.
                album.View.PasteFilesFromClipboard(false, target, target, target, target);
                Assert.True(File.Exists(png));
                Assert.True(File.Exists(Path.Combine(target, "a.png")));
                Assert.Equal("a.png", album.List.Items[1].Text);

                // Pasting back into the source folder through the list view adds a "_1" suffix
                // before the extension. Files.PasteFilesFromClipboard prefixes the name instead,
                // as the next test shows.
                album.View.PasteFilesFromClipboard(false, source, source, source, source);
                Assert.True(File.Exists(Path.Combine(source, "a_1.png")));
            }
        }

        [Fact]
        public void CutFilesAreMoved()
        {
            string source = Helpers.NewFolder();
            string png = Helpers.Picture(source, "a.png");
            string target = Helpers.NewFolder();
            using (Album album = Listed(source))
            {
                // true marks the clipboard data as a cut, so the paste below moves the file rather
                // than copying it.
                album.View.CopyCutFiles2Clipboard(true);
                Assert.True(new Files().IsDataFromCutInClipboard());

                album.View.PasteFilesFromClipboard(false, target, target, target, target);
                Assert.False(File.Exists(png));
                Assert.True(File.Exists(Path.Combine(target, "a.png")));
            }
        }

        [Fact]
        public void PasteIntoTheSameFolderPrefixesTheCopy()
        {
            string folder = Helpers.NewFolder();
            string png = Helpers.Picture(folder, "a.png");
            Files files = new Files();
            // Puts the path on the clipboard without a list view, so only Files is involved.
            files.CopyCutFiles2Clipboard(new StringCollection { png }, false);

            // Each paste into the file's own folder adds the prefix to the name it would collide
            // with, so the second paste gives a doubled prefix.
            Assert.True(files.PasteFilesFromClipboard(folder, false));
            Assert.True(files.PasteFilesFromClipboard(folder, false));

            Assert.True(File.Exists(Path.Combine(folder, "复件_a.png")));
            Assert.True(File.Exists(Path.Combine(folder, "复件_复件_a.png")));
        }

        [Fact]
        public void ClipboardIsAskedWhatItHolds()
        {
            Files files = new Files();
            // Emptying the clipboard first keeps data from earlier tests from making these checks
            // pass.
            Clipboard.Clear();
            Assert.False(files.IsDataFromCutInClipboard());
            Assert.False(files.IsFilesInClipBoard(".png"));

            using (Bitmap bmp = new Bitmap(10, 10))
            {
                // The album is disposed before the check, and the image must still be on the
                // clipboard afterwards.
                using (Album album = new Album())
                    album.View.CopyImage2Clipboard(bmp, false);
                Assert.True(files.IsMemImageInClipBoard());
            }
            Clipboard.SetText("album");
            Assert.True(files.IsTextInClipBoard());
        }
    }
}
