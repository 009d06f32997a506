/*
 * Sends a value-type structure to another top-level window found by its title, as message 74. The
 * structure is copied into unmanaged memory and passed as lParam, with this window's handle as
 * wParam, which is the form Win32MessageClient reads.
 */
namespace Next.Net.Win32Messages

{
    using global::System;
    using global::System.Windows;
    using global::System.Windows.Interop;
    using global::System.Runtime.InteropServices;

    public class Win32MessageHost : Win32MessageOwner
    {
        public Win32MessageHost(Window window) : base(window)
        {
        }

        [DllImport("user32.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
        private static extern IntPtr _FindWindow(string className, string windowName);

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr _SendMessage(IntPtr hWnd, int messageId, IntPtr wParam, IntPtr lParam);

        public void SendMessage(string targetName, ValueType param)
        {
            // A null class name matches any window class, so only the title is compared, and if no
            // window has that title the call does nothing.
            IntPtr target = _FindWindow(null, targetName);
            if (target == IntPtr.Zero)
            {
                return;
            }
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(param));
            try
            {
                // SendMessage returns only after the receiver has handled the message, so the
                // buffer can be destroyed and freed straight after, and the finally block frees it
                // even if marshalling throws.
                Marshal.StructureToPtr(param, lParam, false);
                _SendMessage(target, 74, new WindowInteropHelper(this.Owner).Handle, lParam);
                Marshal.DestroyStructure(lParam, param.GetType());
            }
            finally
            {
                Marshal.FreeHGlobal(lParam);
            }
        }
    }
}
