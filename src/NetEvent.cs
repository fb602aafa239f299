/*
 * Declares the NetEvent delegate, a handler signature taking a sender and NetEventArgs.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Camera
{
    public delegate void NetEvent(object sender, NetEventArgs e);
}
