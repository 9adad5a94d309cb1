/*
 * Wraps shell and clipboard actions on file paths: opening a path with its associated program,
 * Explorer or Paint, putting a file drop list on the clipboard marked as cut or copy, reading that
 * mark back, checking what the clipboard holds, and pasting listed files into a folder. The class
 * keeps no state, so each call goes straight to Process or the WinForms Clipboard.
 * CopyCutFiles2Clipboard and IsDataFromCutInClipboard share the "Preferred DropEffect" format and
 * must agree on its layout. A null path gives false or does nothing rather than throwing.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace oPhotoAlbum2
{
    /// <summary>
    /// Holds no fields; the constructor and Dispose are empty, so instances cost nothing and
    /// Dispose may be called any number of times.
    /// </summary>
    public class Files//对文件的操作
    {
        public Files()
        {
           
        }

        public void Dispose()
        {
       
        }

        /// <summary>
        /// 用默认程序打开文件
        /// </summary>
        public bool OpenFileWithDefaulSystemApp(string strFilePath)
        {
            if (strFilePath == null)
                return false;

            // Starting a bare path goes through the shell, so the program associated with the
            // file's extension opens it. Exceptions from Process.Start are not caught here and
            // reach the caller.
            using (Process prcs = Process.Start(strFilePath))
            {
                // Process.Start returns null when no new process was started, which is reported to
                // the caller as false.
                if (prcs == null)
                {
                   
                    return false;
                }
               
            }
            return true;
        }

        /// <summary>
        /// 在资源管理器中打开文件所在目录
        /// </summary>
        public void OpenWindowsDirectory(string strFilePath)
        {
            if (strFilePath == null)
                return;

            ProcessStartInfo psinfo = new ProcessStartInfo("Explorer.exe");
            // Explorer's /select switch opens the containing folder with the item highlighted; the
            // quotes keep spaces intact, e.g. C:\My Pics\a.jpg becomes /select,"C:\My Pics\a.jpg".
            psinfo.Arguments =
                " /select,\"" + strFilePath + "\"";
            Process.Start(psinfo);

        }

        /// <summary>
        /// 打开ms paint
        /// </summary>
        public void OpenFileWithMsPaint(string strFilePath)
        {
            if (strFilePath == null)
                return;

            // The path is quoted so Paint receives it as one argument even when it contains
            // spaces.
            Process.Start("mspaint.exe","\""+strFilePath+"\"");
        }

        /// <summary>
        /// 剪贴文件或复制文件到内存操作
        /// </summary>
        public bool CopyCutFiles2Clipboard(StringCollection strFilePaths,bool IsCut)
        {
            try
            {
                // Clearing first means a failure further on leaves an empty clipboard rather than
                // the previous contents.
                Clipboard.Clear();
                DataObject dobj = new DataObject();
                dobj.SetFileDropList(strFilePaths);
                MemoryStream ms = new MemoryStream(4);
                // "Preferred DropEffect" holds a 4-byte DragDropEffects value. Move marks a cut;
                // Copy | Link marks a copy.
                DragDropEffects effect = IsCut ? DragDropEffects.Move : DragDropEffects.Copy | DragDropEffects.Link;
                // DragDropEffects values fit in one byte (Move is 2, Copy | Link is 1 | 4 = 5), so
                // the low byte plus three zero bytes forms the little-endian 32-bit value that
                // readers expect.
                byte[] bytes = new byte[] { (byte)effect, 0, 0, 0 };
                ms.Write(bytes, 0, bytes.Length);
                // Rewinds the stream so a reader starts at the effect value instead of at the end
                // of what was written.
                ms.Position = 0;
                dobj.SetData("Preferred DropEffect", ms);
                Clipboard.SetDataObject(dobj);
            }
            catch
            {
                // Any failure, such as the clipboard being held by another process, is reported as
                // false instead of thrown.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 粘贴剪贴板中内容到目标目录中
        /// </summary>
        public bool PasteFilesFromClipboard(string strDestFileDir, bool overWrite)
        {
            if (strDestFileDir == null)
                return false;

            // An empty drop list makes the loop below do nothing, and the method still returns
            // true.
            StringCollection strC = Clipboard.GetFileDropList();

            if (strC == null)
                return false;

            //从剪切板中取出的文件所在的目录
            string strSourceFileDir = null;
            
            //文件名
            string strfileName=null;

            //要粘贴到的路径
            string strDestFilePath = null;
            foreach (string strSourceFile in strC)
            {
                strSourceFileDir=Path.GetDirectoryName(strSourceFile);

                strfileName=Path.GetFileName(strSourceFile);

                strDestFilePath=Path.Combine(strDestFileDir,strfileName);

                //如果是复制到同一文件夹且文件已存在
                //则产生重命名的文件名如:复件_seed.abm,复件_复件_seed.abm
                if (strSourceFileDir == strDestFileDir && !overWrite)
                {
                    string strDestFileName = "复件_";
                    // The directory test is an exact string comparison, so two spellings of the
                    // same folder (different case or a trailing separator) are treated as
                    // different folders and no renamed copy is made.
                    while(File.Exists(strDestFilePath))
                    {
                        string strTemp=Path.GetFileName(strDestFilePath);
                        strDestFilePath = strDestFileDir + @"\" + 
                            strDestFileName + strTemp;
                    }
                }

                // With overWrite false, File.Copy throws when the target exists; the exception is
                // not caught, so files later in the list are not copied while earlier copies
                // remain.
                File.Copy(strSourceFile, strDestFilePath, overWrite);
            }

            return true;
        }

      

        /// <summary>
        /// 将图像复制到剪贴板
        /// </summary>
        public void CopyImage2Clipboard(Image image)
        {
            if (image == null)
                return;

            Clipboard.SetImage(image);
        }

        /// <summary>
        /// 剪切板的数据是否来自剪切
        /// </summary>
        public bool IsDataFromCutInClipboard()
        {
            IDataObject dataObject=Clipboard.GetDataObject();

            if(dataObject == null || !dataObject.GetDataPresent(DataFormats.FileDrop))
                return false;


            // The stream is the one CopyCutFiles2Clipboard stored, or one that Explorer placed
            // when it cut or copied files.
            MemoryStream dropEffect = (MemoryStream)dataObject.GetData("Preferred DropEffect", true); 
            if (dropEffect == null)
                return false;
            // Only the first byte is read, which holds every DragDropEffects flag: 2 gives true,
            // while 5 (Copy | Link) gives false.
            DragDropEffects eff = (DragDropEffects)dropEffect.ReadByte(); 
            if ((eff & DragDropEffects.Move) == DragDropEffects.Move) 
            { 
                 return true;
            } 
            // Both this branch and the fall-through return false, so a plain copy and an
            // unrecognised effect are handled the same way.
            if ((eff & DragDropEffects.Copy) == DragDropEffects.Copy) 
            {
                return false;
            }

             return false;
        }    

        /// <summary>
        /// 剪贴板中是否有指定的文件
        /// </summary>
        public bool IsFilesInClipBoard(params string[] strFileTypes)
        {
            if (!Clipboard.ContainsFileDropList())
                return false;

            // Only a null array means any file list counts; calling with no arguments passes an
            // empty array, and the method then returns false.
            if (strFileTypes == null)       
                return true;       

            StringCollection strC = Clipboard.GetFileDropList();
            if (strC == null)
                return false;


            string strTypeTemp = null;
            foreach (string str in strC)
            {
                // The lowercased extension is compared exactly, so the types must be given
                // lowercase with the dot: "B.JPG" matches ".jpg" but not "JPG" or ".JPG".
                strTypeTemp = Path.GetExtension(str).ToLower();

                foreach (string strTemp in strFileTypes)
                {
                    if (strTemp.Equals(strTypeTemp))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 剪贴板中是否含有图像
        /// </summary>
        public bool IsMemImageInClipBoard()
        {
            return Clipboard.ContainsImage();
        }


        public bool IsTextInClipBoard()
        { 
            return Clipboard.ContainsText();
        }

      


    }
}
