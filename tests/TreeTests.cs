/*
 * These tests check how the two tree wrappers fill a TreeView. treeView puts one node per drive
 * into the tree it is given, and fills the first drive's node with that drive's folders.
 * oTreeView.EnumDrives adds one named root node whose Tag is the folder path, with its direct
 * subfolders below it. EnumAllFile then fills in a node's subfolders when asked.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace oPhotoAlbum2.Tests
{
    public class TreeTests
    {
        [Fact]
        public void DriveTreeHasEveryDriveWithItsSubfolders()
        {
            TreeView tree = new TreeView();
            // Only the constructor's effect on the tree is checked, so the object is not kept.
            new treeView(tree);

            DriveInfo[] drives = DriveInfo.GetDrives();
            Assert.Equal(drives.Select(d => d.Name), tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The child nodes must follow GetDirectories order exactly, with no sorting.
            Assert.Equal(new DirectoryInfo(drives[0].Name).GetDirectories().Select(d => d.Name),
                tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void FolderTreeAddsSubfoldersOnce()
        {
            string root = Helpers.NewFolder();
            Directory.CreateDirectory(Path.Combine(root, "Trip", "Day1"));
            Directory.CreateDirectory(Path.Combine(root, "Home"));
            TreeView tree = new TreeView();
            oTreeView folders = new oTreeView(tree);

            folders.EnumDrives(root, "Album");

            TreeNode node = tree.Nodes[0];
            Assert.Equal("Album", node.Text);
            Assert.Equal(root, node.Tag);
            // The names are sorted here because the order of the subfolders is not asserted.
            Assert.Equal(new[] { "Home", "Trip" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            TreeNode trip = node.Nodes.Cast<TreeNode>().Single(n => n.Text == "Trip");
            Assert.Equal(Path.Combine(root, "Trip"), trip.Tag);

            // Day1 is one level further down, so it only appears once EnumAllFile is called on
            // Trip.
            folders.EnumAllFile(trip);
            // A second call must not add Day1 again. AlbumForm calls this every time a node is
            // selected.
            folders.EnumAllFile(trip);
            Assert.Equal("Day1", trip.Nodes.Cast<TreeNode>().Single().Text);
            Assert.Equal(Path.Combine(root, "Trip", "Day1"), trip.Nodes[0].Tag);
        }
    }
}
