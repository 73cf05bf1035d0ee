using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;

namespace Zenvatec.DataLogger.EzIpClient
{
    //the ProxyClient provides a local network endpoint to communicate with services as if they were local,
    //but the ProxyClient manages a secure network communications link between the remote Proxy Server
    //and the device.
    public class ProxyClient
    {
        //is this device pretending to be a client or a device?
        private bool deviceMode;

        //the network connection we are using to talk to the ProxyServer
        private TcpClient connection;

        //we may be using an encrypted connection over the network, so we need to keep track of
        //that connection's encryption streams through a Stream object
        private Stream relay;

        //were listening for anyone who might try to open a tunnel and send a message down that tunnel
        private Dictionary<ushort, ushort> serviceLocalPorts;  //translates the ports that are dynamically chosen for locally listening services to the defined service port
        private Dictionary<ushort, ushort> serviceIds;  //translates the ports that are defined services into ports that are dynamically chosen when listening for open tunnels (service port -> local port)

        //every local open tunnel (given to us by a local client or server that is locally sending messages
        //that we should tunnel through our ProxyServer) are stored here by their dynamically generated
        //connection id (not by their service ports!)
        private Dictionary<ushort, TcpClient> tunneledConnections;  //dynamically generated connection id -> TcpClient connection object
        private Dictionary<ushort, ushort> tunneledServiceIds;  //maps the dynamically generated connection id to the service id given when the tunnel was opened

        //when a tunnel is closed, we take note of the recently closed tunnel's connection id
        private Dictionary<ushort, int> recentIds;

        //we use dynamically generated TcpListener objects (one for each service) to listen for incomming connections on dynamically chosen ports.
        private Dictionary<ushort, TcpListener> localListeners;

        //we handle communications with the actual proxy server over a network connection, which we setup
        //in its own thread. at the time of this writing, I don't think we have much of a need to asynchronously
        //monitor the incomming relay network communications, but I thought if we were already setting up a local
        //listener for the services, we could at least set up our local listeners in the same thread
        private Thread manageRelayThread;

        private byte[] inBuffer;
        private int inCount;
        private bool inComplete;
        private Exception inException;

        private Queue relayActions;
        private Queue relayLog;

        internal ProxyClient( bool deviceMode, ProxyClientConnection relayConnection, List<ushort> ports )
        {
            this.deviceMode = deviceMode;

            this.tunneledConnections = new Dictionary<ushort, TcpClient>();
            this.tunneledServiceIds = new Dictionary<ushort, ushort>();

            this.serviceIds = new Dictionary<ushort, ushort>();
            this.recentIds = new Dictionary<ushort, int>();
            // Every service starts with a local port of 0. The relay thread fills in real ports
            // once its listeners have started.
            foreach( ushort sourcePort in ports ) this.serviceIds[ sourcePort ] = 0;
            this.serviceLocalPorts = new Dictionary<ushort, ushort>();
            this.localListeners = new Dictionary<ushort, TcpListener>();

            // Both queues are synchronized because callers enqueue actions and read the log from
            // other threads while the relay thread uses them.
            this.relayActions = Queue.Synchronized( new Queue() );
            this.relayLog = Queue.Synchronized( new Queue() );

            this.connection = relayConnection.Connection;
            this.connection.NoDelay = true;
            this.relay = relayConnection.Stream;

            this.manageRelayThread = new Thread( new ThreadStart( manageRelay ) );
            this.manageRelayThread.IsBackground = true;
            this.manageRelayThread.Name = typeof( ProxyClient ).Name;
            this.manageRelayThread.Start();
            // The constructor waits for the relay thread to become alive. On timeout it returns
            // without throwing, so callers should check Active.
            for( int waitTotal = 0; !this.Active; )
            {
                Thread.Sleep( DeviceWebClient.Settings.RelaySleep );
                waitTotal += DeviceWebClient.Settings.RelayTimeout;
                if( waitTotal > DeviceWebClient.Settings.RelayTimeout ) return;
            }
        }

