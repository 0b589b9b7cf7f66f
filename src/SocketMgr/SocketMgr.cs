using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Metadata;

namespace SocketMgr
{
    /// <summary>
    /// Agile marshaling with Both threading lets callers use one instance from any thread or
    /// apartment without a proxy, so members may be entered from several threads.
    /// </summary>
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
	[Version(0x1000000u)]
	[Activatable(0x1000000u)]
	public sealed class SocketMgr : ISocketMgrClass, IStringable
    {
        /// <summary>
        /// Activatable lets WinRT callers create instances through this parameterless constructor;
        /// its version matches the Version attribute on the class and interface.
        /// </summary>
        public extern SocketMgr();

        /// <summary>
        /// expose as public method Close()
        /// </summary>
        public extern void Close();

        /// <summary>
        /// expose as public method Connect(string server, Int32 port, Boolean bSSLEnabled)
        /// </summary>
        public extern bool Connect([In] string server, [In] Int32 port, [In] Boolean bSSLEnabled);

        /// <summary>
        /// test the connection to the server
        /// expose as public method IsConnected()
        /// </summary>
        public extern bool IsConnected();

        /// <summary>
        /// Receive arrResponse[] (response array) from server
        /// expose as public method Receive(out string[] arrResponse)
        /// </summary>
        /// <param name="arrResponse"></param>
        public extern bool Receive(out string[] arrResponse);

        /// <summary>
        /// SendAndReceiveMessage(string message, String[] arrResponse, byte messageByteArray) to server
        /// expose as public method SendAndReceiveMessage(string message, out string[] arrResponse,out byte[] messageByteArray)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="arrResponse"></param>
        /// <param name="messageByteArray"></param>
        public extern bool SendAndReceiveMessage([In] string message, out string[] arrResponse, out byte[] messageByteArray);

        /// <summary>
        /// Send message to server and Receive arrResponse[] (response array) from server
        /// expose as public method SendAndReceive(string message, out string[] arrResponse)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="arrResponse"></param>
        public extern bool SendAndReceive([In] string message, out string[] arrResponse);

        /// <summary>
        /// Send messageByteArray to server and Receive arrResponse[] (response array) from server
        /// expose as public method SendMessageAndReceive(byte[] messageByteArray, out string[] arrResponse);
        /// </summary>
        /// <param name="messageByteArray"></param>
        /// <param name="arrResponse"></param>
        public extern bool SendMessageAndReceive([In][ReadOnlyArray()] byte[] messageByteArray, out string[] arrResponse);

        /// <summary>
        /// Send message to server
        /// expose as public method Send(string message);
        /// </summary>
        /// <param name="message"></param>
        public extern bool Send([In] string message);

        /// <summary>
        /// Implemented explicitly so WinRT callers reach ToString through IStringable, which the
        /// class declares alongside ISocketMgrClass.
        /// </summary>
        extern string IStringable.ToString();
    }
}
