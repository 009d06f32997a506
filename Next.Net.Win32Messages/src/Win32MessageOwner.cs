namespace Next.Net.Win32Messages
{
    using global::System.Windows;

    public class Win32MessageOwner
    {
        public Win32MessageOwner(Window window)
        {
            this.Owner = window;
        }

        public Window Owner { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Owner = null;
            }
        }
    }
}