        public bool DeviceMode { get { return this.deviceMode; } }
        public string ModeName { get { if( this.deviceMode ) return "Device"; else return "Client"; } }
        public bool Active { get { return this.manageRelayThread.IsAlive; } }
        /// <summary>
        /// These return copies, so callers cannot change the relay's tables. They are taken under
        /// the lock that the relay thread holds while it fills in the local ports.
        /// </summary>
        public List<ushort> ServicePorts { get { lock( this.serviceIds ) return new List<ushort>( this.serviceIds.Keys ); } }
        public Dictionary<ushort, ushort> LocalPorts { get { lock( this.serviceIds ) return new Dictionary<ushort, ushort>( this.serviceIds ); } }

        /// <summary>
        /// When the log is empty, an empty entry is returned instead of null.
        /// </summary>
        public ProxyLogEntry ReadLog() { if( this.relayLog.Count > 0 ) return (ProxyLogEntry)this.relayLog.Dequeue(); else return new ProxyLogEntry(); }
        /// <summary>
        /// Pings are only allowed in device mode. The id is carried in the request's Port field.
        /// </summary>
        public void Ping( ushort id ) { if( ! this.Active ) throw new InvalidOperationException( "No relay session is active!" ); if( ! this.deviceMode ) throw new InvalidOperationException( "Can't send ping in client mode!" ); this.requestRelayAction( ProxyMessages.Actions.Ping, id ); }
        /// <summary>
        /// Join blocks the caller until the relay thread has stopped the listeners, closed every
        /// tunnel and closed the link.
        /// </summary>
        public void Close() { if( ! this.Active ) throw new InvalidOperationException( "No relay session is active!" ); this.requestRelayAction( ProxyMessages.Actions.Close, 0 ); this.manageRelayThread.Join(); }

        private void requestRelayAction( ProxyMessages.Actions action, ushort port ) { ProxyActionRequest actionRequest = new ProxyActionRequest(); actionRequest.Action = action; actionRequest.Port = port; this.relayActions.Enqueue( actionRequest ); }
        private void logRelayEvent( ProxyLogActions action, params ushort[] ports ) { this.logRelayEvent( action, string.Empty, ports ); }
        private void logRelayEvent( ProxyLogActions action, string message, params ushort[] ports )
        {
            ProxyLogEntry entry = new ProxyLogEntry();
            entry.Action = action; entry.Message = message; entry.Ports = new List<ushort>( ports );
            this.relayLog.Enqueue( entry ); Tracing.LogRelayEvent( this, entry );
            // The log keeps at most RelayLogDepth entries, and the oldest entry is dropped once
            // the limit is exceeded.
            if( this.relayLog.Count > DeviceWebClient.Settings.RelayLogDepth ) this.relayLog.Dequeue();
        }

        private ushort getPort( EndPoint address ) { return (ushort)((IPEndPoint)address).Port; }

        private void receiveFromRelay( IAsyncResult async )
        {
            // These are reset before EndRead, so a failed read leaves a count of -1 and an
            // exception rather than values left over from the previous read.
            this.inCount = -1; this.inException = null;
            try { this.inCount = ((Stream)async.AsyncState).EndRead( async ); Tracing.LogRelayMessage( this, false, this.inBuffer, 0, this.inCount ); }
            catch( Exception x ) { this.inException = x; }
            // inComplete is set last, after the count and exception fields. The relay thread tests
            // inComplete first, so it never sees a half-written result.
            this.inComplete = true;
        }

        private Exception sendToRelay( byte[] message )
        {
            try
            {
                //trace this as necessary
                Tracing.LogRelayMessage( this, true, message, 0, message.Length );

                //fling it off to the proxy server and don't wait for a reply
                this.relay.Write( message, 0, message.Length );
                // The message is flushed so that an encrypting stream sends it now instead of
                // holding it in a buffer.
                this.relay.Flush();
            }
            catch( Exception x ) { return x; }
            return null;
        }

