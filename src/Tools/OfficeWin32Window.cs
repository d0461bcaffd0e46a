using System;
using System.Runtime.InteropServices;

namespace MeldaLin.Tools
{
    /// <summary>
    /// The native window of an Outlook explorer or inspector.
    /// </summary>
    internal class OfficeWin32Window
    {
        /// <summary>
        /// COM interface of Office windows that gives their native handle
        /// </summary>
        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleWindow
        {
            void GetWindow(out IntPtr phwnd);

            void ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        }

        /// <summary>
        /// Reads the handle of the given Outlook window.
        /// </summary>
        /// <param name="window">an Explorer or Inspector</param>
        public OfficeWin32Window(object window)
        {
            ((IOleWindow)window).GetWindow(out IntPtr handle);
            Handle = handle;
        }

        /// <summary>
        /// The native window handle
        /// </summary>
        public IntPtr Handle { get; }
    }
}
