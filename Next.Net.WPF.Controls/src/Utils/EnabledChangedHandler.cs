/*
 * Declares an enabled-changed event signature and an interface for controls that expose a behavior
 * collection.
 */
namespace Next.Net.WPF.Controls.Utils
{
    public delegate void EnabledChangedHandler(object sender, EnabledChangedEventArgs e);

    public interface IBehaviorContainControl
    {
        BehaviorCollection Behaviors { get; }
    }
}
