// The library's caller: a photo-album window with a folder tree and a thumbnail list.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using oPhotoAlbum2;

namespace Example
{
    class AlbumForm : Form
    {
        readonly TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 220 };
        readonly ListView list = new ListView { Dock = DockStyle.Fill };
        readonly oTreeView folders;
        readonly oListView album;
        oFileSystemWatch watch;
        string folder;

        AlbumForm(string root)
        {
            Text = "Photo album";
            Width = 900;
            Height = 600;
            // The list must be added before the left-docked tree, because docking lays out the
            // last-added control first. The tree then takes its 220 pixels and the list fills the
            // rest.
            Controls.Add(list);
            Controls.Add(tree);
            folders = new oTreeView(tree);
            album = new oListView(list);

            // Each selection lists the chosen folder and restarts the watch on it.
            tree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { ShowFolder(e.Node); };
            list.ContextMenu = new ContextMenu(new[]
            {
                new MenuItem("Open", delegate { album.OpenFileWithDefaulSystemApp(); }),
                new MenuItem("Open folder", delegate { album.OpenWindwosDirectoryFromSelect(); }),
                new MenuItem("Edit in Paint", delegate { album.OpenFileWithMsPaint(); }),
                new MenuItem("Copy", delegate { album.CopyCutFiles2Clipboard(false); }),
                new MenuItem("Cut", delegate { album.CopyCutFiles2Clipboard(true); }),
                new MenuItem("Paste", delegate { album.PasteFilesFromClipboard(false, folder, folder, folder, folder); }),
                new MenuItem("Delete", delegate { album.DeleteFiles(); }),
                new MenuItem("Rename", delegate { album.RenameFIles(); }),
            });

            // The root node is named after the last part of the path: for example,
            // "/home/me/photos" gives "photos".
            folders.EnumDrives(root, Path.GetFileName(root));
        }

        void ShowFolder(TreeNode node)
        {
            // The node's Tag holds the folder path, as set by EnumDrives and EnumAllFile.
            folders.EnumAllFile(node);
            folder = node.Tag.ToString();
            // The handle lets the list post 0x6000 back to this window, which WndProc answers by
            // loading the thumbnails.
            album.AddItems2ListView(Handle, folder);

            // The old watcher is disposed, so only the folder shown sends change messages.
            if (watch != null)
                watch.Dispose();
            watch = new oFileSystemWatch(Handle, ".jpg", ".png", ".bmp", ".pdf", ".avi", ".rtf");
            watch.StartWatch(folder);
        }

        protected override void WndProc(ref Message m)
        {
            // Only 0x5000 to 0x5003 carry a string pointer in WParam, so other messages are not
            // read as text.
            string path = m.Msg >= 0x5000 && m.Msg <= 0x5003 ? Marshal.PtrToStringAnsi(m.WParam) : null;
            switch (m.Msg)
            {
                case 0x6000: album.LoadDocs2ListView(true); break;
                case 0x5000: album.WhenFileBeCreatedInFolder(path); break;
                case 0x5001: album.WhenFileBeDeleteInFolder(path); break;
                // WParam holds the new path and LParam the old one.
                case 0x5002: album.WhenFileBeRenamedInFolder(path, Marshal.PtrToStringAnsi(m.LParam)); break;
                case 0x5003: album.WhenFileBeChangedInFolder(path); break;
            }
            // Every message, handled or not, still goes to the base window procedure.
            base.WndProc(ref m);
        }

        [STAThread]
        static void Main(string[] args)
        {
            // With no argument, the current directory is used. The full path makes sure
            // Path.GetFileName has a name to show for ".".
            string root = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            Application.Run(new AlbumForm(root));
        }
    }
}
