namespace Next.Net.Win32Messages
{
    using global::System;
    using global::System.Windows;

    public class Win32MessageOwner : IDisposable
    {
        public Win32MessageOwner(Window window)
        {
            this.Owner = window;
        }

        public Window Owner { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Owner = null;
            }
        }
    }
}
