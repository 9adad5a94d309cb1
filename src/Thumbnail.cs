/*
 * Builds a thumbnail of a fixed size from a picture file or a GDI bitmap handle. It scales the
 * picture to fit the region given to the constructor, keeps its aspect ratio, and centres it on a
 * white background. When reading a file, it waits and retries while the file is locked, and keeps
 * the stream open until drawing is done. The finished bitmap goes through a fresh HBITMAP, so the
 * returned image is built apart from the source image and stream. Both are released before
 * returning.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Threading;

namespace oPhotoAlbum2
{
    public class Thumbnail
    {
        /// <summary>
        /// Releases the handle from GetHbitmap once Image.FromHbitmap has built the returned image
        /// from it.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Output size in pixels; every thumbnail is exactly rcWidth by rcHeight, whatever the
        /// source size.
        /// </summary>
        private int rcWidth;
        private int rcHeight;

        /// <summary>
        /// The values are stored unchecked and later used directly as the output Bitmap size.
        /// </summary>
        public Thumbnail(int cxRegion, int cyRegion)
        {
            rcWidth = cxRegion;
            rcHeight = cyRegion;
        }

        /// <summary>
        /// A nonzero hbit wins and strFilePath is then ignored; with neither given the result is
        /// null. The handle passed in is not deleted here, so the caller keeps ownership.
        /// </summary>
        public Image GetThumbnail(string strFilePath, IntPtr hbit)
        {
            //縮小前の画像を取得
            if (strFilePath == null && hbit == IntPtr.Zero)
            {
                return null;
            }

            System.Drawing.Image new_img = null;
            FileStream fs = null;

            if (hbit == IntPtr.Zero)
            {
                // This retries every 500 ms while the file exists but cannot be opened, for example
                // while another process is still writing it, and it also reopens the file while it
                // is empty. A missing or unreadable file gives no thumbnail.
                while (true)
                {
                    try
                    {
                        // Opening for reading fails with an IOException while another process
                        // holds the file without read sharing, which leads to the wait in the
                        // catch.
                        fs = new System.IO.FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                        if (fs.Length != 0)
                        {
                            break;
                        }
                        // The empty file's stream is closed before the loop opens it again, so
                        // each pass holds at most one stream.
                        fs.Close();
                    }
                    catch (Exception ex)
                    {
                        // Access denied or a vanished file ends with null; any other failure, such
                        // as a sharing violation, waits 500 ms and retries.
                        if (ex is UnauthorizedAccessException || !File.Exists(strFilePath))
                            return null;
                        System.Threading.Thread.Sleep(500);
                    }
                }
                
                try
                {
                    // The Image reads from fs, so the stream stays open until after drawing and is
                    // closed only below.
                    new_img = Image.FromStream(fs, true, false);
                }
                catch
                {
                    // On a decode error the stream is closed here and the exception goes on to the
                    // caller.
                    fs.Close();
                    throw;
                }
            }
            else
            {
                if (hbit != IntPtr.Zero)
                {
                    new_img = Image.FromHbitmap(hbit);
                }
            }

            int iImageW = new_img.Width;
            int iImageH = new_img.Height;

            float fScale = 0;

            //指定した領域内に収まるように画像の倍率を取得
            float rateX = (float)rcWidth / iImageW;
            float rateY = (float)rcHeight / iImageH;
            int dx = 0;
            int dy = 0;

            // The smaller ratio fits both sides. In the example fScale is 0.2, dy is (120 - 80) /
            // 2 = 20, and the picture is drawn 160x80 at (0, 20). Equal ratios take the else
            // branch, leaving no offset.
            if (rateY < rateX)
            {
                fScale = rateY;
                dx = (int)((rcWidth - iImageW * fScale) / 2);
            }
            else
            {
                fScale = rateX;
                dy = (int)((rcHeight - iImageH * fScale) / 2);
            }

            int iDrawW = (int)(iImageW * fScale);
            int iDrawH = (int)(iImageH * fScale);

            //縮小画像描画用の矩形を生成
            Bitmap imgOut = new Bitmap(rcWidth, rcHeight);

            //解像度設定
            // A picture saved without a resolution reports 0, and the output keeps the default.
            if (new_img.HorizontalResolution > 0 && new_img.VerticalResolution > 0)
                imgOut.SetResolution(new_img.HorizontalResolution, new_img.VerticalResolution);

            Graphics g = System.Drawing.Graphics.FromImage(imgOut);
            //背景色をばら撒く
            Color clrBack = Color.White;
            g.Clear(clrBack);

            //補間モードをセット
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            //画像を縮小して描画
            g.DrawImage(new_img, dx, dy, iDrawW, iDrawH);

            g.Dispose();

            // 開放
            if (new_img != null)
            {
                // The image is disposed before its source stream is closed.
                new_img.Dispose();
                new_img = null;
            }


            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
                fs = null;
            }


            //ビットマップに隠し持っているhbitmap値を取得して画像を保持(ファイルロック解除)
            IntPtr hbmp = imgOut.GetHbitmap(clrBack);
            imgOut.Dispose();
            Image retImage = Image.FromHbitmap(hbmp);
            DeleteObject(hbmp);

            return retImage;

        }

    }
}
