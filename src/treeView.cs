/*
 * Fills a WinForms TreeView at construction with a root node for each drive, each holding one
 * level of subdirectory nodes. Node texts are drive or folder names, so a node's FullPath gives
 * the directory path that NodeUpdate lists.
 */
using System.Windows.Forms;
using System.IO;

namespace oPhotoAlbum2
{
    /// <summary>
    /// TreeViewの操作クラス
    /// </summary>
    public class treeView
    {
        #region　フィールド
        System.Windows.Forms.TreeView tv;
        #endregion

        #region　コンストラクタ
        public treeView(System.Windows.Forms.TreeView tree)
        {
            // The drives are read at once, so the control should be ready, with its ImageList set,
            // before this runs.
            this.tv = tree;
            ListDrives();
        }
        #endregion

        #region　メソッド
        /// <summary>
        /// Drive名をリストアップ
        /// </summary>
        private void ListDrives()
        {
            tv.Nodes.Clear();

            // ルートノードのみを追加
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            foreach (DriveInfo d in allDrives)
            {
                TreeNode nod = tv.Nodes.Add(d.Name);

                DriveType dt = d.DriveType;
                // Image 1 of the control's ImageList marks CD drives and image 0 marks every other
                // drive type.
                switch (dt)
                {
                    case DriveType.CDRom:
                        nod.ImageIndex = 1;
                        nod.SelectedImageIndex = 1;
                        break;
                    default:
                        nod.ImageIndex = 0;
                        nod.SelectedImageIndex = 0;
                        break;
                }
            }

            // 各ノードごとにサブディレクトリの子ノードを追加
            foreach (TreeNode n in tv.Nodes)
            {
                // Only one level is loaded per drive, enough for nodes to show an expand mark.
                NodeUpdate(n);
            }
        }

        /// <summary>
        /// ノードのアップデート
        /// </summary>
        private void NodeUpdate(TreeNode node)
        {
            try
            {

                // Clearing first lets a repeated call replace children instead of adding
                // duplicates.
                node.Nodes.Clear();

                // 指定したディレクトリのサブディレクトリを取得し、子ノードを作成
                DirectoryInfo di = new DirectoryInfo(node.FullPath);
                DirectoryInfo[] sds = di.GetDirectories();

                foreach (DirectoryInfo sd in sds)
                    node.Nodes.Add(sd.Name);
            }
            catch
            {
                
            }

        }
        #endregion
    }
}
