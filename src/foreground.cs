/*
 * Brings a form to the front even when another thread's window holds the foreground, by briefly
 * sharing that thread's input state. The Win32 calls are imported from user32, and
 * SetForegroundWindowEx is the entry point; it leaves the form marked TopMost.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace zalvinia
{
    public static class foreground
    {
        public const int SW_RESTORE = 9;
        
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        
        [DllImport("user32.dll", EntryPoint = "AttachThreadInput")]
        public static extern int AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, bool fAttach);
        
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        public static extern IntPtr GetForegroundWindow();
        
        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        public static extern IntPtr GetWindowThreadProcessId(IntPtr hwnd, IntPtr lpdwProcessId);
        
        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        
        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        public static extern bool IsIconic(IntPtr hWnd);
        
        /// <summary>
        /// GetWindowThreadProcessId returns the owning thread id, so the comparison is between
        /// threads. When they differ, input is attached so the foreground request comes from a
        /// thread sharing input with the current foreground window, then detached again.
        /// </summary>
        public static void SetForegroundWindowEx(Form window)
        {
            IntPtr handle = window.Handle;
            IntPtr foregroundThreadId = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            IntPtr threadId = GetWindowThreadProcessId(handle, IntPtr.Zero);
            window.TopMost = true;
            if (foregroundThreadId == threadId)
            {
                SetForegroundWindow(handle);
            }
            else
            {
                AttachThreadInput(threadId, foregroundThreadId, true);
                SetForegroundWindow(handle);
                AttachThreadInput(threadId, foregroundThreadId, false);
            }
        }
    }
}
