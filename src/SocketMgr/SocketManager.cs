/*
 * Wraps a WinRT StreamSocket in blocking calls for a line-based text protocol, with one path that
 * also reads a counted block of bytes. Each public call takes semaphoreLock and stores its input
 * in shared fields (_message, _messageByteArray). It then starts an async worker on the task pool
 * and blocks on resetEvent until the worker sets it in a finally block. The worker leaves text in
 * _response, which ParseResponse splits into lines, and the returned bool is _bConnected as the
 * worker left it. Connect must succeed before the other calls, since every helper uses
 * clientSocket directly.
 */
namespace SocketMgr
{
    using System;
    using System.IO;
    using System.Threading;
    using Windows.Networking;
    using Windows.Networking.Sockets;
    using Windows.Storage.Streams;
    using WELNEFEN.Global.Log;
    using System.Threading.Tasks;
    using System.Runtime.InteropServices.WindowsRuntime;

    public sealed class SocketManager : ISocketMgrClass
    {
        #region Private Variables

        /// <summary>
        /// Created by ConnectAsync only when null, and set back to null by Close or a failed
        /// connect. The send and receive helpers dereference it without a check, so Connect must
        /// have succeeded first; otherwise their catch blocks log the exception and clear
        /// _bConnected.
        /// </summary>
        StreamSocket clientSocket = null;

        /// <summary>
        /// Written by the workers and read by the blocked caller once resetEvent fires;
        /// ReceiveHelper clears it before accumulating lines.
        /// </summary>
        string _response = null;
        string _server = null;
        int _port;
        bool _bSSLEnabled = false;
        /// <summary>
        /// Set true only by a successful connect, and cleared by Close or by any helper that
        /// catches an exception. Public calls return it as their status, so true means the
        /// connection flag survived, not that the server accepted the command.
        /// </summary>
        bool _bConnected = false;
        String _message;
        /// <summary>
        /// Carries the outgoing bytes for SendMessageAndReceive, and the incoming counted block
        /// read by Receive(int, int, DataReader) for SendAndReceiveMessage.
        /// </summary>
        byte[] _messageByteArray = null;

        /// <summary>
        /// Auto-reset, so each Set releases one waiting caller; the semaphore keeps that to a
        /// single caller among the locked methods, and every worker sets it in a finally block so
        /// the caller never waits for an unsignalled run.
        /// </summary>
        AutoResetEvent resetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Used only by the "DONE\r\n" path of Send, so finishing that send never wakes a caller
        /// that is blocked on resetEvent.
        /// </summary>
        AutoResetEvent doneResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Initial count 1: only one locked public call runs at a time, which keeps the shared
        /// fields and resetEvent tied to a single operation.
        /// </summary>
        SemaphoreSlim semaphoreLock = new SemaphoreSlim(1);

        static Logger Log = new Logger(LoggerSessionType.SessionKind_ConsolidatedSession);

        #endregion

        #region Public Variables

        public SocketManager()
        {
        }
        #endregion

        /// <summary>
        /// A response line beginning with this prefix ends ReceiveHelper's read loop.
        /// </summary>
        private const string IMAPPrefix = "RT";

