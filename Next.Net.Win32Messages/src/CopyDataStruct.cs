namespace Next.Net.Win32Messages
{
    using global::System;
    using global::System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CopyDataStruct
    {
        public IntPtr Data;
        public int Length;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string Message;
    }
}
