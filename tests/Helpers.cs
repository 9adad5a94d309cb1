using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The tests share one display, one clipboard and the window threads: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace oPhotoAlbum2.Tests
{
    /// <summary>A window that records the messages the library sends it.</summary>
    class MessageForm : Form
    {
        public readonly List<KeyValuePair<int, string>> Received = new List<KeyValuePair<int, string>>();

        protected override void WndProc(ref Message m)
        {
            if (m.Msg >= 0x5000 && m.Msg <= 0x6000)
                Received.Add(new KeyValuePair<int, string>(m.Msg, Marshal.PtrToStringAnsi(m.WParam)));
            base.WndProc(ref m);
        }
    }

    /// <summary>A ListView whose label edit can be ended from a test.</summary>
    class EditableListView : ListView
    {
        public void EndEdit(int item, string label)
        {
            OnAfterLabelEdit(new LabelEditEventArgs(item, label));
        }
    }

    /// <summary>A shown window holding a ListView, as the caller hands it to oListView.</summary>
    class Album : IDisposable
    {
        public readonly MessageForm Form = new MessageForm();
        public readonly EditableListView List = new EditableListView();
        public readonly oListView View;

        public Album()
        {
            Form.Controls.Add(List);
            View = new oListView(List);
            Form.Show();
        }

        public Bitmap Image(int index)
        {
            return (Bitmap)List.LargeImageList.Images[index];
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }

    static class Helpers
    {
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "album-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Picture(string folder, string name, int w = 800, int h = 400)
        {
            string path = Path.Combine(folder, name);
            using (Bitmap bmp = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(path);
            }
            return path;
        }

        /// <summary>Pumps the window messages until the condition holds or 10 s have passed.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }
    }
}
