/*
 * Lets WPF windows and native handles be hidden, shown or owned by the host Office application's
 * active window through Win32 calls. SetActiveWindowOwner fetches the active window's handle via
 * GetActiveWindowHandle and makes it the WPF window's owner.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace MeldaLin.Tools
{
    internal class WindowService
    {
        [DllImport("User32", EntryPoint = "ShowWindow")]
        private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        
        [DllImport("user32.dll", EntryPoint = "EnableWindow")]
        private static extern bool EnableWindow(IntPtr hwnd, bool enable);
        /// <summary>
        /// These are the standard Win32 nCmdShow codes for hiding and for showing a window.
        /// </summary>
        private static int SW_HIDE = 0;
        private static int SW_SHOW = 5; 
        public static void HideWindow(IntPtr hwnd, bool hide)
        {
            // The ShowWindow return value is ignored.
            if( hide )
                ShowWindow(hwnd, SW_HIDE);
            else
                ShowWindow(hwnd, SW_SHOW);
        }
        public static IntPtr GetActiveWindowHandle()
        {
            //get outlook explorer handle
            var activeWindow = Globals.ThisAddIn.Application.ActiveWindow();
            var officeWindow = new  OfficeWin32Window(activeWindow);
            return officeWindow.Handle;            
        }        
       public static void SetActiveWindowOwner(Window window)
        {
            //get outlook explorer handle
            IntPtr myHWnd = GetActiveWindowHandle();
            //create a wrapper with outlook as owner
            WindowInteropHelper helper = new WindowInteropHelper(window);
            // An owned WPF window stays in front of its owner and minimizes with it.
            helper.Owner = myHWnd;
        }
    }
}
