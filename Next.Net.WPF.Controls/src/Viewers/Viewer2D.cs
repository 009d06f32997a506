namespace Next.Net.WPF.Controls.Viewers
{
    /// <summary>
    /// Adds nothing to DrawingControl and behaves exactly like its base class.
    /// </summary>
    public class Viewer2D : DrawingControl
    {
    }
}
