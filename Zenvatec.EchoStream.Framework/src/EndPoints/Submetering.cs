/*
 * Defines the names used by submetering endpoints, plus an abstract endpoint that turns network
 * messages into per-device status and queued callbacks. When StartupState fires, setupState hooks
 * three network events. RouteReceivedMessage feeds processMessage, which only handles
 * registration. UpdateState drives processState, which takes one message from incomingMessages,
 * merges it into that device's status under a lock, and queues events through notify. RunCallbacks
 * drives processCallback, which pops one queued event and invokes the delegates stored for its
 * type; teardownState detaches the same three handlers.
 */
using System;
using System.Collections.Generic;

using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Networks;
using Zenvatec.EchoStream.Framework.Support;


namespace Zenvatec.EchoStream.Framework.EndPoints
{
    /// <summary>
    /// Every Statuses value here also appears as an Events value, so updateStatus can pass a status
    /// key straight to notify as the event type.
    /// </summary>
    public static class SubmeteringNames
    {
        /// <summary>
        /// Kind strings that CreateByKind compares against. Each property asks Info.ClassName for
        /// its value on every read.
        /// </summary>
        public static class Kinds // Update SubmeteringDefaults with any kinds names added or removed.
        {
            /// <summary>
            /// CreateByKind has no branch for this value, so passing "unknown" throws
            /// UnknownEndPointKindException.
            /// </summary>
            public const string Unknown                 = "unknown";
            /// <summary>
            /// Adding a kind here also needs a matching branch in CreateByKind; without one, the
            /// new kind throws there.
            /// </summary>
            public static string Ex1501                 { get { return Info.ClassName( typeof( Ex1501     ) ); } } 
            public static string Ex1501_EXT             { get { return Info.ClassName( typeof( Ex1501_EXT ) ); } }
            public static string Ex1501_XL              { get { return Info.ClassName( typeof( Ex1501_XL  ) ); } }
            public static string Ex1550                 { get { return Info.ClassName( typeof( Ex1550     ) ); } }
            public static string FA5200H                { get { return Info.ClassName( typeof( FA5200H    ) ); } }
            public static string FA5200M                { get { return Info.ClassName( typeof( FA5200M    ) ); } }
            public static string FA5201                 { get { return Info.ClassName( typeof( FA5201     ) ); } }
            public static string FA5202                 { get { return Info.ClassName( typeof( FA5202     ) ); } }
            public static string FA5230                 { get { return Info.ClassName( typeof( FA5230     ) ); } }
        }

        /// <summary>
        /// Event type strings, which are also the keys of the callbacks table. The constructor must
        /// seed each one, because processCallback indexes the table directly.
        /// </summary>
        public static class Events // Update SubmeteringDefaults.eventTypes list with any events added or removed.
        {
            public const string AccumulatorHasCounted        = "delta_count";
            public const string TransmitterRapidModeChanged  = "rapid";
            public const string LowBatteryStatusChanged      = "low_bat";
            public const string TamperStatusChanged          = "tamper";
            public const string ResetStatusChanged           = "reset";
            public const string TransmitterWillSleep         = "will_sleep";
            public const string AccumulatorCountChanged      = "submeter_count";
            public const string FlowCountChanged             = "submeter_leaks";
            /// <summary>
            /// Check-in, add and remove are raised directly by processState and
            /// processEndPointsChange, not by a status change.
            /// </summary>
            public const string CheckedIn                    = "check-in";
            public const string AddedEndPoint                = "add";
            public const string RemovedEndPoint              = "remove";
        }

        /// <summary>
        /// Status keys that updateStatus copies from messages. Any key listed in
        /// SubmeteringDefaults.StatusFields needs an Events entry of the same value seeded in
        /// callbacks, since a missing key makes the dictionary lookup in processCallback throw.
        /// </summary>
        public static class Statuses // Update SubmeteringDefaults.statusFields and SubmeteringDefaults.transitoryStatusFields list with any statuses added or removed.
        {
            public const string AccumulatorCount                 = "submeter_count";
            public const string FlowCount                        = "submeter_leaks";
            public const string HasAccumulatorCounted            = "delta_count";
            public const string IsTransmitterInRapidMode         = "rapid";
            public const string IsLowBattery                     = "low_bat";
            public const string IsTampered                       = "tamper";
            public const string IsReset                          = "reset";
            public const string WillTransmitterSleep             = "will_sleep";
        }
    }


