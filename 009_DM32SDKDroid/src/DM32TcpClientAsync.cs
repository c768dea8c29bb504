/*
 * Connects to a device over TCP and turns asynchronous socket calls into blocking command and
 * reply exchanges. SendCommand runs SendCommandInternal on a worker thread. That method drains
 * stale input and sends the opcode line. SendCallback then posts a single receive, and
 * ReceiveCallback adds the text it gets to a shared list of responses. The callbacks wake the
 * waiting thread through AutoResetEvents, and the reply is the newest list entry whose text
 * contains the opcode. Send and receive timeouts count as strikes; after three, RepairConnection
 * tries up to three reconnects and disposes the client if all of them fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using DM32SDKBase;

namespace DM32SDK.Droid
{
    /// <summary>
    /// Every socket operation is started with Begin/End calls, and the calling thread blocks on an
    /// event with a timeout, so each public operation returns within bounded time even when the
    /// device never answers.
    /// </summary>
    internal sealed class DM32TcpClientAsync : DM32ClientBase, IDisposable
    {
        /// <summary>
        /// Set when RepairConnection gives up, either after its third failed reconnect or when it
        /// finds the client disposed.
        /// </summary>
        private bool _reconnectFailed = false;
        /// <summary>
        /// True only while RepairConnection is running; during that time SendCommandInternal
        /// returns empty and every callback exits at once.
        /// </summary>
        private bool _attemptingReconnect = false;
        private IPEndPoint _hostEndPoint;
        private bool _disposed;
        private Socket _clientSocket;
        /// <summary>
        /// Strike count of send and receive timeouts. A successful EndReceive resets it to zero,
        /// and three strikes start a repair.
        /// </summary>
        private int _sendRecErrors;
        /// <summary>
        /// Set by Disconnect and cleared by Connect; while set, the callbacks and
        /// SendCommandInternal do nothing.
        /// </summary>
        private bool _shutdown;

        /// <summary>
        /// Each event here is replaced by CreateClientSocket whenever a new socket is built, and
        /// each is set by the matching callback to release the thread that waits on it.
        /// </summary>
        private AutoResetEvent _connectDone;
        private AutoResetEvent _receiveDone;
        private AutoResetEvent _sendDone;
        private AutoResetEvent _clearDone;

        /// <summary>
        /// Written by ConnectCallback before it sets _connectDone, and read by Connect or
        /// ReconnectSocket after that wait returns.
        /// </summary>
        private SocketError _connectSocketError;

        protected override bool IsConnected
        {
            get { return (_clientSocket != null) && (_clientSocket.Connected); }
        }

        protected override bool Reconnecting
        {
            get { return _attemptingReconnect; }
        }

        protected override bool ReconnectFailed
        {
            get { return _reconnectFailed; }
        }

        /// <summary>
        /// Returns only the IP address text, without the port, or null when no endpoint is set.
        /// </summary>
        public override string ConnectionName
        {
            get
            {
                if (_hostEndPoint != null && _hostEndPoint.Address != null)
                {
                    return _hostEndPoint.Address.ToString();
                }
                return null;
            }
        }

        public override DM32ClientType ClientType
        {
            get { return DM32ClientType.TcpAsync; }
        }

        /// <summary>
        /// Holds one text chunk per completed receive. It is also the lock object that guards
        /// itself, because callbacks add to it while SendCommand and ClearBuffer read and clear it
        /// from other threads.
        /// </summary>
        private readonly List<string> _responseBuffer = new List<string>();

        /// <summary>
        /// Serializes Connect, Disconnect and ReconnectSocket, so only one socket is being built or
        /// torn down at a time.
        /// </summary>
        private readonly object _connectSync = new object();
        private readonly object _repairSync = new object();

        internal DM32TcpClientAsync(string ipAddress)
        {
            // Only the empty string is rejected here; null or badly formed text fails inside
            // IPAddress.Parse instead.
            if (ipAddress == "")
            {
                throw new ArgumentNullException("ipAddress");
            }

            // Without an explicit port the client uses 23, the Telnet port, which Connect treats
            // specially by pausing before it drains the greeting.
            _hostEndPoint = new IPEndPoint(IPAddress.Parse(ipAddress), 23);

            lock (_responseBuffer)
                _responseBuffer = new List<string>();
        }

        internal DM32TcpClientAsync(string ipAddress, int port)
        {
            if (ipAddress == "")
            {
                throw new ArgumentNullException("ipAddress");
            }

            // A port of zero or below is rejected; there is no upper-bound check here, so
            // IPEndPoint itself refuses values above 65535.
            if (port <= 0)
            {
                throw new ArgumentNullException("port");
            }

            _hostEndPoint = new IPEndPoint(IPAddress.Parse(ipAddress), port);

            lock (_responseBuffer)
                _responseBuffer = new List<string>();
        }

        /// <summary>
        /// Tears down any previous socket and builds a fresh socket and fresh wait events. Any data
        /// left in the response list belongs to the old connection, so it is discarded first.
        /// </summary>
        private void CreateClientSocket()
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.CreateClientSocket()");

            lock (_responseBuffer)
                _responseBuffer.Clear();

            if (_clientSocket != null)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.CreateClientSocket() - Disposing old socket");

                if (_clientSocket.Connected)
                {
                    _clientSocket.Shutdown(SocketShutdown.Both);
                    _clientSocket.Disconnect(false);
                }

                _clientSocket.Close();
                // _disposed stays true from here until the new socket exists, so a callback from
                // the old socket that runs in this window returns without touching state.
                _disposed = true;
            }

            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.CreateClientSocket() - New socket created");

            _connectDone = new AutoResetEvent(false);
            _sendDone = new AutoResetEvent(false);
            _receiveDone = new AutoResetEvent(false);
            _clearDone = new AutoResetEvent(false);

            // Clearing the flag here means Connect can bring a disposed client back, because
            // Connect does not check _disposed before calling this method.
            _disposed = false;
        }

        /// <summary>
        /// Completes a BeginConnect started by Connect or ReconnectSocket. It records the outcome
        /// in _connectSocketError and then releases the thread waiting on _connectDone.
        /// </summary>
        public void ConnectCallback(IAsyncResult asyncConnect)
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ConnectCallback()");

            if (_disposed)
            {
                return;
            }

            // The socket is taken from AsyncState rather than the field, so the connect that
            // started is the one that gets completed even if the field has been replaced since.
            var socket = (Socket)asyncConnect.AsyncState;

            try
            {
                socket.EndConnect(asyncConnect);
                _connectSocketError = SocketError.Success;
            }
            catch (SocketException e)
            {
                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.ConnectCallback() - SOCKET EXCEPTION: {1}", GetType().Name, e.SocketErrorCode));
                _connectSocketError = e.SocketErrorCode;
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ConnectCallback() - EXCEPTION: " + e.Message);
                // A failure that is not a SocketException is still recorded as a value other than
                // Success, so the waiting thread reports the attempt as failed.
                _connectSocketError = SocketError.NotConnected;
            }

            if (!_disposed)
                _connectDone.Set();
        }

        protected override bool Connect()
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.Connect()");

            // The timeout wait below stays inside the lock, so a second caller blocks for up to 6
            // seconds until the first attempt has finished.
            lock (_connectSync)
            {
                // Clearing these flags lets a client that was previously disconnected run its
                // callbacks again.
                _shutdown = false;
                _attemptingReconnect = false;

                // An already connected socket is kept as it is; no new socket is built.
                if (IsConnected)
                    return true;

                try
                {
                    CreateClientSocket();

                    // Any value other than Success works as a not-yet-known marker; if the
                    // callback never records a result, the check after the wait fails.
                    _connectSocketError = (SocketError)(-1);
                    var asyncConnect = _clientSocket.BeginConnect(_hostEndPoint, ConnectCallback, _clientSocket);
                }
                catch (Exception e)
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.Connect() - " + e.Message);
                    // Setting the event lets the wait below return at once; because
                    // _connectSocketError still holds the marker, the attempt then counts as a
                    // failure rather than a timeout.
                    _connectDone.Set();
                }

                // WaitOne returns false after 6000 ms without a signal, which is logged as a
                // timeout; true only means that a callback or the catch block has finished.
                var success = _connectDone.WaitOne(6000);

                if (success)
                {
                    var success_attempt = _connectSocketError == SocketError.Success;

                    // A successful connect on a client that was disposed meanwhile falls through
                    // to the failure log and returns false.
                    if (success_attempt)
                        if (!_disposed)
                        {
                            // On port 23 the code waits one second so that whatever the device
                            // sends on connecting has arrived before it is drained.
                            if (_hostEndPoint.Port == 23)
                            {
                                Thread.Sleep(1000);
                            }

                            var discard = new Byte[1024];

                            try
                            {
                                // Up to 1024 bytes that are already waiting are read and thrown
                                // away. Otherwise they would be the first bytes that the receive
                                // posted after the first command picks up.
                                if (_clientSocket.Available > 0)
                                {
                                    _clientSocket.Receive(discard);
                                }

                                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.Connect() - Established socket connection to {1}.", GetType().Name, _hostEndPoint.Address));

                                return true;
                            }
                            catch (ObjectDisposedException e)
                            {
                                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.Connect() - EXCEPTION: " + e.Message + ".");
                                return false;
                            }
                        }
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0}.Connect() - Socket connection to {1} failed. Socket unable to connect.", GetType().Name, _hostEndPoint.Address));

                    return false;
                }
                else
                {
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0}.Connect() - Socket connection attempt to {1} timed out.", GetType().Name, _hostEndPoint.Address));

                    return false;
                }
            }
        }

        protected override void Disconnect()
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.Disconnect()");

            lock (_connectSync)
            {
                // Only a connected socket is shut down and closed; in every case _shutdown is set
                // afterwards, so later callbacks and commands are ignored.
                if (_clientSocket.Connected)
                {
                    try
                    {
                        _clientSocket.Shutdown(SocketShutdown.Both);
                        _clientSocket.Disconnect(false);
                        // Close(1000) gives queued outgoing data up to one second to be sent
                        // before the socket is released.
                        _clientSocket?.Close(1000);
                    }
                    catch (Exception e)
                    {
                        DM32Manager.Logger.LogDebugMessage(Thread.CurrentThread.ManagedThreadId.ToString() + " :: DM32TcpClientAsyncDisconnect() - " + e.Message);
                    }
                }

                _shutdown = true;
            }
        }

        /// <summary>
        /// Builds a new socket and connects it the same way Connect does, but it refuses to run on
        /// a disposed client and leaves _shutdown and _attemptingReconnect unchanged.
        /// </summary>
        private bool ReconnectSocket()
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReconnectSocket()");

            lock (_connectSync)
            {
                if (_disposed)
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReconnectSocket() - Client disposed - returning.");
                    return false;
                }

                try
                {
                    CreateClientSocket();

                    _connectSocketError = (SocketError)(-1);
                    var asyncConnect = _clientSocket.BeginConnect(_hostEndPoint, ConnectCallback, _clientSocket);
                }
                catch (Exception ex)
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReconnectSocket - EXCEPTION: " + ex.Message);
                    // The event may already have been closed by Dispose; setting a closed handle
                    // would throw, so the set is skipped.
                    if (!_connectDone.SafeWaitHandle.IsClosed)
                        _connectDone.Set();
                }

                var success = _connectDone.WaitOne(6000);
                // This first value is replaced in every branch below, so the returned result
                // depends only on the wait and the recorded error.
                var result = _clientSocket.Connected;

                if (success)
                {
                    var success_attempt = _connectSocketError == SocketError.Success;

                    if (success_attempt)
                    {
                        DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReconnectSocket() - Re-established socket connection.");

                        // Unlike Connect, this pause happens on every port before the drain.
                        Thread.Sleep(1000);

                        var discard = new Byte[1024];

                        if (_clientSocket.Available > 0)
                        {
                            _clientSocket.Receive(discard);
                        }

                        result = true;
                    }
                    else
                    {
                        DM32Manager.Logger.LogDebugMessage(string.Format("{0}.ReconnectSocket() - Socket re-connection to {1} failed. Socket unable to connect.", GetType().Name, _hostEndPoint.Address));

                        result = false;
                    }
                }
                else
                {
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0}.ReconnectSocket() - Socket re-connection attempt to {1} timed out.", GetType().Name, _hostEndPoint.Address));

                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Makes up to three reconnect attempts, each preceded by a 500 ms pause. Each attempt can
        /// wait up to 6 seconds, so a full failed round takes roughly 3 × 6.5 = 19.5 seconds before
        /// the client disposes itself.
        /// </summary>
        private void RepairConnection()
        {
            DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.RepairConnection()");

            // Callers queue on this lock. Once a round has failed, Dispose has set _disposed, so
            // any round still waiting on the lock returns at once.
            lock (_repairSync)
            {
                if (_attemptingReconnect || _disposed)
                {
                    // disallow multiple rounds of trying to repair asynchronously
                    return;
                }

                _attemptingReconnect = true;

                // Starting from zero gives the repaired connection three fresh strikes.
                _sendRecErrors = 0;

                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.RepairConnection() - Attempting to reconnect to disconnected gauge.");

                for (int i = 0; i < 3; i++)
                {
                    Thread.Sleep(500);

                    if (_disposed)
                    {
                        DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.RepairConnection() - Client disposed - breaking loop.");
                        _reconnectFailed = true;
                        break;
                    }

                    if (ReconnectSocket())
                    {
                        DM32Manager.Logger.LogDebugMessage(string.Format("{0}.RepairConnection() - Reconnect attempt {1} of {2}: SUCCESS", GetType().Name, i + 1, 3));
                        break;
                    }

                    DM32Manager.Logger.LogDebugMessage(string.Format("{0}.RepairConnection() - Reconnect attempt {1} of {2}: FAIL", GetType().Name, i + 1, 3));

                    // On the last pass, where i equals 2, a failure disposes the client; with i
                    // equal to 0 or 1 the loop simply tries again.
                    if (i >= 3 - 1)
                    {
                        DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.RepairConnection() - Unable to repair connection. Disposing client.");

                        _reconnectFailed = true;

                        Dispose();
                        break;
                    }
                }

                // This runs after success, failure or the disposal break alike, so commands resume
                // as soon as the loop ends.
                _attemptingReconnect = false;
            }
        }

        /// <summary>
        /// Receive Callback for Async Read the response from the request.
        /// </summary>
        /// <param name="asyncReceive"></param>
        private void ReceiveCallback(IAsyncResult asyncReceive)
        {
            // Returning here leaves _receiveDone unset, so a waiting command runs out its 4000 ms
            // receive wait and records a strike.
            if (_attemptingReconnect || !asyncReceive.IsCompleted || _shutdown || _disposed)
                return;

            // The state object carries the 256-byte buffer and the socket that SendCallback posted
            // the receive on.
            var rState = (StateObject)asyncReceive.AsyncState;
            int bytesRead = 0;
            string text;

            // Read data from the remote device.    
            try
            {
                bytesRead = rState.Socket.EndReceive(asyncReceive);
                // Any completed read clears the strike count, even when the reply does not match
                // the command that is waiting.
                _sendRecErrors = 0;
            }
            catch (SocketException e)
            {
                // These errors are matched by message text, not by error code. Listed errors are
                // logged by message and any other SocketException by its code; either way the
                // chunk is still added to the buffer, and the waiting command ends without a reply.
                if (e.Message == "Network subsystem is down" || e.Message == "The socket has been shut down" || e.Message == "Connection timed out" || e.Message == "Connection reset by peer" || e.Message == "The socket is not connected" || e.Message == "interrupted")
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCallback() - EXCEPTION: " + e.Message);
                }
                else
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReceiveCallback() - SOCKET EXCEPTION: " + e.SocketErrorCode);
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReceiveCallback() - EXCEPTION: " + e.Message);
            }
            // The whole buffer is decoded rather than only bytesRead bytes. The buffer is freshly
            // zeroed, so removing NUL characters trims the unused tail; for example, a 10-byte
            // reply drops 246 zeros.
            text = Encoding.ASCII.GetString(rState.Buffer).Replace("\0", "");
            // The marker text is removed wherever it appears, so what stays in the list is the
            // reply text itself.
            if (text.Contains("ENTER OPCODE:<="))
            {
                text = text.Replace("ENTER OPCODE:<=", "");
            }
            // Only this one receive is posted for each send, so at most 256 bytes of a reply reach
            // the list for each command; anything longer stays in the socket until ClearBuffer or
            // a later receive reads it.
            lock (_responseBuffer)
                _responseBuffer.Add(text);
            try
            {
                if (!_receiveDone.SafeWaitHandle.IsClosed)
                    _receiveDone.Set();
            }
            catch (ObjectDisposedException)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReceiveCallback() - _receiveDone disposed");
            }
        }

        /// <summary>
        /// Send Callback for Async Send request to the Server.
        /// </summary>
        /// <param name="asyncSend"></param>
        private void SendCallback(IAsyncResult asyncSend)
        {
            // Returning here skips both the receive and _sendDone, so the sender waits out its
            // 1000 ms and counts a strike.
            if (_attemptingReconnect || !asyncSend.IsCompleted || _shutdown || _disposed)
                return;

            var socket = (Socket)asyncSend.AsyncState;

            // Complete the send.
            try
            {
                // The byte count is not checked; a send error is only logged, and the receive
                // below is posted anyway.
                int bytesSent = socket.EndSend(asyncSend);
            }
            catch (SocketException e)
            {
                if (e.Message == "Network subsystem is down" || e.Message == "The socket has been shut down" || e.Message == "Connection timed out" || e.Message == "Connection reset by peer" || e.Message == "The socket is not connected")
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCallback() - EXCEPTION: " + e.Message);
                }
                else
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCallback() - SOCKET EXCEPTION: " + e.SocketErrorCode);
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ReceiveCallback() - EXCEPTION: " + e.Message);
            }

            // Create the state object.
            var handler = new StateObject(256, socket);

            // The 100 ms pause comes before the receive is posted and counts against the sender's
            // 1000 ms send wait.
            var sleepFor = 100;
            Thread.Sleep(sleepFor);

            try
            {
                // The receive is posted before _sendDone is set, so a read is already pending by
                // the time the sender starts waiting on _receiveDone.
                socket.BeginReceive(handler.Buffer, 0, handler.Buffer.Length, 0, ReceiveCallback, handler);
            }
            catch (ObjectDisposedException e)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCallback() - " + e.Message);
            }

            try
            {
                if (!_sendDone.SafeWaitHandle.IsClosed)
                    _sendDone.Set();
            }
            catch (ObjectDisposedException)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCallback() - _sendDone disposed");
            }
        }

        /// <summary>
        /// Sends the command to Telnet asynchronously using the given opcode.
        /// </summary>
        /// <param name="opCode"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override string SendCommand(string opCode, string data = "")
        {
            // Wraps SendCommandInternal with an overall 5-second limit and always returns a
            // string; an empty string means no reply.
            var response = string.Empty;

            try
            {
                // The worker's own result is taken when it finished with a reply (it may already
                // have cleared the buffer). If the wait times out, the worker keeps running, and
                // the buffer is read and cleared while that worker may still be adding to it.
                var sendTask = Task.Run(() => SendCommandInternal(opCode, data));
                // Wait returns false on timeout without throwing and does not stop the worker; a
                // worker that faulted surfaces here or at Result as an AggregateException.
                sendTask.Wait(5000);

                lock (_responseBuffer)
                {
                    // For example, a worker that finished with "X1 ok" returns that text; a worker
                    // that timed out or returned empty falls back to the newest buffered entry
                    // containing the opcode, or null when none matches.
                    response = sendTask.IsCompleted && sendTask.Result.Length > 0 ? sendTask.Result : _responseBuffer.LastOrDefault(s => s.Contains(opCode));
                }

                // With a reply in hand only the list is emptied; with no reply, ClearBuffer also
                // drains any bytes still waiting in the socket.
                if (response != null)
                {
                    lock (_responseBuffer)
                        _responseBuffer.Clear();
                }
                else
                {
                    ClearBuffer();
                }
            }
            catch (AggregateException ae)
            {
                foreach (var inner in ae.InnerExceptions)
                {
                    DM32Manager.Logger.LogDebugMessage(Environment.CurrentManagedThreadId.ToString() + " :: DM32TcpClientAsync.SendCommand() - EXCEPTION: " + inner.Message);
                }
            }
            catch (OperationCanceledException)
            {
                DM32Manager.Logger.LogDebugMessage(Environment.CurrentManagedThreadId.ToString() + " :: DM32TcpClientAsync.SendCommand() - EXCEPTION: Timed out.");
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage(Environment.CurrentManagedThreadId.ToString() + " :: DM32TcpClientAsync.SendCommand() - EXCEPTION: " + e.Message);
            }

            // Every exception path above leaves response as null or empty, so callers always get a
            // string.
            if (response == null)
                response = "";

            return response;
        }

        /// <summary>
        /// Performs one send-then-receive exchange and the strike bookkeeping. It returns empty
        /// whenever the client is shut down, disposed, reconnecting, has no socket, or hits a
        /// timeout.
        /// </summary>
        private string SendCommandInternal(string opCode, string data = "")
        {
            if (_shutdown || _disposed)
            {
                return string.Empty;
            }
            if (_attemptingReconnect)
            {
                return string.Empty;
            }
            if (_clientSocket == null)
            {
                return string.Empty;
            }

            // The command line is opCode followed by data and then CR LF; for example, opCode "X"
            // and data "1" are sent as the bytes of "X1\r\n".
            var result = "";

            // Convert the string data to byte data using ASCII encoding.
            var rawData = System.Text.Encoding.ASCII.GetBytes(opCode + data + "" + "" + "\r\n");

            // Old socket bytes and old list entries are dropped before sending, so the reply
            // search below only sees data from this exchange.
            ClearBuffer();

            // Drops a signal left by an earlier command whose wait timed out (set after the
            // timeout, or by its late callback), so the waits below wait for this command's own.
            _sendDone.Reset();
            _receiveDone.Reset();

            // Begin sending the data to the remote device.
            _clientSocket.BeginSend(rawData, 0, rawData.Length, SocketFlags.None, SendCallback, _clientSocket);

            // A short pause before the wait gives the send callback time to run.
            Thread.Sleep(50);

            // Wait for the async send callback to set the reset event.
            if (_sendDone.SafeWaitHandle.IsClosed)
                return string.Empty;

            var timeoutSend = false;
            // The send wait covers EndSend, the 100 ms pause and the posting of the receive in
            // SendCallback.
            var success = _sendDone.WaitOne(1000);

            if (!success)
            {
                // Sets the event after a timeout. The next command resets it before it sends.
                if (!_sendDone.SafeWaitHandle.IsClosed)
                    _sendDone.Set();
                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.SendCommandInternal({1}) - TCP send error from {2}", GetType().Name, opCode + data, _hostEndPoint));
                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.SendCommandInternal({1}) - Strike {2}...", GetType().Name, opCode + data, _sendRecErrors + 1));

                _sendRecErrors++;
                timeoutSend = true;
            }

            if (_receiveDone.SafeWaitHandle.IsClosed)
                return string.Empty;

            // After a send timeout the receive wait is skipped, so that failure costs about one
            // second rather than five.
            if (!timeoutSend)
            {
                // Together with the 50 ms pause and up to 1000 ms of send wait, this 4000 ms wait
                // can go slightly past SendCommand's 5000 ms limit.
                success = _receiveDone.WaitOne(4000);

                if (!success)
                {
                    if (!_receiveDone.SafeWaitHandle.IsClosed)
                        _receiveDone.Set();
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0}.SendCommandInternal({1}) - TCP receive error from {2}", GetType().Name, opCode + data, _hostEndPoint.Address));
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.SendCommandInternal(" + opCode + data + ") - Strike " + (_sendRecErrors + 1) + "...");
                    _sendRecErrors++;
                }
            }
            
            // Strikes build up across commands; for example, three commands in a row whose replies
            // time out give counts of 1, 2 and 3, and the third starts a repair.
            if (_sendRecErrors >= 3)
            {
                DM32Manager.Logger.LogDebugMessage(string.Format("{0}.SendCommandInternal({1}) - Reached MAXERRORS threshold. Attempting to recover connection to {2}", GetType().Name, opCode + data, _hostEndPoint.Address));
                _sendRecErrors = 0;

                // The repair runs on the thread pool and is not awaited, so this command returns
                // empty at once while later commands see _attemptingReconnect and return empty
                // until the repair ends.
                Task.Run(() => { RepairConnection(); });

                return string.Empty;
            }

            // Return string value of data received
            lock (_responseBuffer)
            {
                // An entry counts as the reply only if its text contains the opcode, and the
                // newest such entry is chosen.
                var check = _responseBuffer.LastOrDefault(s => s.Contains(opCode));

                if (check != null)
                {
                    result = string.Copy(check);

                    // More than one entry means earlier replies arrived late; ClearBuffer takes
                    // this same lock again, which Monitor allows on the same thread, and drops
                    // them all.
                    if (_responseBuffer.Count > 1)
                    {
                        DM32Manager.Logger.LogDebugMessage(string.Format("{0} :: {1}.SendCommandInternal({2}) - Found orphaned responses. Attempting to re-sync.", Thread.CurrentThread.ManagedThreadId, GetType().Name, opCode + data));

                        ClearBuffer();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Throws away unread input. It reads at most 1024 bytes from the socket in one call and
        /// always empties the response list.
        /// </summary>
        protected override void ClearBuffer()
        {
            // With nothing waiting in the socket, or no connected socket, only the response list
            // is cleared.
            if (_clientSocket != null && _clientSocket.Connected && _clientSocket.Available > 0)
            {
                var readBuffer = new byte[1024];

                try
                {
                    // The read size is capped by the buffer; for example, with 1500 bytes
                    // available it asks for 1024 and leaves 476 in the socket.
                    _clientSocket.BeginReceive(readBuffer, 0, Math.Min(_clientSocket.Available, readBuffer.Length), SocketFlags.None, ClearBufferRecCallback, _clientSocket);
                }
                catch (SocketException e)
                {
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0} :: {1}.ClearBuffer() - SOCKET EXCEPTION: {2} ERROR CODE: {3}", Thread.CurrentThread.ManagedThreadId, GetType().Name, e.Message, e.ErrorCode));
                }
                catch (Exception ex)
                {
                    DM32Manager.Logger.LogDebugMessage(string.Format("{0} :: {1}.ClearBuffer() - EXCEPTION: {2}", Thread.CurrentThread.ManagedThreadId, GetType().Name, ex.ToString()));
                }

                try
                {
                    // The event is set right after the receive is posted; no code waits for the
                    // read to complete before going on.
                    if (!_clearDone.SafeWaitHandle.IsClosed)
                        _clearDone.Set();
                }
                catch (ObjectDisposedException)
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ClearBuffer() - _clearDone disposed");
                }

                // Only the log uses this decoded text; nothing read here is added to the response
                // list.
                var received = Encoding.ASCII.GetString(readBuffer, 0, readBuffer.Length);
                received = received.Replace("\0", "");
                DM32Manager.Logger.LogDebugMessage(string.Format("{0} :: {1}.ClearBuffer() - CLEARED BUFFER OF DATA: {2}", Thread.CurrentThread.ManagedThreadId, GetType().Name, received));
            }

            lock (_responseBuffer)
                _responseBuffer.Clear();
        }

        /// <summary>
        /// Completes a drain read started by ClearBuffer, and resets the strike count when the read
        /// succeeds.
        /// </summary>
        private void ClearBufferRecCallback(IAsyncResult asyncReceive)
        {
            // Like the other callbacks, it does nothing while reconnecting, shut down or disposed.
            if (_attemptingReconnect || !asyncReceive.IsCompleted || _shutdown || _disposed)
                return;

            var socket = (Socket)asyncReceive.AsyncState;

            try
            {
                int bytesRead = socket.EndReceive(asyncReceive);
                _sendRecErrors = 0;
            }
            catch (SocketException e)
            {
                if (e.Message == "Network subsystem is down" || e.Message == "The socket has been shut down" || e.Message == "Connection timed out" || e.Message == "Connection reset by peer" || e.Message == "The socket is not connected" || e.Message == "interrupted")
                {
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ClearBufferRecCallback() - EXCEPTION: " + e.Message);
                }
                else
                    DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ClearBufferRecCallback() - SOCKET EXCEPTION: " + e.SocketErrorCode);
            }
            catch (Exception e)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ClearBufferRecCallback() - EXCEPTION: " + e.Message);
            }

            try
            {
                if (!_clearDone.SafeWaitHandle.IsClosed)
                    _clearDone.Set();
            }
            catch (ObjectDisposedException)
            {
                DM32Manager.Logger.LogDebugMessage("DM32TcpClientAsync.ClearBufferRecCallback() - _clearDone disposed");
            }
        }

        /// <summary>
        /// Disposal is final for send and receive: with _disposed set and the events closed,
        /// commands return empty and callbacks exit, until Connect builds a new socket.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            DM32Manager.Logger.LogDebugMessage(string.Format("{0}.Dispose(disposing:{1})", GetType().Name, disposing));

            if (!_disposed)
            {
                if (disposing)
                {
                    // Shutdown and Close are skipped for a socket that is not connected.
                    if (_clientSocket?.Connected ?? false)
                    {
                        try
                        {
                            _clientSocket?.Shutdown(SocketShutdown.Both);
                            _clientSocket?.Close();
                        }
                        catch (Exception ex)
                        {
                            DM32Manager.Logger.LogDebugMessage(string.Format("{0}.Dispose({1}) Exception thrown: ", GetType().Name, disposing) + ex.Message);
                        }
                    }

                    // Closing these events makes the SafeWaitHandle.IsClosed checks elsewhere
                    // true, so those paths skip their Set calls or return empty.
                    _sendDone?.Close();
                    _receiveDone?.Close();
                    _connectDone?.Close();
                }
            }

            // The flag is set even on a repeated call; the block above runs only on the first
            // call.
            _disposed = true;
        }

        /// <summary>
        /// Carries the receive buffer and its socket through BeginReceive to ReceiveCallback.
        /// </summary>
        private class StateObject
        {
            // Receive buffer.
            internal byte[] Buffer;

            // Client socket.
            internal Socket Socket;

            internal StateObject(int size, Socket sock)
            {
                Buffer = new byte[size];
                Socket = sock;
            }
        }
    }
}
