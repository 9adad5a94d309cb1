/*
 * Drives a WinForms ListView as a file browser over three parallel structures: the view's items,
 * listFileInfo, and an ImageList, where item i, listFileInfo[i] and image slot i describe the same
 * file or folder. AddItems2ListView fills them from folders using placeholder images and then
 * sends WM_ADDITEMS_FINISHED to a window; LoadDocs2ListView replaces the placeholders with
 * thumbnails from Thumbnail. Selection queries, next and previous navigation and the file
 * operations (open, copy, cut, paste, delete, rename) convert item indices into listFileInfo
 * paths, and the When* methods apply outside file changes. Every insert or removal has to keep all
 * three structures in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace oPhotoAlbum2
{
    public class oListView
    {
        /// <summary>
        /// The window handle given to AddItems2ListView receives this message number, so its
        /// message handler has to check for the same value.
        /// </summary>
        private const int WM_ADDITEMS_FINISHED = 0x6000;


        private ListView lv;
        private ImageList il;

        private Thumbnail thumb;


        /// <summary>
        /// SendMessage is synchronous: it returns only after the receiving window has handled the
        /// message.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(
            IntPtr hwnd
            , int wMsg
            , int wParam
            , int lParam);


      



        /// <summary>
        /// Sizing is applied to the il field rather than to imgList; the constructor passes il as
        /// imgList, so il must be assigned before this runs.
        /// </summary>
        protected void ListViewInit(ListView list, ImageList imgList)
        {
            lv = list;
            // Allows in-place renaming; a finished edit reaches lv_AfterLabelEdit, which renames
            // the file on disk.
            lv.LabelEdit = true;

            lv.LargeImageList = imgList;

            lv.AfterLabelEdit += new LabelEditEventHandler(lv_AfterLabelEdit);

            // 80x60 is the starting thumbnail size; the constructor builds thumb from it and
            // SetImageSize replaces both.
            il.ImageSize = new Size(80, 60);
            il.ColorDepth = ColorDepth.Depth24Bit;
            // Creating the handle makes the list copy each added image, so the callers may
            // dispose theirs.
            IntPtr hImageList = il.Handle;

        }

        Files fs = new Files();

        List<int> listSelectedItemIndex = new List<int>();

        /// <summary>
        /// Entry i describes lv.Items[i]; folders are stored as FileInfo objects for the folder
        /// path so positions stay aligned with the items.
        /// </summary>
        public List<FileInfo> listFileInfo = new List<FileInfo>();



        /// <summary>
        /// The image list is created before ListViewInit because that method sizes it, and thumb is
        /// built afterwards because it reads that size.
        /// </summary>
        public oListView(ListView list)
        {
            il = new ImageList();
            ListViewInit(list, il);

            thumb = new Thumbnail(il.ImageSize.Width,il.ImageSize.Height);

            fs =new Files();
        }


        //set image size
        public void SetImageSize(int w, int h)
        {
            // Dispose drops the image list, fs and listFileInfo; they are rebuilt below, but
            // existing items keep their text while the new list and image list are empty, so the
            // view has to be filled again before any index-based method runs.
            this.Dispose();

            this.il = new ImageList();
            lv.LargeImageList = il;
            this.il.ImageSize = new Size(w, h);
            this.il.ColorDepth = ColorDepth.Depth24Bit;
            // Creating the handle has the same purpose as in ListViewInit: each added image is
            // copied into the list.
            IntPtr hImageList = il.Handle;

            thumb = new Thumbnail(w, h);
            fs = new Files();
            listFileInfo = new List<FileInfo>();
        }

        /// <summary>
        /// delete object with release
        /// </summary>
        public void Dispose()
        {
            // After Dispose, methods that use il, fs or listFileInfo throw until SetImageSize
            // builds them again; lv and thumb are left alone.
            if (il != null)
            {
                il.Dispose();
                il = null;
            }

            if (fs != null)
            {
                fs.Dispose();
                fs = null;
            }

            if (listFileInfo != null)
            {
                listFileInfo.Clear();
                listFileInfo = null;
            }
        }


        /// <summary>
        /// Each folder adds its subfolders first and then its files with a supported extension.
        /// Each entry gets the same placeholder image, and its ImageIndex is the running count, so
        /// item i shows image slot i.
        /// </summary>
        public void AddItems2ListView(IntPtr hwndReceiveMsg, params string[] strFolderName)
        {
            if (strFolderName == null)
                return;
            int nItemCount = 0;
            il.Images.Clear();
            listFileInfo.Clear();
            lv.Items.Clear();

            Image image = null;
            string strWidth = null;
            string strHeight = null;

            int nFolderCount = strFolderName.Length;

            // One translucent blue bitmap serves as the placeholder for every entry, because the
            // image list copies it on each Add.
            Bitmap bmp = new Bitmap(il.ImageSize.Width, il.ImageSize.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.FromArgb(50, Color.Blue));

            // BeginUpdate stops the list from repainting on every Add until EndUpdate.
            lv.BeginUpdate();
            for (int k = 0; k < nFolderCount; k++)
            {
                // A missing or unreadable folder makes GetDirectories or GetFiles throw; nothing
                // here catches it, and items already added stay in the view.
                DirectoryInfo directoryInfo = new DirectoryInfo(strFolderName[k]);

                foreach (DirectoryInfo dirInfo in directoryInfo.GetDirectories())
                {
                    // Folders get a name and image but no subitems; the FileInfo only keeps the
                    // folder's position and path.
                    FileInfo info = new FileInfo(dirInfo.FullName);
                    ListViewItem itemTemp = new ListViewItem(dirInfo.Name, nItemCount++);
                    listFileInfo.Add(info);                                     
                    lv.Items.Add(itemTemp);
                  
                    il.Images.Add(bmp);
                }

                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    ListViewItem itemTemp = new ListViewItem(fileInfo.Name, nItemCount++);
                    switch (fileInfo.Extension.ToLower())
                    {
                        case ".pdf":
                            itemTemp.SubItems.Add("PDF");
                            break;
                        case ".jpg":
                            itemTemp.SubItems.Add("JPEG");
                            // Image.FromFile keeps the file locked until the image is disposed,
                            // which happens just after the switch once the width and height have
                            // been read.
                            image = Image.FromFile(fileInfo.FullName);
                            strWidth = image.Width.ToString();
                            strHeight = image.Height.ToString();
                            break;
                        case ".bmp":
                            itemTemp.SubItems.Add("BMP");
                            image = Image.FromFile(fileInfo.FullName);
                            strWidth = image.Width.ToString();
                            strHeight = image.Height.ToString();
                            break;
                        case ".png":
                            itemTemp.SubItems.Add("PNG");
                            image = Image.FromFile(fileInfo.FullName);
                            strWidth = image.Width.ToString();
                            strHeight = image.Height.ToString();
                            break;
                        case ".avi":
                            itemTemp.SubItems.Add("Video file");
                            break;
                        case ".rtf":
                            itemTemp.SubItems.Add("Rich Text format");
                            break;

                        // Unsupported extensions are skipped before anything is added to the view,
                        // listFileInfo or the image list, and give back their image index.
                        default: //不添加其他类型的文件
                            {
                                nItemCount--;
                                continue;
                            }
                    }
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                    // The entry, item and placeholder are added together so that index i refers to
                    // the same file in all three.
                    listFileInfo.Add(fileInfo);
                    lv.Items.Add(itemTemp);
                    il.Images.Add(bmp);

                    // Subitems follow the type column: last access date, size, and for images the
                    // dimensions. Size uses integer division, so 1500 bytes shows "1 KB" and 500
                    // bytes shows "0 KB".
                    itemTemp.SubItems.Add(fileInfo.LastAccessTime.ToShortDateString());
                    itemTemp.SubItems.Add((fileInfo.Length / 1024).ToString() + " KB");

                    // strWidth and strHeight were set in this iteration only for these three
                    // formats, so only they get a dimensions column.
                    if (fileInfo.Extension.ToLower() == ".png" || fileInfo.Extension.ToLower() == ".jpg" || fileInfo.Extension.ToLower() == ".bmp")
                    {
                        itemTemp.SubItems.Add(strWidth + "x" + strHeight);
                    }

                    lv.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
            }
            lv.EndUpdate();
            lv.Update();
            lv.Refresh();

            // The placeholder bitmap can be released because the image list keeps its own copies.
            bmp.Dispose();
            bmp = null;
            g.Dispose();
            g = null;

            //通知主线程
            SendMessage(hwndReceiveMsg, WM_ADDITEMS_FINISHED, 0, 0);
        }

        /// <summary>
        /// Folders use the bundled stack icon, pdf, avi and rtf files use bundled icons under Res,
        /// and any other file is passed as its own path; thumb then makes the image, and a null
        /// from it is passed on. The EndsWith checks are case-sensitive, so "A.PDF" is passed to
        /// thumb as itself rather than mapped to the pdf icon.
        /// </summary>
        private Image GetThumbnailEx(string strFilePath,IntPtr hbit)
        {
            if (strFilePath == null)
                return null;

            Image image;
            string strFilePathTemp=strFilePath;

            //文件夹图标
            if (Directory.Exists(strFilePathTemp))
            {
                strFilePathTemp = Application.StartupPath + @"\Res\stack_icon.png";

                // A folder whose name ends in one of these extensions, such as "Scans.pdf", is
                // given that type's icon; the checks below then set the same icon again.
                if (strFilePath.EndsWith(".pdf"))
                {
                    strFilePathTemp = Application.StartupPath + @"\Res\pdf_icon.png";
                }
                else if (strFilePath.EndsWith(".avi"))
                {
                    strFilePathTemp = Application.StartupPath + @"\Res\movie_icon.png";
                }
                else if (strFilePath.EndsWith(".rtf"))
                {
                    strFilePathTemp = Application.StartupPath + @"\Res\ocr_rtf.png";
                }
            }


            //pdf
            if (strFilePath.EndsWith(".pdf"))
            {
                strFilePathTemp = Application.StartupPath + @"\Res\pdf_icon.png";
            }
            else if (strFilePath.EndsWith(".avi"))//avi
            {
                strFilePathTemp = Application.StartupPath + @"\Res\movie_icon.png";
            }
            else if (strFilePath.EndsWith(".rtf"))
            {
                strFilePathTemp = Application.StartupPath + @"\Res\ocr_rtf.png";
            }

            image = thumb.GetThumbnail(strFilePathTemp, hbit);

            return image;

        }

        /// <summary>
        /// Adds one entry at the end: the image goes to the last slot, the new item takes that slot
        /// as its ImageIndex, and the FileInfo is appended, so all three grow together. A null
        /// thumbnail returns before anything is added, which keeps them aligned. Only the type
        /// subitem is filled, not date, size or dimensions.
        /// </summary>
        public void LoadDoc2ListView(string strFilePath,IntPtr  hbit)
        {
            Image imageThumbnail = GetThumbnailEx(strFilePath,hbit);
            if (imageThumbnail == null)
                return;

            il.Images.Add(imageThumbnail);

            int index = il.Images.Count - 1;

            lv.Items.Add(Path.GetFileName(strFilePath));

            int nItemIndex = lv.Items.Count - 1;

            lv.Items[nItemIndex].ImageIndex = index;


            //添加文件信息
            FileInfo fileInfo = new FileInfo(strFilePath);
            listFileInfo.Add(fileInfo);

            // A clone is kept because imageThumbnail is disposed further down; test() draws this
            // copy.
            imgtest = (Image)imageThumbnail.Clone();

            switch (fileInfo.Extension.ToLower())
            {
                case ".pdf":
                    lv.Items[nItemIndex].SubItems.Add("PDF");
                    break;
                case ".jpg":
                    lv.Items[nItemIndex].SubItems.Add("JPEG");
                    break;
                case ".bmp":
                    lv.Items[nItemIndex].SubItems.Add("BMP");
                    break;
                case ".png":
                    lv.Items[nItemIndex].SubItems.Add("PNG");
                    break;
                case ".avi":
                    lv.Items[nItemIndex].SubItems.Add("Video file");
                    break;
                case ".rtf":
                    lv.Items[nItemIndex].SubItems.Add("Rich Text format");
                    break;

            }

            // The image list already holds a copy, so the original is released here.
            imageThumbnail.Dispose();
            imageThumbnail = null;

           lv.Items[nItemIndex].EnsureVisible();
        }
        Image imgtest;
        /// <summary>
        /// Draws the most recently loaded thumbnail stretched into a 200x200 square at the window's
        /// origin; LoadDoc2ListView must have run at least once first.
        /// </summary>
        public void test(IntPtr ptir)
        {
        Graphics g=   Graphics.FromHwnd(ptir);
        Rectangle rTest = new Rectangle(0, 0, 200, 200);
        g.DrawImage(imgtest,rTest);
        g.Dispose();


        }

        /// <summary>
        /// Assumes AddItems2ListView made one image slot per item in the same order, so slot i
        /// belongs to item i.
        /// </summary>
        public void LoadDocs2ListView(bool bReplace)
        {
            int nItemCount=listFileInfo.Count;

            if (nItemCount <= 0)
                return;

            for (int i = 0; i < nItemCount; i++)
            {
                // Repaints once the first six slots (0 to 5) are replaced, so those thumbnails
                // appear while the rest load.
                if (i == 6)
                {
                    lv.Refresh();
                }

                Image imageThumbnail = GetThumbnailEx(listFileInfo[i].FullName, IntPtr.Zero);

                if (imageThumbnail != null)
                {
                    // Assigning the slot copies the image into the list, so the thumbnail can be
                    // disposed right after.
                    il.Images[i] = imageThumbnail;
                    lv.Items[i].ImageIndex = i;
                    imageThumbnail.Dispose();
                    imageThumbnail = null;
                }
                else
                {
                    // A null thumbnail ends the pass, and every later item keeps its placeholder.
                    break;
                }
            }

            lv.Refresh();
            lv.Items[nItemCount - 1].EnsureVisible();
        }

        #region 操作

        /// <summary>
        /// 设置listview聚焦
        /// </summary>
        public void SetSlectedFromFileName(
            string strFileName)
        {
            if (strFileName == null)
                return;

            // FindItemWithText returns the first item whose text begins with the given string, so
            // it can find an item whose name only starts with strFileName.
            ListViewItem itemTemp = lv.FindItemWithText(strFileName);
            if (itemTemp == null)
                return;

            int index = itemTemp.Index;

            lv.Select();
            lv.Items[index].Selected = true;

            //确保可见
            lv.Items[index].EnsureVisible();
        }

        public void SetSlectedFromFilePath(string strFilePath)
        {
            if (strFilePath == null)
                return;

            string strFileName = Path.GetFileName(strFilePath);

            SetSlectedFromFileName(strFileName);
        }

        /// <summary>
        /// No range check: an index outside the item list throws.
        /// </summary>
        public void SetSlectedFromItemIndex(int index)
        {
            lv.Select();
            lv.Items[index].Selected = true;
        }



        
        #endregion


        /// <summary>
        /// 是否有选中的项
        /// </summary>
        public bool IsSelectedItem()
        {
            int nItemCount=lv.SelectedItems.Count;
            if (nItemCount <= 0)
                return false;

            return true;
        }

        /// <summary>
        /// 是否可进行文字识别
        /// </summary>
        public bool IsCanOcrFile()
        {
            if (!IsSelectedItem())
                return false;

            int index=lv.SelectedItems[0].Index;
            // Only .avi is rejected, so folders (whose Extension is empty) and every other type
            // return true.
            string strType = listFileInfo[index].Extension.ToLower();
            
            //视频
            if(strType==".avi")
                return false;

            return true;
        }
        /// <summary>
        /// 获取第一个选中项的全路径
        /// </summary>
        public string  GetFirstSelectedFilePath()
        {
            string strFilePath=null;

            if (!IsSelectedItem())
                return null;

            int nSelectItemIndx = lv.SelectedItems[0].Index;

            // Converts the item's position into a path through listFileInfo, which relies on the
            // two staying aligned.
            strFilePath = listFileInfo[nSelectItemIndx].FullName;

            return strFilePath;
        }

        /// <summary>
        /// 获取最后一个选中项的全路径
        /// </summary>
        public string  GetLastSelectedFilePath()
        {
            string strFilePath = null;

            if (!IsSelectedItem())
                return null;

            int nSelectItemCount = lv.SelectedItems.Count;

            // Takes the last entry of the SelectedItems collection, which differs from the first
            // only when several items are selected.
            int nSelectItemIndx = lv.SelectedItems[nSelectItemCount-1].Index;

            strFilePath = listFileInfo[nSelectItemIndx].FullName;

            return strFilePath;        
        }

        /// <summary>
        /// 获取所有选中项的全路径
        /// </summary>
        public StringCollection GetSlectedFilePaths()
        {
            if (!IsSelectedItem())
                return null;

            StringCollection strC = new StringCollection();

            foreach (ListViewItem itemTemp in lv.SelectedItems)
            {
                int index = itemTemp.Index;
                
                string FilePath = listFileInfo[index].FullName;
                strC.Add(FilePath);
            }

            return strC;
           
        }

        /// <summary>
        /// 获取下一个文件的全路径
        /// </summary>
        public string GetNextFilePath(string strCurFilePath)
        {
            if (strCurFilePath == null)
                return null;

            string strNextFilePath = null;

            // The current file is found by its name in the view, not by its full path.
            ListViewItem itemTemp = lv.FindItemWithText(
                Path.GetFileName(strCurFilePath));

            if (itemTemp == null)
                return null;

            int index = itemTemp.Index;
                          
            int nItemCount=listFileInfo.Count;
            // Scans forward for the next pdf, bmp, jpg or png entry and skips folders, avi and
            // rtf. For example, with [a.jpg, clip.avi, b.png] and a.jpg current, the result is
            // b.png; null means nothing later qualifies.
            for(int i=index+1;i<nItemCount;i++)
            {
                switch(listFileInfo[i].Extension.ToLower())
                {
                    case ".pdf":
                    case ".bmp":
                    case ".jpg":
                    case ".png":
                        {
                            strNextFilePath = listFileInfo[i].FullName;

                        }
                        break;
                    default:           
                        break;
                
                }

                if (strNextFilePath != null)
                    break;
            }


            return strNextFilePath;
        }

        /// <summary>
        /// 获取上一个文件的全路径
        /// </summary>
        public string GetPreFilePath(string strCurFilePath)
        {
            if (strCurFilePath == null)
                return null;

            string strPreFilePath = null;

            ListViewItem itemTemp = lv.FindItemWithText(
                Path.GetFileName(strCurFilePath));

            if (itemTemp == null)
                return null;

            int index = itemTemp.Index;

            // Mirror of GetNextFilePath: scans backward from the item before the current one and
            // returns null when nothing earlier qualifies.
            for (int i = index-1; i >=0; i--)
            {
                switch (listFileInfo[i].Extension.ToLower())
                {
                    case ".pdf":
                    case ".bmp":
                    case ".jpg":
                    case ".png":
                        {
                            strPreFilePath  = listFileInfo[i].FullName;

                        }
                        break;
                    default:
                        break;

                }

                if (strPreFilePath  != null)
                    break;
            }


            return strPreFilePath;
        }
        public string GetLastFilePath()
        {
            string strLastFilePath = null;                        
            int nItemCount = listFileInfo.Count;
            // Scans from the end, so an empty list or one without a pdf or image entry gives null.
            for (int i = nItemCount - 1; i >= 0; i--)
            {
                switch (listFileInfo[i].Extension.ToLower())
                {
                    case ".pdf":
                    case ".bmp":
                    case ".jpg":
                    case ".png":
                        {
                            strLastFilePath = listFileInfo[i].FullName;

                        }
                        break;
                    default:
                        break;

                }

                if (strLastFilePath != null)
                    break;
            }

            return strLastFilePath;
        }
        public string GetFirstFilePath()
        {
            string strFirstFilePath = null;

            // Loops over lv.Items.Count but indexes listFileInfo, so both must be the same length.
            // Until a match is found each item is tested; after that only item 0 is retested. With
            // [Trip (folder), x.jpg, y.png], i=1 picks x.jpg, and at i=2 the folder at index 0
            // does not qualify, so x.jpg is returned.
            for (int i = 0; i < lv.Items.Count;i++ )
            {
                if (string.IsNullOrEmpty(strFirstFilePath) ||
                    string.IsNullOrEmpty(listFileInfo[0].FullName))
                {

                    switch (listFileInfo[i].Extension.ToLower())
                    {
                        case ".bmp":
                        case ".jpg":
                        case ".png":
                        case ".pdf":
                            {
                                strFirstFilePath = listFileInfo[i].FullName;
                            }
                            break;
                    }               
                   
                }
                else
                {
                    switch (listFileInfo[0].Extension.ToLower())
                    {
                        case ".bmp":
                        case ".jpg":
                        case ".png":
                        case ".pdf":
                            {
                                strFirstFilePath = listFileInfo[0].FullName;
                            }
                            break;
                    }
                 
                }
            }
            return strFirstFilePath;
        }



        #region 文件操作

        public void OpenFileWithDefaulSystemApp()
        {          
            // With no selection the path is null, Files returns false, and the message is shown.
            if (!fs.OpenFileWithDefaulSystemApp(GetFirstSelectedFilePath()))
            {
                MessageBox.Show("No correct appliction to open this file");
            }

        }

        public void OpenWindwosDirectoryFromSelect()
        {
            // With no selection the path is null and Files does nothing.
            fs.OpenWindowsDirectory(GetFirstSelectedFilePath());
        }

        public void OpenFileWithMsPaint()
        {
            fs.OpenFileWithMsPaint(GetFirstSelectedFilePath());
        }

        public void CopyCutFiles2Clipboard(bool IsCut)
        {
            //获取所有选中项的文件路径
            int nCount = lv.SelectedItems.Count;
            if (nCount <= 0)
                return;
            StringCollection strCollection = new StringCollection();
            int index = 0;
            // Collects the full path of every selected item through listFileInfo; the cut or copy
            // mark is written by Files.
            for (int i = 0; i < nCount; i++)
            {
                index = lv.SelectedItems[i].Index;
                string strPath = listFileInfo[index].FullName;
                strCollection.Add(strPath);
            }


            fs.CopyCutFiles2Clipboard(strCollection, IsCut);
        }
    
        public void CopyImage2Clipboard(Image image,bool bIsCut)
        {
       
            fs.CopyImage2Clipboard(image);
        }


        /// <summary>
        /// Each clipboard file is sent by its lowercase extension to one of the destination
        /// folders: index 0 for jpg, png and bmp, 1 for pdf, 2 for avi, 3 for rtf. Other types are
        /// skipped. For example, "lena.BMP" gives ".bmp" and goes to strDestFileDir[0], so the
        /// array needs an entry for every type on the clipboard.
        /// </summary>
        public void PasteFilesFromClipboard(bool overWrite,params string[] strDestFileDir)
        {
            StringCollection strC = Clipboard.GetFileDropList();
         

            if(strC==null)
            {
            return;
            }

            // The cut flag is read once, before any file is moved, and applies to every file in
            // the list.
            bool bIsCut = fs.IsDataFromCutInClipboard();

            string strDestDir;
            string strSrcFileDir=null;
            string strFileName=null;
            string strFileNameWithNoEx = null;

            string strDestFileName= null;
            string strExtTemp = null;
            foreach (string strSourceFile in strC)
            {
                string strDestFilePath = null;//要粘贴到的的路径
                strSrcFileDir = Path.GetDirectoryName(strSourceFile);
                strFileName = Path.GetFileName(strSourceFile);         
                strFileNameWithNoEx=Path.GetFileNameWithoutExtension(strSourceFile);

                strExtTemp=Path.GetExtension(strSourceFile).ToLower();

                switch (strExtTemp)
                { 
                    case ".jpg":
                    case ".png":
                    case ".bmp":
                        {
                            strDestDir = strDestFileDir[0];
                        } break;
                    case ".pdf":
                        {
                            strDestDir = strDestFileDir[1];
                        } break;
                    case ".avi":
                        {
                            strDestDir = strDestFileDir[2];
                        } break;
                    case ".rtf":
                        {
                            strDestDir = strDestFileDir[3];
                        } break;
                    default:
                        continue;


                }
                strDestFilePath = Path.Combine(strDestDir, strFileName);

                //如果在同一文件夹里粘贴且文件已存在，就重命名如lena_1.bmp,lena_2.bmp
                int nCopyCount=0;              
                // The numbered name uses the lowercased extension, so "Lena.BMP" becomes
                // "Lena_1.bmp". The loop ends on a path that was free when checked, so File.Copy
                // below does not find an existing file to overwrite.
                while (File.Exists(strDestFilePath))
                {
                    nCopyCount++;
                    strDestFileName = strFileNameWithNoEx + "_" + nCopyCount.ToString() + strExtTemp;
                    strDestFilePath = Path.Combine(strDestDir, strDestFileName);
                }
                   

                //如果是剪切，则移动文件
                if (bIsCut)                
                {
                    //如果相同
                    if (strSrcFileDir == strDestDir)
                    {
                        // Cutting into the folder a file came from clears the clipboard and
                        // returns right away: files later in the list are left alone, and files
                        // moved earlier stay moved.
                        Clipboard.Clear();
                        return;
                    }
                    File.Move(strSourceFile, strDestFilePath);
                }
                else
                {
                    File.Copy(strSourceFile, strDestFilePath, overWrite);
                }

                // Each pasted file is appended at the end of the view through LoadDoc2ListView,
                // which keeps items, images and listFileInfo aligned.
                LoadDoc2ListView(strDestFilePath, IntPtr.Zero);



               
            }


            //删除剪切板中的文件列表
            if (bIsCut)
            {
                // After a cut the source paths no longer exist, so the clipboard is cleared to
                // stop them being pasted again.
                Clipboard.Clear();
            }

        }


        public void DeleteFiles()
        {
            // Always takes the first selected item; removing it from the view also drops it from
            // the selection, which ends the loop.
            while (lv.SelectedItems.Count>0)
            {
                ListViewItem itemTemp = lv.SelectedItems[0];
                if (itemTemp == null)
                    return;

                int index = itemTemp.Index;
                string strFilePath = listFileInfo[index].FullName;


                // Folders are deleted with all their contents; any exception from either delete
                // stops the loop and leaves the current item in the view.
                if (Directory.Exists(strFilePath))
                {
                    Directory.Delete(strFilePath, true);
                }
                else
                {
                    File.Delete(strFilePath);
                }
                listFileInfo.RemoveAt(index);

                // Assumes item index equals image slot. Removing item 2 of 5 moves items 3 and 4
                // from images 3 and 4 to 2 and 3, which match the slots those images take once
                // slot 2 is removed below.
                for (int j = itemTemp.Index + 1; j < lv.Items.Count; j++)
                {
                    lv.Items[j].ImageIndex -= 1;
                }

                lv.Items.Remove(itemTemp);

                il.Images.RemoveAt(itemTemp.ImageIndex);
            }
        }


        public void DelteFilesFromFilePath(string strFilePath)
        {
            if (strFilePath == null)
                return;

            string strFileName = Path.GetFileName(strFilePath);
            if (strFileName == null)
                return;

            // Same removal order as DeleteFiles, for a single item found by name.
            ListViewItem itemTemp = lv.FindItemWithText(strFileName);
            if (itemTemp == null)
                return;

            int index = itemTemp.Index;

            string strFullName = listFileInfo[index].FullName;

            File.Delete(strFullName);
            listFileInfo.RemoveAt(index);
            
            for (int j = itemTemp.Index + 1; j < lv.Items.Count; j++)
            {
                lv.Items[j].ImageIndex -= 1;
            }

            lv.Items.Remove(itemTemp);

            il.Images.RemoveAt(itemTemp.ImageIndex);
        }

        public void RenameFIles()
        {
            int nSelectedItemCount = lv.SelectedItems.Count;
            
            if(nSelectedItemCount<=0)
                return;

            int nIndex=lv.SelectedItems[0].Index;

            // Starts an in-place edit of the first selected item; committing it calls
            // lv_AfterLabelEdit, which renames the file on disk.
            lv.Items[nIndex].BeginEdit();
        }



        public void WhenFileBeCreatedInFolder(string strFilePath)
        {         
           if (strFilePath == null)
               return;
          
          string strFileName=Path.GetFileName(strFilePath);

          ListViewItem itemTemp = lv.FindItemWithText(strFileName);
         
          
            // A file already shown under this name is not added again.
            if (itemTemp != null)
                return;
           


           LoadDoc2ListView(strFilePath, IntPtr.Zero);

        }

        /// <summary>
        /// 重命名文件后在文件列表中更新
        /// </summary>
        public void WhenFileBeRenamedInFolder(string strNewFilePath, string strOldFilePath)
        {
            if (strNewFilePath == null || strOldFilePath == null )
                return;

            string strOldFName = Path.GetFileName(strOldFilePath);
            string strNewFName = Path.GetFileName(strNewFilePath);
         
            ListViewItem itemTemp = lv.FindItemWithText(strOldFName);
            if (itemTemp == null)
                return;

            // Only the text and the FileInfo change; the thumbnail and subitems stay as they were.
            itemTemp.Text = strNewFName;

            int index = itemTemp.Index;

            listFileInfo.RemoveAt(index);

            FileInfo file = new FileInfo(strNewFilePath);

            // The new FileInfo goes back at the same index so listFileInfo stays aligned with the
            // items.
            listFileInfo.Insert(index,file);


        }

        public void WhenFileBeChangedInFolder(string strFilePath)
        {
            if (strFilePath == null)
                return;

            string strFileName = Path.GetFileName(strFilePath);

            ListViewItem itemTemp = lv.FindItemWithText(strFileName);

            if (itemTemp == null)
                return;

            int nItemIndex = itemTemp.Index;

            Image image = GetThumbnailEx(strFilePath, IntPtr.Zero);
            if (image == null)
                return;

            // Uses the item index as the image slot, which relies on the two matching; the list
            // copies the image, so it is disposed right after.
            il.Images[nItemIndex] = image;
            image.Dispose();

            // Repaints only the changed item instead of the whole view.
            lv.RedrawItems(nItemIndex, nItemIndex, false);
        }


        public void WhenFileBeDeleteInFolder(string strFilePath)
        {
            if (strFilePath == null)
                return;

            string strFileName = Path.GetFileName(strFilePath);
            if (strFileName == null)
                return;

            ListViewItem itemTemp = lv.FindItemWithText(strFileName);
            if (itemTemp == null)
                return;

            int index = itemTemp.Index;

            string strPath = listFileInfo[index].FullName;
            
            listFileInfo.RemoveAt(index);

            // File.Delete does not throw when the file no longer exists, so a file already deleted
            // elsewhere only removes the entry here.
            File.Delete(strPath);

            // Shifts later image indices down by one, exactly as DeleteFiles does.
            for (int j = itemTemp.Index + 1; j < lv.Items.Count; j++)
            {
                lv.Items[j].ImageIndex -= 1;
            }

            lv.Items.Remove(itemTemp);

            il.Images.RemoveAt(itemTemp.ImageIndex);
        }
        #endregion

        #region 系统事件

        /// <summary>
        /// 文件重命名
        /// </summary>
        void lv_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Label is null when the edit was cancelled, in which case nothing on disk changes.
            if (e.Label == null)
                return;

            int index = e.Item;

            string strOldFileName = listFileInfo[index].FullName;
            string strNewName = e.Label;
            string strFilePath=listFileInfo[index].DirectoryName;

            string strNewPath=Path.Combine(strFilePath, strNewName);

            // The new name stays in the file's directory; File.Move throws if that name is taken,
            // and the exception is not caught.
            File.Move(strOldFileName, strNewPath);
            listFileInfo.RemoveAt(index);

            FileInfo file = new FileInfo(strNewPath);

            // Once the handler returns without cancelling, the item shows the new label, and
            // listFileInfo already points at the renamed file.
            listFileInfo.Insert(index, file);

        }

      
        #endregion
    }
}
