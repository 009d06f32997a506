namespace Next.Net.WPF.Controls.Utils
{
    /// <summary>
    /// Declares no members, so instances carry no state or behaviour.
    /// </summary>
    public class BehaviorCollection
    {
    }
}
