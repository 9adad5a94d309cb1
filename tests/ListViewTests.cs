/*
 * These tests check how oListView lists a folder, follows it, and acts on its selection. Each test
 * builds a temporary folder from names, lists it in a shown window through AddItems2ListView, and
 * checks the ListView items, the image list, and the listFileInfo entries kept in item order. The
 * library posts 0x6000 back to the window after listing. In these tests LoadDocs2ListView is
 * called directly to turn the placeholder tiles into thumbnails. The change handlers named When…
 * are driven by direct calls here, not by a watcher.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace oPhotoAlbum2.Tests
{
    public class ListViewTests
    {
        /// <summary>
        /// ".png" names become 800x400 red pictures, other names with a dot become small text
        /// files, and names without a dot become subfolders.
        /// </summary>
        static string Folder(params string[] files)
        {
            string folder = Helpers.NewFolder();
            foreach (string name in files)
            {
                if (name.EndsWith(".png"))
                    Helpers.Picture(folder, name);
                else if (name.Contains("."))
                    File.WriteAllText(Path.Combine(folder, name), "data");
                else
                    Directory.CreateDirectory(Path.Combine(folder, name));
            }
            return folder;
        }

        [Fact]
        public void ListingShowsFoldersAndSupportedFilesAndTellsTheWindow()
        {
            string folder = Folder("sub", "a.png", "b.pdf", "c.txt");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);

                // c.txt is left out, so only the folder and the two supported files appear. Both
                // sides are sorted because item order is not what this check is about.
                Assert.Equal(new[] { "sub", "a.png", "b.pdf" }.OrderBy(n => n),
                    album.List.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(n => n));
                // The subfolder comes first in listFileInfo, ahead of the files.
                Assert.Equal("sub", album.View.listFileInfo[0].Name);
                ListViewItem png = album.List.FindItemWithText("a.png");
                Assert.Equal("PNG", png.SubItems[1].Text);
                // The size column uses integer division by 1024: for example, a 3,000-byte file
                // shows "2 KB".
                Assert.Equal((new FileInfo(Path.Combine(folder, "a.png")).Length / 1024) + " KB", png.SubItems[3].Text);
                Assert.Equal("800x400", png.SubItems[4].Text);
                Assert.Equal("PDF", album.List.FindItemWithText("b.pdf").SubItems[1].Text);
                // There is one tile per listed item, the folder included.
                Assert.Equal(3, album.List.LargeImageList.Images.Count);
                // The listing tells the window it has finished, which AlbumForm answers by loading
                // the thumbnails.
                Assert.Contains(album.Form.Received, m => m.Key == 0x6000);

                // Skipped files, wherever the folder lists them, leave every item on its own tile.
                string mixed = Folder(Enumerable.Range(0, 8).SelectMany(i => new[] { i + ".txt", i + ".png" }).ToArray());
                album.View.AddItems2ListView(album.Form.Handle, mixed);
                // The folder holds 16 files, but only the 8 pictures are listed, and their image
                // indices must run 0 to 7 with no gaps.
                Assert.Equal(Enumerable.Range(0, 8), album.List.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
            }
        }

        [Fact]
        public void ThumbnailsReplaceThePlaceholders()
        {
            string folder = Folder("a.png", "b.png");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                // Right after listing, the tile is only a placeholder, so the picture's red is not
                // there yet.
                Assert.NotEqual(Color.Red.ToArgb(), album.Image(1).GetPixel(40, 30).ToArgb());

                album.View.LoadDocs2ListView(true);
                album.Form.Refresh();

                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(Color.Red.ToArgb(), album.Image(i).GetPixel(40, 30).ToArgb());
                    // The red sits at the middle of the tile while the top rows stay white. This
                    // is the letterboxing that ThumbnailTests checks in detail.
                    Assert.Equal(Color.White.ToArgb(), album.Image(i).GetPixel(40, 2).ToArgb());
                }
            }
        }

        [Fact]
        public void OneFileIsAddedAtTheEnd()
        {
            string folder = Folder("a.png");
            string other = Helpers.Picture(Helpers.NewFolder(), "z.png");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                // Adds a file from another folder, with a zero handle. Its thumbnail is drawn at
                // once, with no LoadDocs2ListView call needed.
                album.View.LoadDoc2ListView(other, IntPtr.Zero);

                Assert.Equal("z.png", album.List.Items[1].Text);
                // The new item takes the next image index, so items and tiles stay aligned.
                Assert.Equal(1, album.List.Items[1].ImageIndex);
                Assert.Equal(other, album.View.listFileInfo[1].FullName);
                Assert.Equal(Color.Red.ToArgb(), album.Image(1).GetPixel(40, 30).ToArgb());
            }
        }

        [Fact]
        public void NewImageSizeIsUsedForListingAndThumbnails()
        {
            string folder = Folder("a.png");
            using (Album album = new Album())
            {
                // The size is set before listing, so both the tiles and the thumbnails use 120x90.
                // The centre pixel (60, 45) must then be red.
                album.View.SetImageSize(120, 90);
                album.View.AddItems2ListView(album.Form.Handle, folder);
                album.View.LoadDocs2ListView(true);

                Assert.Single(album.View.listFileInfo);
                Assert.Equal(new Size(120, 90), album.Image(0).Size);
                Assert.Equal(Color.Red.ToArgb(), album.Image(0).GetPixel(60, 45).ToArgb());
            }
        }

        [Fact]
        public void SelectionByNamePathAndIndex()
        {
            string folder = Folder("a.png", "b.png", "c.avi");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                Assert.False(album.View.IsSelectedItem());
                // With nothing selected, the path list is null, not empty.
                Assert.Null(album.View.GetSlectedFilePaths());

                album.View.SetSlectedFromFileName("b.png");
                Assert.True(album.View.IsSelectedItem());
                Assert.Equal(Path.Combine(folder, "b.png"), album.View.GetFirstSelectedFilePath());
                // The test expects a png to count as a file that can be read by OCR, and an avi
                // not to.
                Assert.True(album.View.IsCanOcrFile());

                album.View.SetSlectedFromFilePath(Path.Combine(folder, "a.png"));
                int avi = album.List.FindItemWithText("c.avi").Index;
                // Selecting by path and by index adds to the selection rather than replacing it,
                // which is why three paths are selected below.
                album.View.SetSlectedFromItemIndex(avi);
                Assert.Equal(3, album.View.GetSlectedFilePaths().Count);
                // First and last are taken in list order, not in the order the items were
                // selected.
                Assert.Equal(album.View.listFileInfo[0].FullName, album.View.GetFirstSelectedFilePath());
                Assert.Equal(album.View.listFileInfo[2].FullName, album.View.GetLastSelectedFilePath());

                // Clears the selection so that only the avi is selected when the OCR check is
                // asked.
                album.List.SelectedItems.Clear();
                album.View.SetSlectedFromItemIndex(avi);
                Assert.False(album.View.IsCanOcrFile());
            }
        }

        [Fact]
        public void NavigationSkipsFoldersAndOtherTypes()
        {
            string folder = Folder("sub", "a.png", "b.pdf", "c.avi");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                // The expected order skips the subfolder (File.Exists is false for it) and the
                // avi, leaving a.png and b.pdf in list order.
                string[] pages = album.View.listFileInfo.Select(f => f.FullName)
                    .Where(p => !p.EndsWith(".avi") && File.Exists(p)).ToArray();

                Assert.Equal(pages[0], album.View.GetFirstFilePath());
                Assert.Equal(pages[1], album.View.GetLastFilePath());
                Assert.Equal(pages[1], album.View.GetNextFilePath(pages[0]));
                // Stepping past either end gives null, not a wrap-around.
                Assert.Null(album.View.GetNextFilePath(pages[1]));
                Assert.Equal(pages[0], album.View.GetPreFilePath(pages[1]));
                Assert.Null(album.View.GetPreFilePath(pages[0]));

                string single = Folder("a.png");
                // Listing again replaces the earlier contents, so a folder with one file gives
                // that file as the first path.
                album.View.AddItems2ListView(album.Form.Handle, single);
                Assert.Equal(Path.Combine(single, "a.png"), album.View.GetFirstFilePath());
            }
        }

        [Fact]
        public void DeleteRemovesFromDiskAndListKeepingImagesAligned()
        {
            string folder = Folder("a.png", "b.png", "c.png");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                string first = album.View.listFileInfo[0].FullName;
                // DeleteFiles acts on the selection, so item 0 is selected first.
                album.View.SetSlectedFromItemIndex(0);

                album.View.DeleteFiles();

                Assert.False(File.Exists(first));
                Assert.Equal(2, album.List.Items.Count);
                Assert.Equal(2, album.List.LargeImageList.Images.Count);
                // After a removal, the image indices are renumbered so they still run from 0 with
                // no gap.
                Assert.Equal(new[] { 0, 1 }, album.List.Items.Cast<ListViewItem>().Select(i => i.ImageIndex));
                Assert.DoesNotContain(album.View.listFileInfo, f => f.FullName == first);

                string second = album.View.listFileInfo[1].FullName;
                // Deleting by path needs no selection.
                album.View.DelteFilesFromFilePath(second);
                Assert.False(File.Exists(second));
                Assert.Single(album.List.Items);
            }
        }

        [Fact]
        public void LabelEditRenamesTheFile()
        {
            string folder = Folder("a.png");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                album.View.SetSlectedFromItemIndex(0);
                album.View.RenameFIles();

                // Raises AfterLabelEdit as if the user had typed the name. The library renames the
                // file on disk and updates listFileInfo.
                album.List.EndEdit(0, "renamed.png");

                Assert.False(File.Exists(Path.Combine(folder, "a.png")));
                Assert.True(File.Exists(Path.Combine(folder, "renamed.png")));
                Assert.Equal(Path.Combine(folder, "renamed.png"), album.View.listFileInfo[0].FullName);
            }
        }

        [Fact]
        public void ListFollowsTheFolder()
        {
            string folder = Folder("a.png");
            using (Album album = new Album())
            {
                album.View.AddItems2ListView(album.Form.Handle, folder);
                string b = Helpers.Picture(folder, "b.png");
                album.View.WhenFileBeCreatedInFolder(b);
                // The second notice for the same path must not add a duplicate item.
                album.View.WhenFileBeCreatedInFolder(b);
                Assert.Equal(2, album.List.Items.Count);

                string c = Path.Combine(folder, "c.png");
                File.Move(b, c);
                // The new path comes first and the old one second, which matches AlbumForm passing
                // WParam then LParam.
                album.View.WhenFileBeRenamedInFolder(c, b);
                Assert.Equal("c.png", album.List.Items[1].Text);
                Assert.Equal(c, album.View.listFileInfo[1].FullName);

                using (Bitmap blue = new Bitmap(80, 60))
                {
                    using (Graphics g = Graphics.FromImage(blue))
                        g.Clear(Color.Blue);
                    blue.Save(c);
                }
                // After the file is rewritten, the change handler must rebuild its thumbnail, so
                // the tile turns blue.
                album.View.WhenFileBeChangedInFolder(c);
                Assert.Equal(Color.Blue.ToArgb(), album.Image(1).GetPixel(40, 30).ToArgb());

                // The test never deletes c itself and expects it to be gone after the handler
                // runs. The item and the listFileInfo entry are removed too.
                album.View.WhenFileBeDeleteInFolder(c);
                Assert.False(File.Exists(c));
                Assert.Single(album.List.Items);
                Assert.Single(album.View.listFileInfo);
            }
        }
    }
}
