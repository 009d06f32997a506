/*
 * Receives string messages sent to a WPF window by other windows. The constructor wraps WndProc in
 * a hook, Start attaches that hook to the window's HwndSource, and Stop detaches it, so the window
 * must already be shown before either call. While the hook is attached, each message with id 74
 * has its lParam read as a CopyDataStruct, and the struct's Message text goes to the
 * MessageReceived subscribers.
 */
namespace Next.Net.Win32Messages
{
    using global::System;
    using global::System.Windows;
    using global::System.Windows.Interop;
    using global::System.Runtime.InteropServices;

    public class Win32MessageClient : Win32MessageOwner
    {
        private MessageReceivedHandler _messageReceivedHandler;

        private HwndSourceHook _hook;

        public event MessageReceivedHandler MessageReceived
        {
            // Custom accessors keep every subscriber in the one delegate field that both
            // RaiseMessageReceived and WndProc invoke.
            add => _messageReceivedHandler = (MessageReceivedHandler)Delegate.Combine(_messageReceivedHandler, value);
            remove => _messageReceivedHandler = (MessageReceivedHandler)Delegate.Remove(_messageReceivedHandler, value);
        }

        public void RaiseMessageReceived(object sender, string message)
        {
            if (_messageReceivedHandler != null)
            {
                this._messageReceivedHandler(sender, message);
            }
        }

        public Win32MessageClient(Window window) : base(window)
        {
            // If creating the hook throws, the flag stays false, so the finally block calls
            // Dispose(true) before the exception leaves the constructor.
            bool hookCreated = false;
            try
            {
                this._hook = new HwndSourceHook(this.WndProc);
                hookCreated = true;
            }
            finally
            {
                if (!hookCreated)
                {
                    Dispose(true);
                }
            }
        }

        public void Start()
        {
            HwndSource windowSource = this.WindowSource;
            // A null source means Owner is null or the window has no presentation source yet, so
            // there is nothing to attach the hook to.
            if (windowSource == null)
            {
                throw new Exception("Error, Not visualized window");
            }
            windowSource.AddHook(this._hook);
        }

        public void Stop()
        {
            HwndSource windowSource = this.WindowSource;
            if (windowSource == null)
            {
                throw new Exception("Error, Not visualized window");
            }
            windowSource.RemoveHook(this._hook);
        }

        private IntPtr WndProc(IntPtr hwnd, int messageId, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (messageId == 74)
            {
                CopyDataStruct copyDataStruct = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                this._messageReceivedHandler?.Invoke(this, copyDataStruct.Message);
                // Setting handled keeps later hooks and the window's own processing from seeing
                // the message, and the sender gets zero back.
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The cast assumes the presentation source of a WPF window is an HwndSource.
        /// </summary>
        private HwndSource WindowSource => Owner == null ? null : (HwndSource)PresentationSource.FromVisual(Owner);
    }
}
