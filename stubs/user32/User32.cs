// Stand-in for Windows' user32.dll under Mono, managed half: libuser32.so (user32.c) calls
// User32.SendMessage, which delivers the message to the window that owns hwnd.
using System;
using System.Reflection;
using System.Windows.Forms;

namespace User32Stub
{
    public static class User32
    {
        static readonly MethodInfo wndProc = typeof(Control).GetMethod(
            "WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Runs the WndProc of the control behind hwnd on that control's own thread and waits
        /// for it, as SendMessage does; 0 when hwnd is no window.
        /// </summary>
        public static int SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control control = Control.FromHandle(hwnd);
            if (control == null)
                return 0;

            Func<int> deliver = delegate
            {
                object[] args = { Message.Create(hwnd, msg, wParam, lParam) };
                wndProc.Invoke(control, args);
                return ((Message)args[0]).Result.ToInt32();
            };
            return control.InvokeRequired ? (int)control.Invoke(deliver) : deliver();
        }
    }
}
