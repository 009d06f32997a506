/*
 * Event data that carries the ShapeBase a change belongs to, and only this class can set Owner.
 */
namespace Next.Net.WPF.Controls.Shapes
{
    using System;

    public class ShapeDataChangedEventArgs : EventArgs
    {
        public ShapeBase Owner
        {
            get;
            private set;
        }
    }
}