    /// <summary>
    /// One of Echo's submetering devices, like a water flow or electric meter.
    /// </summary>
    public abstract class Submetering : EndPoint
    {
        /// <summary>
        /// Supplies StatusFields and TransitoryStatusFields, which decide which message keys
        /// updateStatus copies and how it raises events for them.
        /// </summary>
        internal SubmeteringDefaults             defaults;
        /// <summary>
        /// Filled by notify and drained one entry per processCallback call, so events reach
        /// subscribers in the order they were raised.
        /// </summary>
        internal ThreadSafeQueue<SubmeteringEventInfo> events;
        /// <summary>
        /// Maps each event type to its combined delegate, or to null when nobody has subscribed.
        /// The set of keys is fixed by the constructor.
        /// </summary>
        Dictionary<string, SubmeteringEvent>     callbacks;


        /// <summary>Get the status for this submetering device by its unique ID.</summary>
        /// <param name="uniqueId">The submetering device unique ID.</param>
        /// <returns>A separate clone of the submetering device's last status information.</returns>
        public SubmeteringStatus Status( uint uniqueId )
            { return (SubmeteringStatus)copyStatus( uniqueId ); }


        // ECHOSTREAM BRIDGE MESSAGE SLOTS.

        public bool?        HasAccumulatorCounted         ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.HasAccumulatorCounted         ]; }
        /// <summary>
        /// Each query reads the live status, not a copy. An ID with no stored status is read from a
        /// new empty SubmeteringStatus instead of failing in lookupStatus.
        /// </summary>
        public bool?        IsTransmitterInRapidMode      ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.IsTransmitterInRapidMode      ]; }
        public bool?        IsLowBattery                  ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.IsLowBattery                  ]; }
        public bool?        IsTampered                    ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.IsTampered                    ]; }
        public bool?        IsReset                       ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.IsReset                       ]; }
        public bool?        WillTransmitterSleep          ( uint uniqueId ) { return (bool?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.WillTransmitterSleep         ]; }
        /// <summary>
        /// The value comes back as uint?, so the stored object must be a boxed uint or null for the
        /// unboxing cast to succeed.
        /// </summary>
        public uint?        AccumulatorCount              ( uint uniqueId ) { return (uint?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.AccumulatorCount             ]; }
        public uint?        FlowCount                     ( uint uniqueId ) { return (uint?       )lookupStatus( uniqueId )[ SubmeteringNames.Statuses.FlowCount                    ]; }
            
        
        // EVENTS. All events defined need to be in SubmeteringNames.Events class to maintain compatibility.

        void addCallback   ( string type, SubmeteringEvent callback ) { lock ( callbacks ) { callbacks[ type ] = (SubmeteringEvent)Delegate.Combine( callbacks[ type ], callback ); } }
        /// <summary>
        /// Delegate.Combine and Delegate.Remove build a new delegate each time, and removing the
        /// last handler leaves null, which processCallback treats as no subscriber. Both read
        /// callbacks[type] first, so the type must be a seeded key.
        /// </summary>
        void removeCallback( string type, SubmeteringEvent callback ) { lock ( callbacks ) { callbacks[ type ] = (SubmeteringEvent)Delegate.Remove( callbacks[ type ], callback ); } }

        /// <summary>
        /// Each accessor stores its handler under the matching Events string instead of in a
        /// compiler-made field, so one dictionary serves all eleven events.
        /// </summary>
        public event SubmeteringEvent AccumulatorHasCounted       { add { addCallback( SubmeteringNames.Events.AccumulatorHasCounted,       value ); } remove { removeCallback( SubmeteringNames.Events.AccumulatorHasCounted,       value ); } }
        public event SubmeteringEvent TransmitterRapidModeChanged { add { addCallback( SubmeteringNames.Events.TransmitterRapidModeChanged, value ); } remove { removeCallback( SubmeteringNames.Events.TransmitterRapidModeChanged, value ); } }
        public event SubmeteringEvent LowBatteryStatusChanged     { add { addCallback( SubmeteringNames.Events.LowBatteryStatusChanged,     value ); } remove { removeCallback( SubmeteringNames.Events.LowBatteryStatusChanged,     value ); } }
        public event SubmeteringEvent TamperStatusChanged         { add { addCallback( SubmeteringNames.Events.TamperStatusChanged,         value ); } remove { removeCallback( SubmeteringNames.Events.TamperStatusChanged,         value ); } }
        public event SubmeteringEvent ResetStatusChanged          { add { addCallback( SubmeteringNames.Events.ResetStatusChanged,          value ); } remove { removeCallback( SubmeteringNames.Events.ResetStatusChanged,          value ); } }
        public event SubmeteringEvent TransmitterWillSleep        { add { addCallback( SubmeteringNames.Events.TransmitterWillSleep,        value ); } remove { removeCallback( SubmeteringNames.Events.TransmitterWillSleep,        value ); } }
        public event SubmeteringEvent AccumulatorCountChanged     { add { addCallback( SubmeteringNames.Events.AccumulatorCountChanged,     value ); } remove { removeCallback( SubmeteringNames.Events.AccumulatorCountChanged,     value ); } }
        public event SubmeteringEvent FlowCountChanged            { add { addCallback( SubmeteringNames.Events.FlowCountChanged,            value ); } remove { removeCallback( SubmeteringNames.Events.FlowCountChanged,            value ); } }
                                                                                                                                                                                                                               
        public event SubmeteringEvent CheckedIn                   { add { addCallback( SubmeteringNames.Events.CheckedIn,                   value ); } remove { removeCallback( SubmeteringNames.Events.CheckedIn,                   value ); } }
        public event SubmeteringEvent AddedEndPoint               { add { addCallback( SubmeteringNames.Events.AddedEndPoint,               value ); } remove { removeCallback( SubmeteringNames.Events.AddedEndPoint,               value ); } }
        public event SubmeteringEvent RemovedEndPoint             { add { addCallback( SubmeteringNames.Events.RemovedEndPoint,             value ); } remove { removeCallback( SubmeteringNames.Events.RemovedEndPoint,             value ); } }


        /// <summary>
        /// Seeds the callbacks table and wires this endpoint into the base lifecycle events. The
        /// network handlers are not attached until StartupState fires.
        /// </summary>
        public Submetering()
        {
            defaults  = new SubmeteringDefaults();
            events    = new ThreadSafeQueue<SubmeteringEventInfo>();
            callbacks = new Dictionary<string, SubmeteringEvent>();


            // Every event type gets a null entry up front, so later reads by key in addCallback,
            // removeCallback and processCallback find it.
            callbacks[ SubmeteringNames.Events.AccumulatorHasCounted       ] = null;
            callbacks[ SubmeteringNames.Events.CheckedIn                   ] = null;


            callbacks[ SubmeteringNames.Events.LowBatteryStatusChanged     ] = null;
            callbacks[ SubmeteringNames.Events.ResetStatusChanged          ] = null;
            callbacks[ SubmeteringNames.Events.TamperStatusChanged         ] = null;
            callbacks[ SubmeteringNames.Events.TransmitterRapidModeChanged ] = null;
            callbacks[ SubmeteringNames.Events.TransmitterWillSleep        ] = null;

            callbacks[ SubmeteringNames.Events.AccumulatorCountChanged     ] = null;
            callbacks[ SubmeteringNames.Events.FlowCountChanged            ] = null;


            callbacks[ SubmeteringNames.Events.AddedEndPoint               ] = null;
            callbacks[ SubmeteringNames.Events.RemovedEndPoint             ] = null;


            // Results of queued endpoint changes come back through processEndPointsChange and are
            // raised as add or remove events.
            EndPointsChanged += processEndPointsChange;

            // setupState and teardownState must stay paired, so each startup adds one handler per
            // network event and each shutdown removes it.
            StartupState  += setupState;
            ShutdownState += teardownState;
        }


        /// <summary>
        /// Shortcut that gives the endpoint no network and no IDs.
        /// </summary>
        public static Submetering CreateByKind( string kind )
            { return CreateByKind( kind, null, null ); }

        public static Submetering CreateByKind( string kind, Network network )
            { return CreateByKind( kind, network, null ); }

        /// <summary>
        /// Picks the concrete class by comparing kind with each Kinds string in turn; no match,
        /// including Kinds.Unknown, throws UnknownEndPointKindException. For example, a kind equal
        /// to SubmeteringNames.Kinds.FA5201 builds a new FA5201, sets its network, and imports ids
        /// if any were given.
        /// </summary>
        public static Submetering CreateByKind( string kind, Network network, IEnumerable<uint> ids )
        {
            Submetering submetering = null;


            if      ( kind == SubmeteringNames.Kinds.Ex1501    ) { submetering = new Ex1501();     }
            else if ( kind == SubmeteringNames.Kinds.Ex1501_EXT) { submetering = new Ex1501_EXT(); }
            else if ( kind == SubmeteringNames.Kinds.Ex1501_XL ) { submetering = new Ex1501_XL();  }
            else if ( kind == SubmeteringNames.Kinds.Ex1550    ) { submetering = new Ex1550();     }
            else if ( kind == SubmeteringNames.Kinds.FA5200H   ) { submetering = new FA5200H();    }
            else if ( kind == SubmeteringNames.Kinds.FA5200M   ) { submetering = new FA5200M();    }
            else if ( kind == SubmeteringNames.Kinds.FA5201    ) { submetering = new FA5201();     }
            else if ( kind == SubmeteringNames.Kinds.FA5202    ) { submetering = new FA5202();     }
            else if ( kind == SubmeteringNames.Kinds.FA5230    ) { submetering = new FA5230();     }
            else throw new UnknownEndPointKindException( "Submetering endpoint kind '" + kind + "' is not known!" );


            // Assigned even when null, which is what the one-argument overload passes.
            submetering.Network = network;

            // A null ids leaves the new endpoint with no devices imported.
            if ( ids != null ) 
                submetering.ImportRange( ids );


            return submetering;
        }


        /// <summary>
        /// Rebuilds an endpoint from saved data. The stream is read once to learn the kind, then
        /// rewound and read in full by ImportState, so the stream returned by AppStorage.LoadStream
        /// must support seeking.
        /// </summary>
        public static Submetering CreateFromSavedState( System.IO.Stream data, Network network )
        {
            System.IO.Stream stream;
            // A failure while loading is rethrown as InvalidSavedEndPointStateException carrying
            // the original message. Only this step is wrapped, so exceptions from the later steps
            // pass through unchanged.
            try { stream = AppStorage.LoadStream( data ); }
            catch ( Exception exception )                          { throw new InvalidSavedEndPointStateException( "Unable to load the saved state! " + exception.Message    ); }


            string kind = XmlSerialize.ReadName( stream );
            // An unrecognised kind throws here through CreateByKind, before any state is imported.
            Submetering submetering = CreateByKind( kind, network );
            
            stream.Seek( 0, System.IO.SeekOrigin.Begin );
            submetering.ImportState( stream );

            return submetering;
        }


        /// <summary>
        /// Forwards to the base implementation. The new modifier hides the base member, so this
        /// type offers it as public.
        /// </summary>
        public new void ImportRange( IEnumerable<uint> ids )
            { base.ImportRange( ids ); }


        public new void Add( uint uniqueId )
            { base.Add( uniqueId ); }


        /// <summary>
        /// Sets each field in defaults.StatusFields to null; any other keys in the status keep
        /// their values.
        /// </summary>
        internal override void clearOtherFields( uint uniqueId, EndPointStatus status )
        {
            foreach ( var field in defaults.StatusFields ) 
            {
                status[ field ] = null;
            }
        }


        /// <summary>
        /// Runs on StartupState and uses the base network field, so a network must be set before
        /// startup.
        /// </summary>
        void setupState()
        {
            network.RouteReceivedMessage += processMessage;
            network.UpdateState          += processState;

            network.RunCallbacks         += processCallback;
        }


        void teardownState()
        {
            network.RouteReceivedMessage -= processMessage;
            network.UpdateState          -= processState;
            
            network.RunCallbacks         -= processCallback;
        }
        

        /// <summary>
        /// An unknown ID gets a new empty status that is not stored in data, so writes to it are
        /// lost. processState relies on its missing src_uid to recognise devices it does not know.
        /// </summary>
        internal override EndPointStatus lookupStatus( uint uniqueId )
        {
            if ( data.ContainsKey( uniqueId ) == false ) { return new SubmeteringStatus(); }
            else                                         { return (SubmeteringStatus)data[ uniqueId ]; }
        }


        /// <summary>
        /// Clones under the same lock processState holds while writing, so the copy never shows a
        /// half-applied message. An empty clone is returned as null, which is what Status returns
        /// for a device with nothing recorded.
        /// </summary>
        internal override EndPointStatus copyStatus( uint uniqueId )
        {
            SubmeteringStatus original = (SubmeteringStatus)lookupStatus( uniqueId );
            SubmeteringStatus clone;

            lock ( original ) { clone = new SubmeteringStatus( original ); }
            return clone.Count == 0 ? null : clone;
        }


        /// <summary>
        /// Handles only the registration path; status updates arrive through processState instead.
        /// Messages that are not RF incoming are ignored.
        /// </summary>
        void processMessage( Message message )
        {
            if ( isRfIncomingMessage( message ) == false ) return;


            // The unboxing cast requires src_uid to hold a uint in every RF incoming message.
            uint uniqueId = (uint)message[ "src_uid" ];


            if ( IsRegistering && isRfIncomingProductMessage( message ) )
            {
                bool? isReset = (bool?)message[ SubmeteringNames.Statuses.IsReset ];

                // Compared with true, so both a missing flag (null) and false skip the add.
                if ( isReset == true )
                {
                    // The add is queued in endPointsChange rather than applied here.
                    endPointsToChange.Enqueue( new EndPointChange( uniqueId, message, "add" ) );
                    // Registration is cancelled right after the first qualifying device is queued.
                    CancelRegistration();
                }
            }
        }


        /// <summary>
        /// Copies each default status field present in the message into status and raises an event
        /// named after that field. Transitory fields fire every time the message carries true;
        /// other fields fire only when a previous value existed and differs. For tamper: null→false
        /// raises nothing, false→true raises "tamper", and true→true raises nothing.
        /// </summary>
        void updateStatus( SubmeteringStatus status, Message message )
        {
            object messageValue;
            object statusValue;


            foreach ( var field in defaults.StatusFields ) 
            {
                // A null message value means the field is absent, and the stored value is left
                // alone.
                messageValue = message[ field ];

                if ( messageValue != null ) 
                {
                    // The old value is captured before the overwrite so the change test below can
                    // use it.
                    statusValue = status[ field ];
                    status[ field ] = messageValue;


                    if ( defaults.TransitoryStatusFields.Contains( field ) )
                    {
                        // Transitory values are cast to bool, so such fields must carry booleans.
                        // A false value updates the status without raising an event.
                        if ( (bool)messageValue )
                        {
                            // The ID comes from the stored status, which processState has already
                            // matched to the message source.
                            notify( field, true, (uint?)status[ "src_uid" ], field, string.Empty );
                        }
                    }
                    else
                    {
                        // A null previous value means this is the first report, which updates the
                        // status silently.
                        if ( statusValue != null && statusValue.Equals( messageValue ) == false )
                        {
                            notify( field, true, (uint?)status[ "src_uid" ], field, string.Empty );
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Turns the result of a queued endpoint change into an AddedEndPoint or RemovedEndPoint
        /// event, passing success and notes through. Any other action raises nothing.
        /// </summary>
        void processEndPointsChange( EndPointChange change, bool success, string notes )
        {
            string eventType = string.Empty;

            if ( change.Action == "add" )
                eventType = SubmeteringNames.Events.AddedEndPoint;

            else if ( change.Action == "remove" )
                eventType = SubmeteringNames.Events.RemovedEndPoint;

            else
                return;


            // Success is passed through as is, so a failed add still reaches subscribers, with
            // success false.
            notify( eventType, success, change.UniqueId, string.Empty, notes );
        }


        /// <summary>
        /// Handles at most one incoming message per call and appends to isAnyWorkDone whether it
        /// consumed one.
        /// </summary>
        void processState( List<bool> isAnyWorkDone )
        {
            bool isAnythingDone = false;


            if ( incomingMessages.Count > 0 )
            {
                Message               message      = incomingMessages.Dequeue();
                // The message id is cast straight to uint, so a message without src_uid would
                // throw here; a status without one yields a null id.
                uint            messageSource =               (uint)message[ "src_uid" ];
                // For an unknown source this is a fresh status with no src_uid, so the comparison
                // below fails.
                SubmeteringStatus status       = (SubmeteringStatus)   lookupStatus( messageSource );
                uint?           statusSource  =              (uint?)status[ "src_uid" ];

                if ( statusSource == messageSource ) // Ignore message if no info about it's originator is known.
                {
                    // Redundancy decides how much of the message is applied. CompletelyRedundant
                    // is dropped with no check-in; StrongerSignal updates only the info; anything
                    // else updates both info and status.
                    MessageNames.Redundancies redundancy = evaluateMessageRedundancy( message );

                    if ( redundancy != MessageNames.Redundancies.CompletelyRedundant ) 
                    {
                        // Locked so copyStatus never clones a half-updated status.
                        lock ( status ) 
                        {
                            updateInfo( status, message );
                            if ( redundancy != MessageNames.Redundancies.StrongerSignal ) updateStatus( status, message );
                        }

                        // Raised outside the lock for every message that was not completely
                        // redundant.
                        notify( SubmeteringNames.Events.CheckedIn, true, messageSource, null, string.Empty );
                    }
                }

                // Set even when the message was dropped, because a message was still consumed.
                isAnythingDone = true;
            }


            isAnyWorkDone.Add( isAnythingDone );
        }


        /// <summary>
        /// Builds an event record and queues it for processCallback. The status is copied at this
        /// moment, so subscribers see the state as of the event even if later messages change it.
        /// uniqueId must have a value, because it is unwrapped for the lookup.
        /// </summary>
        internal void notify( string type, bool? success, uint? uniqueId, string field, string notes )
        {
            // An empty type means there is nothing to raise.
            if ( type == string.Empty ) return;


            SubmeteringEventInfo      info;
            SubmeteringStatus status;


            info = new SubmeteringEventInfo();

            info[ "type"    ] = type;
            info[ "success" ] = success;
            info[ "field"   ] = field;
            info[ "uid"     ] = uniqueId;
            info[ "notes"   ] = notes;

            // An unknown ID yields a copy of an empty status.
            status = new SubmeteringStatus( (SubmeteringStatus)lookupStatus( (uint)uniqueId ) );
            info[ "status" ] = status;


            events.Enqueue( info );
        }


        /// <summary>
        /// Delivers at most one queued event per call. Work is reported only when a subscriber ran,
        /// so an event whose type has no subscriber is dequeued and dropped.
        /// </summary>
        void processCallback( List<bool> isAnyWorkDone )
        {
            bool isAnythingDone = false;


            if ( events.Count > 0 )
            {
                SubmeteringEventInfo info = events.Dequeue();
                string type = (string)info[ "type" ];


                DebugUtils.WriteLine( "Submetering", "Callback for event: {0} was {1} for {2}. {3} {4}", info.Type, info.Success, info.Field, info.Notes, info.Status );

                // The type must be a key seeded in the constructor, because the Dictionary indexer
                // throws on a missing key.
                SubmeteringEvent callback = callbacks[ type ];
                if ( callback != null )
                {
                    // An exception from a subscriber goes to eventExceptionOccurred, and anything
                    // that handler throws is swallowed, so one failing subscriber cannot stop
                    // later events.
                    try                      { callback( this, info ); }
                    catch ( Exception exception ) { try { eventExceptionOccurred( this, exception ); } catch {} }

                    isAnythingDone = true;
                }
            }


            isAnyWorkDone.Add( isAnythingDone );
        }
    }


    /// <summary>
    /// Event record handed to subscribers. notify fills its type, success, field, uid, notes and
    /// status slots.
    /// </summary>
    public sealed class SubmeteringEventInfo : EndPointEventInfo
    {
        // CALLBACK PARAMETER PASS SLOTS. These are used to pass parameters to the callback.

        public SubmeteringStatus Status { get { return (SubmeteringStatus)this[ "status" ]; } }


        public SubmeteringEventInfo() : base() {}
    }


    /// <summary>
    /// Per-device status. The typed getters read the same keys as the query methods on Submetering.
    /// </summary>
    public sealed class SubmeteringStatus : EndPointStatus
    {
        // ECHOSTREAM BRIDGE MESSAGE SLOTS.

        public uint?        AccumulatorCount              { get { return (uint?       )this[ SubmeteringNames.Statuses.AccumulatorCount             ]; } }
        public uint?        FlowCount                     { get { return (uint?       )this[ SubmeteringNames.Statuses.FlowCount                    ]; } }
        public bool?        HasAccumulatorCounted         { get { return (bool?       )this[ SubmeteringNames.Statuses.HasAccumulatorCounted        ]; } }
        public bool?        IsTransmitterInRapidMode      { get { return (bool?       )this[ SubmeteringNames.Statuses.IsTransmitterInRapidMode     ]; } }
        public bool?        IsLowBattery                  { get { return (bool?       )this[ SubmeteringNames.Statuses.IsLowBattery                 ]; } }
        public bool?        IsTampered                    { get { return (bool?       )this[ SubmeteringNames.Statuses.IsTampered                   ]; } }
        public bool?        IsReset                       { get { return (bool?       )this[ SubmeteringNames.Statuses.IsReset                      ]; } }
        public bool?        WillTransmitterSleep          { get { return (bool?       )this[ SubmeteringNames.Statuses.WillTransmitterSleep         ]; } }


        public SubmeteringStatus() : base() { }
        /// <summary>
        /// Copy constructor that copyStatus and notify use to hand out snapshots.
        /// </summary>
        public SubmeteringStatus( SubmeteringStatus original ) : base( original ) { }
    }
}
