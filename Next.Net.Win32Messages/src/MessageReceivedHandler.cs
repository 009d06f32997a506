namespace Next.Net.Win32Messages
{
    public delegate void MessageReceivedHandler(object sender, string message);
}
