using System;

namespace Camera
{
    /// <summary>
    /// Arguments of a network event raised through the NetEvent handler; it carries no data of its own.
    /// </summary>
    public class NetEventArgs : EventArgs
    {
    }
}