        private Exception openLocal( ushort connectionId, ushort serviceId )
        {
            try
            {
                // Likewise, an Open for an id that is already tunnelled closes the old local
                // connection before replacing it.
                if( this.tunneledConnections.ContainsKey( connectionId ) ) this.tunneledConnections[ connectionId ].Close();
                TcpClient client = new TcpClient( DeviceWebClient.Settings.RelayLocalIp, serviceId );
                this.tunneledConnections[ connectionId ] = client;
                this.tunneledServiceIds[ connectionId ] = serviceId;
                Tracing.LogLocalState( this, true, connectionId, serviceId );
                this.logRelayEvent( ProxyLogActions.ProxyConnect, connectionId, serviceId );
            }
            catch( Exception x ) { return x; }
            return null;
        }

        private Exception acceptLocal( TcpListener listener, out ushort connectionId, ushort serviceId )
        {
            connectionId = 0;
            if( listener.Pending() )
            {
                try
                {
                    TcpClient client = listener.AcceptTcpClient();
                    // The local client's source port serves as the tunnel's connection id. Port 0
                    // is never the remote port of an accepted connection, so callers treat an id
                    // of 0 as "nobody connected".
                    connectionId = this.getPort( client.Client.RemoteEndPoint );
                    Tracing.LogLocalState( this, true, connectionId, serviceId );
                    this.logRelayEvent( ProxyLogActions.ClientConnect, connectionId, serviceId );
                    // A new client can reuse a source port that is still in the table. The stale
                    // connection is closed before its slot is overwritten.
                    if( this.tunneledConnections.ContainsKey( connectionId ) ) this.tunneledConnections[ connectionId ].Close();
                    this.tunneledConnections[ connectionId ] = client;
                    this.tunneledServiceIds[ connectionId ] = serviceId;
                }
                catch( Exception x ) { return x; }
            }
            return null;
        }

        private Exception sendToLocal( ushort connectionId, byte[] data )
        {
            try
            {
                TcpClient client = this.tunneledConnections[ connectionId ];
                Tracing.LogLocalTransfer( this, true, connectionId, this.tunneledServiceIds[ connectionId ], data, data.Length );
                client.GetStream().Write( data, 0, data.Length );
            }
            catch( Exception x ) { return x; }
            return null;
        }

        private Exception receiveFromLocal( ushort connectionId, out byte[] data, out int bytesRead )
        {
            data = new byte[ 0 ]; bytesRead = 0; TcpClient client = this.tunneledConnections[ connectionId ];
            try
            {
                // A zero timeout makes Poll a non-blocking check. Read is only called when data or
                // a close is waiting.
                if( client.Client.Poll( 0, SelectMode.SelectRead ) )
                {
                    data = new byte[ ProxyMessages.MaxData ];
                    bytesRead = client.GetStream().Read( data, 0, ProxyMessages.MaxData );
                    Tracing.LogLocalTransfer( this, false, connectionId, this.tunneledServiceIds[ connectionId ], data, bytesRead );
                    // A readable socket that yields zero bytes has been closed by the peer. It is
                    // reported as a failure so the tunnel gets torn down.
                    if( bytesRead == 0 ) return new Exception( "Connection closed by peer." );
                }
            }
            catch( Exception x ) { return x; }
            return null;
        }

