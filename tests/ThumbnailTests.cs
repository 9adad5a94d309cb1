/*
 * This test scales a wide picture into a thumbnail and checks where the picture and its white
 * border fall. It also covers a BMP without resolution and a path that no longer exists. An
 * 800x400 picture into 160x120 scales by the smaller ratio, min(160/800, 120/400) = 0.2, giving
 * 160x80. That leaves (120 − 80) / 2 = 20 white rows above and below.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace oPhotoAlbum2.Tests
{
    public class ThumbnailTests
    {
        [Fact]
        public void PictureIsScaledAndCentredOnWhite()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Bitmap bmp = new Bitmap(800, 400))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(path);
                bmp.Save(Path.ChangeExtension(path, ".bmp"), ImageFormat.Bmp);
            }

            using (Bitmap thumb = new Bitmap(new Thumbnail(160, 120).GetThumbnail(path, IntPtr.Zero)))
            {
                Assert.Equal(new Size(160, 120), thumb.Size);
                // The checked rows keep one or two rows clear of each edge at 20 and 100, so
                // smoothing at the borders cannot change the result.
                Assert.Equal(Color.White.ToArgb(), thumb.GetPixel(80, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), thumb.GetPixel(80, 18).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), thumb.GetPixel(80, 21).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), thumb.GetPixel(80, 98).ToArgb());
                Assert.Equal(Color.White.ToArgb(), thumb.GetPixel(80, 101).ToArgb());
                Assert.Equal(Color.White.ToArgb(), thumb.GetPixel(80, 119).ToArgb());
            }
            File.Delete(path);

            // A BMP saved here carries no resolution.
            using (Bitmap thumb = (Bitmap)new Thumbnail(160, 120).GetThumbnail(Path.ChangeExtension(path, ".bmp"), IntPtr.Zero))
                Assert.Equal(Color.Red.ToArgb(), thumb.GetPixel(80, 60).ToArgb());

            // A file that is gone gives no thumbnail instead of a wait without end.
            Task<Image> missing = Task.Run(() => new Thumbnail(160, 120).GetThumbnail(path, IntPtr.Zero));
            Assert.True(missing.Wait(5000));
            Assert.Null(missing.Result);
        }
    }
}
