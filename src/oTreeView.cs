/*
 * Fills a TreeView with a root node for a given folder and one level of its subfolders; each
 * node's Tag holds its full path. EnumAllFile can be called again on any node to load that node's
 * children on demand, and it does nothing for a node that already has children.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace oPhotoAlbum2
{
    public class oTreeView
    {
        public TreeView tv;

        public oTreeView(TreeView tree)
        {
            this.tv = tree;
        }

        //添加根目录节点并枚举其子目录
        public void EnumDrives(string filePath,string filename)
        {
            TreeNode tdRoot = new TreeNode(filename);

            tdRoot.Tag = filePath;
            tv.Nodes.Add(tdRoot);

            EnumAllFile(tdRoot);
            // Expands the one level loaded so far; deeper levels appear only when EnumAllFile is
            // called for those nodes.
            tv.ExpandAll();
        }     
        
        //枚举所有子目录
        public void EnumAllFile(TreeNode ParNode)
        {
            string path=ParNode.Tag.ToString();

            // The trailing separator lets LastIndexOf below find where the child name starts. For
            // example, "/photos" becomes "/photos/" (on Windows "C:\Photos\"), and the child
            // "/photos/Trip" gets the text "Trip".
            if (path.Substring(path.Length - 1) != Path.DirectorySeparatorChar.ToString())
                path += Path.DirectorySeparatorChar;

            // A node that already has children is left alone, so repeated calls do not add
            // duplicates.
            if (ParNode.Nodes.Count != 0)
                return;

            try
            {
                // Access errors and missing paths throw here; the catch below swallows them and
                // leaves the node without children.
                string[] dirs = Directory.GetDirectories(path);

                // Returning before BeginUpdate means a folder with no subfolders never leaves the
                // tree suspended.
                if (dirs.Length == 0)
                    return;

                tv.BeginUpdate();

                TreeNode tChild;
                foreach (string str in dirs)
                {
                    tChild = new TreeNode();
                    tChild.Text = str.Substring(path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    tChild.ImageIndex = 2;
                    tChild.SelectedImageIndex = 1;
                    // The Tag keeps the full path that a later EnumAllFile call on this node
                    // reads.
                    tChild.Tag = str;
                    ParNode.Nodes.Add( tChild);
                }
                tv.Select();
                tv.EndUpdate();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }



       
    }

}
