/*
 * Watches directories with FileSystemWatcher and sends each file event whose extension is in a
 * filter list to one window as a custom message. wParam and lParam carry file paths in the
 * message. The constructor sets the target window and the extensions. StartWatch builds one
 * recursive watcher per collected directory, StopWatch pauses them, and Dispose releases them. All
 * handlers share OldFilePath, the last path seen. The Deleted handler uses it to drop a delete
 * that comes right after an event on a path ending in "tmp". A rename away from such a path is
 * reported with the new path in both parameters.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using System.IO;


namespace oPhotoAlbum2
{
    /// <summary>
    /// ファイルシステムを監視するクラス
    /// </summary>
    public class oFileSystemWatch
    {
        //ファイルシステム監視で呼ばれるメッセージIDを定義
        const int WM_FILESYSTEM_CREATED = 0x5000;
        /// <summary>
        /// These IDs lie above WM_USER (0x0400) and below WM_APP (0x8000); the receiving window
        /// must handle these exact numbers.
        /// </summary>
        const int WM_FILESYSTEM_DELETED = 0x5001;
        const int WM_FILESYSTEM_RENAMED = 0x5002;
        const int WM_FILESYSTEM_CHANGED = 0x5003;
        
        /// <summary>
        /// One watcher per entry of strWatchDirs, in the same order; null until StartWatch first
        /// runs.
        /// </summary>
        private FileSystemWatcher[] fsWatchers;

        //メッセージ拡張
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SendMessage(
                                             IntPtr hwnd,    // 送りたい相手方のハンドル。
                                             int wMsg,       // 送りたいメッセージ
                                             string wParam,  // メッセージの詳細１
                                             string lParam   // メッセージの詳細２
                                             );
        //プライベート変数
        StringCollection strWatchDirs = new StringCollection();
        /// <summary>
        /// Extensions matched against Path.GetExtension, so entries need the leading dot, for
        /// example ".jpg"; with none given, no message is ever sent.
        /// </summary>
        StringCollection strFileFilters = new StringCollection();
        IntPtr hwndMsg = IntPtr.Zero;
        /// <summary>
        /// Starts as "0", which does not end with "tmp", so the first delete is not dropped.
        /// </summary>
        string OldFilePath = "0";
        
        //コンストラクタ
        public oFileSystemWatch(IntPtr hwndReceiveMsg, params string[] strFileTypes)
        {
            hwndMsg = hwndReceiveMsg;

            foreach (string strFileType in strFileTypes)
            {
                strFileFilters.Add(strFileType);
            }
        }

        //イベント関連メソッド
        public void Dispose()
        {
            if (fsWatchers == null)
            {
                return;
            }
            foreach (FileSystemWatcher watcher in fsWatchers)
            {
                watcher.EnableRaisingEvents = false;            
                watcher.Dispose();
            }
        }

        /// <summary>
        /// Matching is case-insensitive and checks the strFileFilters field. Example: "C:\a\B.JPG"
        /// gives ".jpg", which matches a ".JPG" filter. A path without an extension gives "" and
        /// matches only an empty filter.
        /// </summary>
        private bool IsSpecifyFileTypes(string strFilePath, StringCollection strFilters)
        {
            string strExt = Path.GetExtension(strFilePath).ToLower();

            foreach (string strFilter in strFileFilters)
            {
                string strFilter_ = strFilter.ToLower();
                if (strFilter_.CompareTo(strExt) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void FileSystemWatch_Created(Object sender, FileSystemEventArgs e)
        {
            // The path is recorded before filtering, so creating a file ending in "tmp" still
            // drops the next delete.
            OldFilePath = e.FullPath;
            //指定した拡張子の場合のみ処理送信する
            if (!IsSpecifyFileTypes(e.FullPath, strFileFilters))
            {
                return;
            }
            SendMessage(hwndMsg, WM_FILESYSTEM_CREATED, e.FullPath, null);
        }

        private void FileSystemWatch_Deleted(Object sender, FileSystemEventArgs e)
        {
            //二重発行の抑止
            if (OldFilePath.EndsWith("tmp", true, null))
            {
                OldFilePath = e.FullPath;
                return;
            }
            OldFilePath = e.FullPath;

            //指定した拡張子の場合のみ処理送信する
            if (!IsSpecifyFileTypes(e.FullPath, strFileFilters))
            {
                return;
            }
            SendMessage(hwndMsg, WM_FILESYSTEM_DELETED, e.FullPath, null);
        }

        private void FileSystemWatch_Renamed(Object sender, RenamedEventArgs e)
        {
            // tmpファイルの入力
            if (e.OldFullPath.EndsWith("tmp", true, null))
            {
                // This branch skips the extension filter and leaves OldFilePath unchanged.
                SendMessage(hwndMsg, WM_FILESYSTEM_RENAMED, e.FullPath, e.FullPath);               
                return;
            }
            OldFilePath = e.FullPath;

            //指定した拡張子の場合のみ処理送信する
            if (!IsSpecifyFileTypes(e.FullPath, strFileFilters))
            {
                return;
            }
            
            // The new path goes in wParam and the old path in lParam.
            SendMessage(hwndMsg, WM_FILESYSTEM_RENAMED, e.FullPath, e.OldFullPath);
        }

        private void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            OldFilePath = e.FullPath;

            //指定した拡張子の場合のみ処理送信する
            if (!IsSpecifyFileTypes(e.FullPath, strFileFilters))
            {
                return;
            }
            // With NotifyFilter limited to names and size, this handler fires mainly when a file's
            // size changes.
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                SendMessage(hwndMsg, WM_FILESYSTEM_CHANGED, e.FullPath, null);
            }
            
        }

        /// <summary>
        /// Directories from earlier calls stay in strWatchDirs, so each call replaces the earlier
        /// watchers with new ones for all of them.
        /// </summary>
        public void StartWatch(params string[] strWatchDirectories)
        {
            // Disposing first stops the old watchers before the array is rebuilt, so no directory
            // has two live watchers.
            Dispose();

            //監視ディレクトリを追加
            foreach (string strWatchDirectory in strWatchDirectories)
            {
                strWatchDirs.Add(strWatchDirectory);
            }

            int watchCounts = strWatchDirs.Count;
            fsWatchers = new FileSystemWatcher[watchCounts];

            //監視

            for (int i = 0; i < watchCounts; i++)
            {
                fsWatchers[i] = new FileSystemWatcher();
                fsWatchers[i].Path = strWatchDirs[i];
                fsWatchers[i].IncludeSubdirectories = true;
                // Filter "" watches every file; extension filtering happens in the handlers
                // instead.
                fsWatchers[i].NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size;
                fsWatchers[i].Filter = "";

                fsWatchers[i].Created += new FileSystemEventHandler(FileSystemWatch_Created);
                fsWatchers[i].Renamed += new RenamedEventHandler(FileSystemWatch_Renamed);
                fsWatchers[i].Deleted += new FileSystemEventHandler(FileSystemWatch_Deleted);
                fsWatchers[i].Changed += new FileSystemEventHandler(fileSystemWatcher_Changed);

                // Enabled only after all four handlers are attached, so no early event is lost to
                // a missing handler.
                fsWatchers[i].EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Watchers are paused, not disposed; only StartWatch, which builds new ones, resumes
        /// events.
        /// </summary>
        public void StopWatch()
        {
            if (fsWatchers == null)
            {
                return;
            }
            foreach (FileSystemWatcher watcher in fsWatchers)
            {
                watcher.EnableRaisingEvents = false;
            }
        }
        
    }
}