        /// <summary>
        /// Returns true only when ConnectAsync both connected and read the first response; a
        /// failure in either step leaves _bConnected false.
        /// </summary>
        public bool Connect(string server, int port, bool bSSLEnabled)
        {
            bool bStatus = false;

            try
            {
                semaphoreLock.Wait();

                _server = server;
                _port = port;
                _bSSLEnabled = bSSLEnabled;

                // ConnectAsync catches its own exceptions and sets resetEvent in its finally,
                // which is what lets the WaitOne below return on failure as well as success.
                Task.Factory.StartNew(async () =>
                                                                {
                                                                    try
                                                                    {
                                                                        await ConnectAsync();
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        Log.LogMessage("SocketMgr thrown exception at SocketMgr.Connect() - " + ex.Message, LoggerType.Error);
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }).
                                                                ContinueWith(t => {
                                                                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                    {
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }, TaskContinuationOptions.OnlyOnFaulted);


                // The connect step inside the worker is bounded by the 90-second token; the
                // greeting read that follows it has its own wait.
                resetEvent.WaitOne();

                bStatus = _bConnected;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                semaphoreLock.Release();
            }

            return (bStatus);
        }

        private async Task ConnectAsync()
        {
            // Cleared first so that a failure at any later step leaves the flag false.
            _bConnected = false;
            DataReader reader = null;

            try
            {
                try
                {
                    CancellationTokenSource cts = new CancellationTokenSource();

                    // When a socket already exists, no new connection is made, and the code goes
                    // straight on to read from the existing socket.
                    if (this.clientSocket == null)
                    {
                        // 90000 ms is 90 seconds; the token passed to AsTask cancels the pending
                        // connect after that, which surfaces as TaskCanceledException.
                        cts.CancelAfter(90000);

                        // Create the StreamSocket and establish a connection to the server.
                        this.clientSocket = new StreamSocket();

                        // Requests TLS 1.2 protection when SSL is enabled; otherwise the
                        // connection is plain TCP.
                        if (_bSSLEnabled)
                        {
                            await this.clientSocket.ConnectAsync(new Windows.Networking.HostName(_server), _port.ToString(), SocketProtectionLevel.Tls12).AsTask(cts.Token);
                        }
                        else
                        {
                            await this.clientSocket.ConnectAsync(new Windows.Networking.HostName(_server), _port.ToString()).AsTask(cts.Token);
                        }
                    }

                    _bConnected = true;

                    cts = null;
                }
                catch (TaskCanceledException ex)
                {
                    // Both catch blocks dispose the half-open socket so that the next Connect
                    // builds a fresh one. They then rethrow to the outer catch, which logs the
                    // exception again and keeps the flag false.
                    Log.LogMessage(ex);
                    _bConnected = false;

                    if (this.clientSocket != null)
                    {
                        this.clientSocket.Dispose();
                        this.clientSocket = null;
                    }

                    throw;
                }
                catch (Exception ex)
                {
                    Log.LogMessage(ex);
                    _bConnected = false;

                    if (this.clientSocket != null)
                    {
                        this.clientSocket.Dispose();
                        this.clientSocket = null;
                    }

                    throw;
                }

                if (_bConnected)
                {
                    reader = new DataReader(clientSocket.InputStream);
                    // Partial lets LoadAsync complete with whatever has arrived, up to 1024 bytes,
                    // rather than waiting for the full count; any greeting bytes beyond what
                    // loaded stay in the stream for the next reader.
                    reader.InputStreamOptions = InputStreamOptions.Partial;

                    /* Gets the response */
                    await reader.LoadAsync(1024);
                    _response = reader.ReadString(reader.UnconsumedBufferLength);
                    Log.LogMessage(_response);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
                _bConnected = false;
            }
            finally
            {
                // Signalled before the reader is detached, so the caller may resume while
                // DetachStream is still running.
                resetEvent.Set();

                // Detaching hands the socket's input stream back so that later DataReader
                // instances can read from it.
                if (reader != null)
                    reader.DetachStream();
            }
        }

        /// <summary>
        /// Does not take semaphoreLock. After this call clientSocket is null, so Connect must run
        /// again before any send or receive.
        /// </summary>
        public void Close()
        {
            Log.LogMessage("SocketMgr.Close()");
            if (this.clientSocket != null)
            {
                this.clientSocket.Dispose();
                this.clientSocket = null;
            }
            _bConnected = false;
        }

        /// <summary>
        /// Reports the last stored flag and does no I/O, so a connection the server dropped shows
        /// as connected until a call fails.
        /// </summary>
        public bool IsConnected()
        {
            return (_bConnected);
        }

        public bool SendAndReceive(string message, out string[] arrResponse)
        {
            bool bStatus = false;

            arrResponse = null;

            try
            {
                semaphoreLock.Wait();

                // Cleared so that a failed send or read yields an empty response, and
                // ParseResponse then leaves arrResponse null.
                _response = "";
                _message = message;

                Log.LogMessage("SocketMgr.SendAndReceive(): " + message);

                Task.Factory.StartNew(async () => await SendAndReceiveAsync()).
                                                                ContinueWith(t => {
                                                                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                    {
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }, TaskContinuationOptions.OnlyOnFaulted);
                // Released by SendAndReceiveAsync's finally once the send and the line read have
                // both finished.
                resetEvent.WaitOne();

                // For "* OK\r\nRT1 OK done\r\n", arrResponse becomes ["* OK", "RT1 OK done"].
                ParseResponse(_response, ref arrResponse);

                bStatus = _bConnected;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                semaphoreLock.Release();
            }

            return (bStatus);
        }

        /// <summary>
        /// Sends _message and then reads lines until a terminating line. A send failure is caught
        /// inside SendHelper, so ReceiveHelper still runs afterwards.
        /// </summary>
        private async Task SendAndReceiveAsync()
        {
            try
            {
                await SendHelper();

                await ReceiveHelper();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                resetEvent.Set();
            }
        }

        /// <summary>
        /// Same flow as SendAndReceive, but it writes the raw bytes of messageByteArray rather than
        /// a string.
        /// </summary>
        public bool SendMessageAndReceive([ReadOnlyArray] byte[] messageByteArray, out string[] arrResponse)
        {
            bool bStatus = false;

            arrResponse = null;

            try
            {
                semaphoreLock.Wait();

                _response = "";
                _messageByteArray = messageByteArray;

                Log.LogMessage("SocketMgr.SendAndReceive(): ");

                Task.Factory.StartNew(async () => await SendMessageAndReceiveAsync()).
                                                                ContinueWith(t => {
                                                                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                    {
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }, TaskContinuationOptions.OnlyOnFaulted);

                resetEvent.WaitOne();

                ParseResponse(_response, ref arrResponse);

                bStatus = _bConnected;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                semaphoreLock.Release();
            }

            return (bStatus);
        }

        private async Task SendMessageAndReceiveAsync()
        {
            try
            {
                await SendMessageHelper();

                await ReceiveHelper();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                resetEvent.Set();
            }
        }

        /// <summary>
        /// "DONE\r\n" runs without semaphoreLock and waits on doneResetEvent, so it can be sent
        /// while another thread is blocked inside a locked call such as Receive.
        /// </summary>
        public bool Send(string message)
        {
            bool bStatus = false;

            try
            {
                _message = message;

                // Exact comparison: "DONE\n" or "done\r\n" take the locked path below.
                if (message == "DONE\r\n")
                {
                    Task.Factory.StartNew(async () => await SendDoneAsync()).
                                                            ContinueWith(t => {
                                                                foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                {
                                                                    Log.LogMessage(ex);
                                                                }
                                                            }, TaskContinuationOptions.OnlyOnFaulted);

                    doneResetEvent.WaitOne();
                    // Returns straight from the try; the finally still runs, but it skips the
                    // release because no Wait was taken on this path.
                    return(_bConnected);
                }
                else
                {
                    semaphoreLock.Wait();

                    Log.LogMessage("SocketMgr.Send(): " + message);
                    Task.Factory.StartNew(async () => await SendAsync()).
                                                                    ContinueWith(t => {
                                                                        foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                        {
                                                                            Log.LogMessage(ex);
                                                                        }
                                                                    }, TaskContinuationOptions.OnlyOnFaulted);
                    resetEvent.WaitOne();
                    bStatus = _bConnected;
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                // Releases only on the path that called Wait, which keeps the semaphore count at
                // 1.
                if (message!= "DONE\r\n")
                    semaphoreLock.Release();
            }

            return (bStatus);
        }

        private async Task SendAsync()
        {
            try
            {
                await SendHelper();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                resetEvent.Set();
            }
        }

        private async Task SendDoneAsync()
        {
            try
            {
                await SendHelper();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                doneResetEvent.Set();
            }
        }

        public bool Receive(out string[] arrResponse)
        {
            bool bStatus = false;

            // Cleared before the lock is taken; the ReceiveHelper call below clears it again while
            // holding the lock.
            _response = "";

            arrResponse = null;

            try
            {
                semaphoreLock.Wait();

                Log.LogMessage("SocketMgr.Receive()");
                Task.Factory.StartNew(async () => await ReceiveAsync()).
                                                                ContinueWith(t => {
                                                                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                    {
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }, TaskContinuationOptions.OnlyOnFaulted);
                resetEvent.WaitOne();

                ParseResponse(_response, ref arrResponse);

                bStatus = _bConnected;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                semaphoreLock.Release();
            }

            return (bStatus);
        }

        private async Task ReceiveAsync()
        {
            try
            {
                // ReceiveHelper contains no await and blocks on each ReadLine result, so this call
                // finishes its whole read loop before returning, and resetEvent is set only after
                // _response is filled.
                ReceiveHelper();
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                resetEvent.Set();
            }
        }

        /// <summary>
        /// Sends a string, then reads one line that may announce a counted block as {N}. It returns
        /// that block in messageByteArray and the text lines in arrResponse.
        /// </summary>
        public bool SendAndReceiveMessage(string message, out string[] arrResponse, out byte[] messageByteArray)
        {
            bool bStatus = false;

            messageByteArray = null;
            arrResponse = null;

            Log.LogMessage("SocketMgr.SendAndReceiveMessage()");

            try
            {
                semaphoreLock.Wait();

                _response = "";
                // Reset so that a reply with no counted block returns null bytes rather than
                // leftovers from an earlier call.
                _messageByteArray = null;
                _message = message;

                Task.Factory.StartNew(async () => await SendAndReceiveMessageSync()).
                                                                ContinueWith(t => {
                                                                    foreach (Exception ex in t.Exception.Flatten().InnerExceptions)
                                                                    {
                                                                        Log.LogMessage(ex);
                                                                    }
                                                                }, TaskContinuationOptions.OnlyOnFaulted);

                resetEvent.WaitOne();

                ParseResponse(_response, ref arrResponse);
                messageByteArray = _messageByteArray;

                bStatus = _bConnected;
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
            finally
            {
                semaphoreLock.Release();
            }

            return (bStatus);
        }

        /// <summary>
        /// Keeps _response as the first line plus every line ReceiveHelper reads after it. The
        /// counted bytes, when present, go only to _messageByteArray.
        /// </summary>
        private async Task SendAndReceiveMessageSync()
        {
            DataReader reader = null;

            try
            {
                await SendHelper();

                reader = new DataReader(clientSocket.InputStream);
                reader.InputStreamOptions = InputStreamOptions.Partial;

                int messageSize = -1, offset = -1;
                // Blocks on the line read; the line keeps its trailing CR LF, which
                // ParseMessageSize relies on when it splits at '\r'.
                var json = ReadLine(reader).Result.ToString();
                // For "* 1 FETCH (BODY[] {342}\r\n", messageSize becomes 342 and offset becomes
                // 25. A line without '{' leaves both at -1.
                ParseMessageSize(json, ref messageSize, ref offset);

                if (messageSize > 0 && offset >= 0)
                {
                    // Matches only the exact text "FETCH(" with no space. A line containing it
                    // skips the byte read, so its counted bytes are left for ReceiveHelper to read
                    // as lines.
                    if (!json.Contains("FETCH("))
                    {
                        var result = Receive(messageSize, 0, reader).Result;
                    }
                }
                else
                {
                    // With no counted block, a line containing this text is the whole reply, and
                    // no further lines are read.
                    if (json.Contains("OK UID FETCH [200]"))
                    {
                        _response = json;
                        // The return still passes through the finally, which detaches the reader
                        // and sets resetEvent.
                        return;
                    }
                }

                // ReceiveHelper resets _response and then collects lines up to a terminator, so
                // the first line has to be prepended afterwards.
                ReceiveHelper();

                _response = json + _response;
            }
            catch(Exception ex)
            {
                _bConnected = false;

                Log.LogMessage(ex);
            }
            finally
            {
                if( reader != null)
                    reader.DetachStream();

                resetEvent.Set();
            }
        }

        /// <summary>
        /// Writes the whole of _message to the socket. A write failure clears _bConnected rather
        /// than throwing, so callers learn about it only through the returned status.
        /// </summary>
        private async Task SendHelper()
        {
            DataWriter writer = null;

            try
            {
                writer = new DataWriter(clientSocket.OutputStream);
                // DataWriter encodes the string as UTF-8 by default, and nothing is appended, so
                // the caller must include any CR LF line ending.
                writer.WriteString(_message);
                await writer.StoreAsync();

                // StoreAsync commits the buffered bytes to the stream; FlushAsync then pushes them
                // out before the writer is detached.
                await writer.FlushAsync();
            }
            catch (Exception ex)
            {
                _bConnected = false;

                Log.LogMessage(ex);
            }
            finally
            {
                if (writer != null)
                    writer.DetachStream();
            }
        }

        /// <summary>
        /// Identical to SendHelper except that it writes _messageByteArray as raw bytes.
        /// </summary>
        private async Task SendMessageHelper()
        {
            DataWriter writer = null;

            try
            {
                writer = new DataWriter(clientSocket.OutputStream);
                writer.WriteBytes(_messageByteArray);
                await writer.StoreAsync();

                await writer.FlushAsync();
            }
            catch (Exception ex)
            {
                _bConnected = false;

                Log.LogMessage(ex);
            }
            finally
            {
                if (writer != null)
                    writer.DetachStream();
            }
        }

        /// <summary>
        /// Reads whole lines, each with its CR LF, into _response until a terminating line arrives.
        /// </summary>
        private async Task ReceiveHelper()
        {
            DataReader reader = null;

            try
            {
                _response = "";

                reader = new DataReader(clientSocket.InputStream);
                reader.InputStreamOptions = InputStreamOptions.Partial;

                string responseLine;

                // The loop stops after adding a line that starts with IMAPPrefix, "+", "* XUPDATE"
                // or "* XTYPE", or after an empty line. ReadLine returns an empty line when the
                // stream has no more data, which keeps the loop from spinning on a closed
                // connection.
                do
                {
                    responseLine = ReadLine(reader).Result.ToString();

                    _response += responseLine;

                } while (!(responseLine.StartsWith(IMAPPrefix) || responseLine.StartsWith("+") || responseLine.StartsWith("* XUPDATE") || responseLine.StartsWith("* XTYPE") || responseLine == ""));
                
            }
            catch (Exception ex)
            {
                _bConnected = false;

                Log.LogMessage(ex);
            }
            finally
            {
                if(reader != null)
                    reader.DetachStream();
            }
        }

        /// <summary>
        /// Loads one byte per LoadAsync and stops after "\n", or when nothing could be loaded. For
        /// "OK\r\n" it returns "OK\r\n"; on a closed stream it returns what it has so far, possibly
        /// "".
        /// </summary>
        private async Task<string> ReadLine(DataReader reader)
        {
            string line = "";

            try
            {
                do
                {
                    UInt32 sizeFieldCount = await reader.LoadAsync(1);
                    if (sizeFieldCount == 1 && reader.UnconsumedBufferLength > 0)
                    {
                        string line1 = reader.ReadString(reader.UnconsumedBufferLength);
                        line += line1;

                        // Compares only the single newly read piece, so a lone "\n" is the line
                        // end; "\r" is kept as part of the line.
                        if (line1 == "\n")
                            break;
                    }
                    else
                        break;

                } while (true);
            }
            catch (Exception ex)
            {
                _bConnected = false;
                Log.LogMessage(ex);
            }

            return (line);
        }

        /// <summary>
        /// Reads exactly nBytes into _messageByteArray in chunks of at most 1000 bytes. Returns
        /// true when at least nBytes arrived; nOffset is not read.
        /// </summary>
        private async Task<bool> Receive(int nBytes, int nOffset, DataReader reader)
        {
            bool bStatus = false;
            MemoryStream received = new MemoryStream();

            try
            {
                int readIndex = 0;

                do
                {
                    // For nBytes = 2500 the requests are 1000, 1000 and then 500. With Partial a
                    // load may return fewer bytes, and the loop simply asks again for the
                    // remainder.
                    int bytesToRead = ( nBytes-readIndex >= 1000 ? 1000 : (nBytes-readIndex) );
                    UInt32 bytesRead = await reader.LoadAsync((UInt32)bytesToRead);
                    if (bytesRead > 0 && reader.UnconsumedBufferLength > 0)
                    {
                        byte[] ba = new byte[reader.UnconsumedBufferLength];
                        reader.ReadBytes(ba);

                        received.Write(ba, 0, (Int32)bytesRead);
                        readIndex += (Int32)bytesRead;

                        if (readIndex >= nBytes)
                            break;
                    }
                    else
                        break;

                } while (true);

                // Reaching this with fewer than nBytes means the stream stopped delivering. The
                // thrown exception is caught below, so the caller gets false and _bConnected is
                // cleared.
                if( readIndex >= nBytes)
                    bStatus = true;
                else
                {
                    bStatus = false;
                    throw (new Exception("Failed to fetch the requested number of bytes"));
                }
            }
            catch (Exception ex)
            {
                _bConnected = false;
                Log.LogMessage(ex);
            }
            finally
            {
                // Runs on every path, so a short read still leaves the partial bytes in
                // _messageByteArray.
                _messageByteArray = received.ToArray();
                received.Dispose();
            }

            return (bStatus);
        }

        /// <summary>
        /// Takes the size from the first "{N}" on the first line, and the offset as that line's
        /// length plus 2 for CR LF. With "* 1 FETCH (BODY[] {342}\r\n", the 23-character line gives
        /// size 342 and offset 25.
        /// </summary>
        void ParseMessageSize(string intialDataFetch, ref int nMessageSize, ref int nMessageOffset)
        {
            nMessageSize = -1;

            try
            {
                string[] subFetch = intialDataFetch.Split(new char[] { '\r' });
                string[] parsedString = subFetch[0].Split(new char[] { '{' });

                // No '{' on the first line: size stays -1 and the offset is left as the caller set
                // it.
                if (parsedString.Length < 2)
                    return;

                // Drops only the final character, so "342}" gives "342". "342}x" gives "342}", and
                // the resulting Convert failure is caught, leaving the size at -1.
                string str = parsedString[1].Substring(0, parsedString[1].Length - 1); /* excluding '}' */
                nMessageSize = Convert.ToInt32(str);
                nMessageOffset = (subFetch[0].Length + 2);
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }

        /// <summary>
        /// Splits on each '\r' and each '\n' separately and drops empty entries. "A\r\n\r\nB\r\n"
        /// therefore gives ["A", "B"], and blank lines are lost. A null or empty response leaves
        /// arrResponse unchanged.
        /// </summary>
        void ParseResponse(string response, ref string[] arrResponse)
        {
            try
            {
                if (response != null && response.Length > 0)
                {
                    arrResponse = response.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage(ex);
            }
        }
    }
}