        private Exception closeLocal( ushort connectionId )
        {
            try
            {
                //we store this before we close it because if the client dropped its connection
                //the ProxyClient class's tunneled connection routing tables are already been cleaned
                //up and we won't know what service id it used.
                ushort serviceId = this.tunneledServiceIds[ connectionId ];
                this.tunneledConnections[ connectionId ].Close();
                this.tunneledConnections.Remove( connectionId );
                this.tunneledServiceIds.Remove( connectionId );
                Tracing.LogLocalState( this, false, connectionId, serviceId );
                // Closes are logged as proxy disconnects in device mode and as client disconnects
                // in client mode.
                this.logRelayEvent( this.deviceMode ? ProxyLogActions.ProxyDisconnect : ProxyLogActions.ClientDisconnect, connectionId, serviceId );

                //we keep track of connection ids for a little while after we close them. this helps us
                //determine whether an incomming relay message is bad or if the client just hasn't
                //finished downloading and closing the remote service's data stream (an HTTP web
                //page, for example) since the list of twenty open connections came down.
                this.recentIds[ connectionId ] = DeviceWebClient.Settings.RelayTimeout;
            }
            catch( Exception x ) { return x; }
            return null;
        }
        /// <summary>
        /// This tells the proxy server that a tunnel is closed. It returns the send failure, or
        /// null if the send worked.
        /// </summary>
        private Exception closeNotify( ushort connectionId, ushort serviceId ) { byte[] message = ProxyMessages.Prepare( ProxyMessages.Actions.Close, connectionId, serviceId ); return this.sendToRelay( message ); }

