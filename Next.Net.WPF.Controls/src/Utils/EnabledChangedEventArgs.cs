namespace Next.Net.WPF.Controls.Utils
{
    using System;

    /// <summary>
    /// Declares no members, so handlers get nothing beyond the sender.
    /// </summary>
    public class EnabledChangedEventArgs : EventArgs
    {
    }
}
