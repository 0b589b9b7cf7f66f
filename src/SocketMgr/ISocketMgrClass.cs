/*
 * Declares the Windows Runtime interface that the SocketMgr class implements: connecting to a
 * server, checking the link, sending, receiving and closing. Every method but Close reports
 * success as a bool, and replies come back as string arrays through out parameters.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;

namespace SocketMgr
{
    [Windows.Foundation.Metadata.Guid(0x923048F5u, 0x2469, 0x5B4A, 0x61, 0xA9, 0xEB, 0xED, 0xF6, 0x7C, 0xEF, 0x77)]
    [Windows.Foundation.Metadata.Version(0x1000000u)]
    [Windows.Foundation.Metadata.ExclusiveTo(typeof(SocketMgr))]
    internal interface ISocketMgrClass
    {
        //method	
        void Close();

        bool Connect([In] string server, [In] Int32 port, [In] Boolean bSSLEnabled);

        bool IsConnected();

        bool Receive(out string[] arrResponse);

        bool SendAndReceiveMessage([In] string message, out string[] arrResponse, out byte[] messageByteArray);

        bool SendAndReceive([In] string message, out string[] arrResponse);

        /// <summary>
        /// ReadOnlyArray makes the byte array input-only across the Windows Runtime boundary.
        /// </summary>
        bool SendMessageAndReceive([In][ReadOnlyArray()] byte[] messageByteArray, out string[] arrResponse);

        bool Send([In] string message);

    }
}
