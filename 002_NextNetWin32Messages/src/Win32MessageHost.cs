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

        public void SendMessage(string targetName, ValueType param)
        {
        }
    }
}