        private void manageRelay()
        {
            // The stream buffer holds up to five maximum-length messages, so several messages can
            // sit in it while they are parsed.
            byte[] inStream = new byte[ ProxyMessages.MaxLength * 5 ];
            this.inBuffer = new byte[ inStream.Length ];
            int inCount = 0;
            int localCount = 0;
            this.inComplete = false;
            bool pendingRead = true;  // the first read is issued just before the loop
            Exception operationException = null;
            ushort connectionId = 0, serviceId = 0;
            ProxyMessages.Actions action = ProxyMessages.Actions.None;
            // Parse replaces this array with each message's payload, and its length is used to
            // work out how many bytes were consumed.
            byte[] data = new byte[ ProxyMessages.MaxLength - ProxyMessages.PrefixLength ];

            //if we're a device, no need to listen for services: only clients listen for local connections
            if( ! this.deviceMode )
            {
                //it seems silly to poll, but I don't want to use the .Accept() function, which would
                //lock up this thread until a new connection came it. also, Accept() doesn't provide
                //the dynamically chosen connection id, so I'd have to figure that out afterwards, which
                //gets confusing when done in an asynchronous environment. my goal here was to keep as
                //much of the logic as possible in one block of code.
                foreach( ushort port in this.serviceIds.Keys )
                {
                    try
                    {
                        // Port 0 lets the system choose a free local port for each service. The
                        // chosen port is read back from LocalEndpoint.
                        TcpListener listener = new TcpListener( IPAddress.Parse( DeviceWebClient.Settings.RelayLocalIp ), 0 );
                        listener.Start();
                        this.localListeners[ port ] = listener;
                        Tracing.LogListenState( this, true, this.getPort( listener.LocalEndpoint ), port );
                        this.logRelayEvent( ProxyLogActions.ServiceStart, this.getPort( listener.LocalEndpoint ), port );
                        this.serviceLocalPorts[ this.getPort( listener.LocalEndpoint ) ] = port;
                    }
                    catch( Exception x ) { operationException = x; break; }
                }
                // In client mode each service id is mapped to the local port it listens on. In
                // device mode the value set in the constructor stays 0.
                lock( this.serviceIds ) foreach( ushort localPort in this.serviceLocalPorts.Keys ) this.serviceIds[ this.serviceLocalPorts[ localPort ] ] = localPort;
            }

            this.logRelayEvent( ProxyLogActions.RelayStart, this.deviceMode ? "Device" : "Client", new List<ushort>( this.serviceIds.Keys ).ToArray() );

            //this relay thread will terminate if there's an unexpected error or network outage.
            //the user may also use the Close() function to end it themselves.
            this.relay.BeginRead( this.inBuffer, 0, inStream.Length, new AsyncCallback( this.receiveFromRelay ), this.relay );

            while( operationException == null )
            {
                bool active = false;
                if( this.inComplete )
                {
                    pendingRead = false; this.inComplete = false;
                    if( this.inException != null ) { operationException = this.inException; break; } //something bad happened?
                    // A completed read of zero bytes means the proxy server closed the link.
                    if( this.inCount == 0 ) { operationException = new Exception( "Connection closed by peer." ); break; } //something less bad happened, but it ends us anyway
                    // Bytes from the completed read are appended after any partial message still
                    // buffered in inStream. The local inCount is the buffered total, while
                    // this.inCount is the size of just this read.
                    Array.Copy( this.inBuffer, 0, inStream, inCount, this.inCount );
                    inCount += this.inCount;
                    active = true;
                }

                action = ProxyMessages.Parse( inStream, 0, inCount, out connectionId, out serviceId, out data );
                // A bad length leaves the stream out of step with message boundaries, so the loop
                // ends. operationException stays null, so this entry is the only failure logged.
                if( action == ProxyMessages.Actions.BadLength ) { this.logRelayEvent( ProxyLogActions.RelayFailure, string.Format( "Bad message, {0}: {1}", action, Tracing.FormatHex( inStream, inCount ) ) ); break; }

                // None and TooShort both mean no complete message is buffered yet. The bytes stay
                // in inStream until more arrive.
                if( action != ProxyMessages.Actions.None && action != ProxyMessages.Actions.TooShort )
                {
                    int consumed = ProxyMessages.PrefixLength + data.Length;
                    // A whole message is the prefix plus its payload. With a prefix of P bytes, a
                    // 10-byte payload and inCount of 40, P + 10 bytes are consumed and the
                    // remaining 30 - P bytes shift to the front of inStream.
                    Array.Copy( inStream, consumed, inStream, 0, inCount - consumed );
                    inCount -= consumed;
                    switch( action )
                    {
                        //if we get a message with a connection id indicating a new tunnel, or existing
                        //tunnel, and something goes wrong, icebox it and keep chugging along:
                        case ProxyMessages.Actions.Open:
                            if( ! this.serviceIds.ContainsKey( serviceId ) )
                            {
                                this.logRelayEvent( ProxyLogActions.RelayWarning, "Unrecongized service id for open.", connectionId, serviceId, serviceId );
                                // The outcome of closeNotify replaces operationException. A
                                // refused open therefore ends the relay only if the close message
                                // itself cannot be sent.
                                operationException = this.closeNotify( connectionId, serviceId );
                            }
                            else
                            {
                                operationException = this.openLocal( connectionId, serviceId );
                                if( operationException != null ) { this.logRelayEvent( ProxyLogActions.ProxyWarning, operationException.Message, connectionId, serviceId ); operationException = this.closeNotify( connectionId, serviceId ); }
                            }
                            break;

                        case ProxyMessages.Actions.Relay:
                            if( ! this.tunneledConnections.ContainsKey( connectionId ) )
                            {
                                // Data for an id that was closed recently is dropped quietly. Only
                                // ids that are neither open nor recent are warned about and
                                // answered with a close.
                                if( ! this.recentIds.ContainsKey( connectionId ) ) { this.logRelayEvent( ProxyLogActions.RelayWarning, "Unrecongized connection id for data relay.", connectionId, serviceId, connectionId ); operationException = this.closeNotify( connectionId, serviceId ); }
                            }
                            else if( this.tunneledServiceIds[ connectionId ] != serviceId ) { this.logRelayEvent( ProxyLogActions.RelayWarning, "Mismatched service id for data relay.", connectionId, this.tunneledServiceIds[ connectionId ], serviceId ); operationException = this.closeNotify( connectionId, serviceId ); }
                            else
                            {
                                operationException = this.sendToLocal( connectionId, data );
                                // The local socket is closed first, then the proxy server is told.
                                // Only a failure to notify the relay ends the loop.
                                if( operationException != null ) { this.logRelayEvent( this.deviceMode ? ProxyLogActions.ProxyWarning : ProxyLogActions.ClientWarning, operationException.Message, connectionId, serviceId ); this.closeLocal( connectionId ); operationException = this.closeNotify( connectionId, serviceId ); }
                            }
                            break;

                        case ProxyMessages.Actions.Close:
                            //unlike the code elsewhere here, if its unexpected we'll just ignore it and assume it was already closed here and
                            //the remote connection was just late getting to us.
                            if( ! this.tunneledConnections.ContainsKey( connectionId ) )
                            {
                                // A late close for a recently closed id is ignored without a
                                // warning.
                                if( ! this.recentIds.ContainsKey( connectionId ) ) { this.logRelayEvent( ProxyLogActions.RelayWarning, "Unrecongized connection id for close.", connectionId, serviceId, connectionId ); }
                            }
                            else if( this.tunneledServiceIds[ connectionId ] != serviceId ) { this.logRelayEvent( ProxyLogActions.RelayWarning, "Mismatched service id for close.", connectionId, this.tunneledServiceIds[ connectionId ], serviceId ); }
                            else this.closeLocal( connectionId );
                            break;

                        case ProxyMessages.Actions.PingBack:
                            //only device objects should get process this
                            this.logRelayEvent( ProxyLogActions.ProxyPingBack, connectionId );
                            break;

                        case ProxyMessages.Actions.ClientDropped:
                            //this is the proxy server's way of telling us that the client dropped
                            //the connection and we need to release all our current client resources.
                            this.logRelayEvent( ProxyLogActions.ClientDropped );
                            // The keys are copied first because closeLocal removes each id from
                            // the dictionary being walked.
                            List<ushort> connectionIds = new List<ushort>( this.tunneledConnections.Keys );
                            foreach( ushort id in connectionIds ) this.closeLocal( id );
                            break;

                        case ProxyMessages.Actions.CheckIn:
                            //we don't really do anything with this, we just use it to refresh the idle timer
                            this.logRelayEvent( ProxyLogActions.DeviceCheckIn );
                            break;

                        case ProxyMessages.Actions.Reset:
                            //this is a message from the proxy service telling us to reset; we only log it.
                            this.logRelayEvent( ProxyLogActions.DeviceReset );
                            break;

                        default: this.logRelayEvent( ProxyLogActions.RelayWarning, "Unrecongized message action from proxy service: " + action.ToString() ); break;
                    }
                    if( operationException != null ) break;
                    active = true;
                }

                // Only one relay read is outstanding at a time. A new one is issued only after
                // the previous one has completed and any full message has been taken out of the
                // buffer; a partial message waits in inStream for the rest.
                if( ! pendingRead )
                {
                    // This read is limited to the free space left in inStream, so the
                    // Array.Copy that appends the received bytes after the buffered ones can
                    // never run past the end of inStream.
                    this.relay.BeginRead( this.inBuffer, 0, inStream.Length - inCount, new AsyncCallback( this.receiveFromRelay ), this.relay );
                    pendingRead = true;
                }

                if( ! this.deviceMode )
                {
                    //in client mode, we need to check if any local clients connected to us.
                    foreach( ushort port in this.localListeners.Keys )
                    {
                        TcpListener listener = this.localListeners[ port ];
                        Exception failure = this.acceptLocal( listener, out connectionId, port );
                        // A failed accept is logged but does not end the relay.
                        if( failure != null ) { this.logRelayEvent( ProxyLogActions.ProxyWarning, failure.Message, connectionId, port ); }
                        else if( connectionId == 0 ) { /*not an exceptional case: nobody tried to connect this time around*/ }
                        else
                        {
                            //if there is an active listener, notify the relay service right away
                            byte[] message = ProxyMessages.Prepare( ProxyMessages.Actions.Open, connectionId, port );
                            operationException = this.sendToRelay( message );
                            if( operationException != null ) break;
                            active = true;
                        }
                    }
                }

                //check the read data for each open connection. (relay)
                Dictionary<ushort, Exception> deadConnections = new Dictionary<ushort, Exception>();
                // Failed connections are only collected here. closeLocal removes entries from
                // tunneledConnections, which cannot happen while it is being enumerated.
                foreach( ushort id in this.tunneledConnections.Keys )
                {
                    serviceId = this.tunneledServiceIds[ id ];
                    Exception failure = this.receiveFromLocal( id, out data, out localCount );
                    if( failure != null ) deadConnections[ id ] = failure;
                    else if( localCount > 0 )
                    {
                        //there's data to send, so lets send it and immediately return to this function later
                        byte[] message = ProxyMessages.Prepare( ProxyMessages.Actions.Relay, id, serviceId, data, localCount );
                        operationException = this.sendToRelay( message );
                        if( operationException != null ) break;
                        active = true;
                    }
                }
                foreach( ushort id in deadConnections.Keys )
                {
                    Exception deadConnection = deadConnections[ id ];
                    // The service id must be read before closeLocal removes the id from
                    // tunneledServiceIds.
                    serviceId = this.tunneledServiceIds[ id ];
                    this.logRelayEvent( this.deviceMode ? ProxyLogActions.ProxyWarning : ProxyLogActions.ClientWarning, deadConnection.Message, id, serviceId );
                    this.closeLocal( id );
                    operationException = this.closeNotify( id, serviceId );
                    if( operationException != null ) break;
                    active = true;
                }

                // Only one queued request is handled per loop pass. The rest wait for later
                // iterations.
                if( this.relayActions.Count > 0 )
                {
                    ProxyActionRequest actionRequest = (ProxyActionRequest)this.relayActions.Dequeue();
                    if( actionRequest.Action == ProxyMessages.Actions.Ping )
                    {
                        this.logRelayEvent( ProxyLogActions.ProxyPing, actionRequest.Port );
                        byte[] message = ProxyMessages.Prepare( ProxyMessages.Actions.Ping, actionRequest.Port );
                        operationException = this.sendToRelay( message );
                        if( operationException != null ) break;
                    }
                    else if( actionRequest.Action == ProxyMessages.Actions.Close )
                    {
                        // Breaking with operationException still null skips the RelayFailure entry
                        // and goes straight to the normal cleanup below.
                        break;
                    }
                    active = true;
                }

                //lets prune some ids!
                if( ! active )
                {
                    List<ushort> prune = new List<ushort>();
                    // The keys are copied so the dictionary's values can be changed while
                    // iterating. An id is pruned when its countdown reaches zero.
                    foreach( ushort id in new List<ushort>( this.recentIds.Keys ) ) { this.recentIds[ id ]--; if( this.recentIds[ id ] == 0 ) prune.Add( id ); }
                    foreach( ushort id in prune ) this.recentIds.Remove( id );
                }

                //we don't expect much traffic, lets sleep awhile.
                if( ! active ) Thread.Sleep( DeviceWebClient.Settings.RelaySleep );
            }

            //if we lost connection to the relay service, make sure we log it.
            if( operationException != null ) this.logRelayEvent( ProxyLogActions.RelayFailure, operationException.Message );

            //stop listening for local clients
            if( ! this.deviceMode )
            {
                foreach( ushort port in this.localListeners.Keys )
                {
                    try
                    {
                        TcpListener listener = this.localListeners[ port ];
                        ushort localPort = this.getPort( listener.LocalEndpoint );
                        listener.Stop();
                        this.logRelayEvent( ProxyLogActions.ServiceStop, localPort, this.serviceLocalPorts[ localPort ] );
                        Tracing.LogListenState( this, false, localPort, this.serviceLocalPorts[ localPort ] );
                    }
                    catch( Exception x ) { this.logRelayEvent( ProxyLogActions.RelayFailure, x.Message ); }
                }
            }

            //close any tunnels still open and the relay link itself
            List<ushort> openIds = new List<ushort>( this.tunneledConnections.Keys );
            foreach( ushort id in openIds ) this.closeLocal( id );
            this.logRelayEvent( ProxyLogActions.RelayStop );
            // Only IOException is swallowed during the final close.
            try { this.relay.Close(); } catch( IOException ) { }
            try { this.connection.Close(); } catch( IOException ) { }
            return;
        }
    }
}
