namespace Zenvatec.EchoStream.Framework.Networks {

   /// <summary>
   /// Constant names to make sure properties are exactly the same between
   /// scripts and binaries.
   /// </summary>
   public static class NetworkNames {

      /// <summary>
      /// Constant kind names too, make sure there is choice constency as well.
      /// </summary>
      public static class Kinds {

         /// <summary>
         /// When the network kind is unknown.
         /// </summary>
         public const string Unknown = "unknown";

         /// <summary>
         /// Name for the FA-403 specialized network kind.
         /// </summary>
         public static string FA403 {
            get {
               // The kind names come from the class names, so renaming a network class changes the
               // kind string that scripts and saved data use.
               return Info.ClassName(typeof(FA403));
            }
         }

         /// <summary>
         /// Name for the EX-4000 specialized network kind.
         /// </summary>
         public static string Ex4000 {
            get {
               // This name follows the Ex4000 class name, so renaming that class changes the kind
               // string.
               return Info.ClassName(typeof(Ex4000));
            }
         }


         /// <summary>
         /// Name for the EX-6040B specialized network kind.
         /// </summary>
         public static string Ex6040B {
            get {
               // This name follows the Ex6040B class name, so renaming that class changes the kind
               // string.
               return Info.ClassName(typeof(Ex6040B));
            }
         }


         /// <summary>
         /// Name for the EX-6540 specialized network kind.
         /// </summary>
         public static string Ex6540 {
            get {
               // This name follows the Ex6540 class name, so renaming that class changes the kind
               // string.
               return Info.ClassName(typeof(Ex6540));
            }
         }

      } // public static class Kinds


      /// <summary>
      /// Constant config cached keys too.
      /// </summary>
      public static class Configs {

         /// <summary>
         /// Select the serial output format as elements (<c>json</c>) or attributes (<c>xml</c>).
         /// </summary>
         public const string OutputFormat = "out_fmt";

         /// <summary>
         /// Turn off of suppress serial output.
         /// </summary>
         public const string NoSerialSupervision = "no_ser_sup";

         /// <summary>
         /// Turn off requests for unconfirmed RF messages.
         /// </summary>
         public const string NoAcks = "no_acks";

         /// <summary>
         /// Turn off the RF supervision loop.
         /// </summary>
         public const string NoRfSupervision = "no_rf_sup";

         /// <summary>
         /// Market ID screen list sent with data messages.
         /// </summary>
         public const string ScreeningMarketIds = "mids";

         /// <summary>
         /// Set the network ID value.
         /// </summary>
         public const string NetworkId = "nid";

         /// <summary>
         /// Check into the parent network over the serial if concentrator to it.
         /// </summary>
         public const string CheckInSerialInterval = "chk_in_ser";

         /// <summary>
         /// Check into the parent network over the RF if concentrator to it.
         /// </summary>
         public const string CheckInRfInterval = "chk_in_rf";

         /// <summary>
         /// Timeout between valid RF messages before sending link status timeout over the serial.
         /// </summary>
         public const string LinkSupervisionTimeout = "link_sup";

         /// <summary>
         /// Timeout to suppress adjacent window messages.
         /// </summary>
         internal const string RedundantMessageWindow = "redun_time";

         /// <summary>
         /// Minimum number of samples to test for RSSI supervision sending directly to serial.
         /// </summary>
         internal const string RssiSupervisionLevel = "rssi_sup";

         /// <summary>
         /// Minimum sample to sample threshold to satisfy processing a message.
         /// </summary>
         internal const string MinimumSignalLevel = "sig_min";

         /// <summary>
         /// Minimum sample to sample threshold for a concentrator to go to receive mode.
         /// </summary>
         internal const string MinimumSignOnLevel = "sign_on_min";

         /// <summary>
         /// Minimum sample to sample threshold for network maintenance messages.
         /// </summary>
         internal const string MinimumNetworkMaintenanceSignalLevel = "maint_min";
      } // public static class Configs


      /// <summary>
      /// Upper case names for the event.
      /// </summary>
      public static class EventFields {

         /// <summary>
         /// Name for what kind of event is being sent.
         /// </summary>
         public const string Type = "type";

         /// <summary>
         /// Name for is the unit is marked as successful.
         /// </summary>
         public const string Success = "success";

         /// <summary>
         /// Name for the name of the field that changed.
         /// </summary>
         public const string Field = "field";

         /// <summary>
         /// Name for the full updated status of the unit.
         /// </summary>
         public const string Status = "status";

         /// <summary>
         /// Name for the notes sent with this event about the details of the success or change.
         /// </summary>
         public const string Notes = "notes";

      } // public static class EventFields


      /// <summary>
      /// Lower case names for the event.
      /// </summary>
      public static class Events {

         /// <summary>
         /// Represents a network that changed from having no tamper to a jam or from having 
         /// a jam to having no tamper, or from having a tamper to having no jam (if there is 
         /// a sensor on the receiver).
         /// </summary>
         public const string TamperStatusChanged = "tamper";

         /// <summary>
         /// Represents a network that changed from having no jam to a tamper or from having 
         /// a tamper to having no jam, or from having a jam to having no tamper (if there is 
         /// a sensor on the receiver).
         /// </summary>
         public const string JamStatusChanged = "jam";

         /// <summary>
         /// Lets the host software know that the jam or tamper has been cleared.
         /// </summary>
         public const string ResetStatusChanged = "reset";

         /// <summary>
         /// Represents a network that changed from having a link timeout to no link timeout, 
         /// or from having no link timeout to having one. 
         /// </summary>
         public const string LinkStatusChanged = "link_fail";

         /// <summary>
         /// Message that indicates a check in has been sent.
         /// </summary>
         public const string CheckedIn = "check-in";

         /// <summary>
         /// Message that indicates the configuration has changed.
         /// This is what is used to report if the NID changes.
         /// </summary>
         public const string ConfigChanged = "config";

         /// <summary>
         /// Message that indicates the network state has changed to ready and started running.
         /// </summary>
         public const string ReadyChanged = "ready";

         /// <summary>
         /// Message that indicates the password configuration has changed.
         /// </summary>
         public const string MultiplexerConfigChanged = "mux-config";

      } // public static class Events


      /// <summary>
      /// Constant config cached keys too.
      /// </summary>
      public static class FAConfigs {

         /// <summary>
         /// For simple screen on mode: the sync value(s) to receive.
         /// (Can be 1, 2, 4 or 8. No other values allowed. The 0xB8 primary sync value is the default.)
         /// </summary>
         public const string ScreenOnHighTxIdByte = "fa_scr_on_high";

         /// <summary>
         /// Tells whether the user wants signal information when data is output.
         /// </summary>
         public const string ReportSignalInfo = "fa_rpt_sig_info";

         /// <summary>
         /// Tells whether the user wants signal margin when data is output
         /// </summary>
         public const string ReportSignalMargin = "fa_rpt_sig_margin";

         /// <summary>
         /// True if the transmitter uses an EOL resistor
         /// </summary>
         public const string TransmitterHasEolResistor = "fa_tx_eol_here";

         /// <summary>
         /// True if the transmitter input is normally open
         /// </summary>
         public const string TransmitterIsInputNormallyOpen = "fa_tx_input_no";

         /// <summary>
         /// Tells whether the transmitter has a reed switch. false (not here) is the default.
         /// </summary>
         public const string TransmitterHasReedSwitch = "fa_tx_reed_here";

         /// <summary>
         /// This is the interval at which a check-in supervision message is sent to the central system.
         /// </summary>
         public const string TransmitterCheckInRfInterval = "fa_tx_chk_in_rf";

         /// <summary>
         /// For the lo-hi screening mode, the range of sync bytes allowed lower limit. 
         /// The master can screen on all 256 synch byte values (see description in screening).
         /// </summary>
         public const string ScreeningLowTxIdByte = "fa_scr_low";

         /// <summary>
         /// For the lo-hi screening mode, the range of sync bytes allowed middle limit. 
         /// The master can screen on all 256 synch byte values (see description in screening).
         /// </summary>
         public const string ScreeningMidTxIdByte = "fa_scr_mid";

         /// <summary>
         /// For the lo-hi screening mode, the range of sync bytes allowed high limit. 
         /// The master can screen on all 256 synch byte values (see description in screening).
         /// </summary>
         public const string ScreeningHighTxIdByte = "fa_scr_high";

         /// <summary>
         /// This field stores the value of the most recent non-valid market ID received. 
         /// Zero (0x00) should be considered an invalid market ID.
         /// </summary>
         public const string ScreeningSyncByte = "fa_scr_market";

         /// <summary>
         /// Select the serial output format as elements (<c>json</c>) or attributes (<c>xml</c>).
         /// </summary>
         public const string OutputFormat = "fa_out_fmt";

         /// <summary>
         /// Turn off or suppress serial output.
         /// </summary>
         public const string OutputSuppressed = "fa_no_ser";

         /// <summary>
         /// Allow redundant output.
         /// </summary>
         public const string OutputRedundant = "fa_redun_sent";

         /// <summary>
         /// Used if screen on mode is selected. Allowable values are 0x01, 0x02, 0x04, and 0x08
         /// </summary>
         public const string ScreenOnLowTxIdByte = "fa_scr_on_low";

         /// <summary>
         /// Used if screen on mode is selected. Allowable values are 0x01, 0x02, 0x04, and 0x08
         /// </summary>
         public const string ScreenOnMidTxIdByte = "fa_scr_on_mid";

         /// <summary>
         /// When the test service issues the unlock command it contains 0xE2 as it synchronization byte.
         /// </summary>
         public const string UnlockTxIdSync = "fa_unlock_e2";

         /// <summary>
         /// Whether to enable or disable sending retries when confirmation is requested over RF.
         /// </summary>
         public const string OutputRetryCount = "fa_out_retries";

      } // public static class FAConfigs


      /// <summary>
      /// Constant info cached keys too.
      /// </summary>
      public static class Infos {

         /// <summary>
         /// Set the network name.
         /// </summary>
         public const string Name = "name";

         /// <summary>
         /// Set the network location for deployment reference.
         /// </summary>
         public const string Location = "loc";

         /// <summary>
         /// Store any deployment notes with the network.
         /// </summary>
         public const string Notes = "notes";

         /// <summary>
         /// Count of received RF messages.
         /// </summary>
         public const string MessageCount = "msg_cnt";

         /// <summary>
         /// Time stamp of when last check in was heard.
         /// </summary>
         public const string LastCheckIn = "last_check_in";

         /// <summary>
         /// True if the last message won a screening contest.
         /// </summary>
         public const string IsSupervisionMessage = "sup_msg";

      } // public static class Infos


      /// <summary>
      /// Modes the server can be in.  The mode is given as a constructor parameter to the network.
      /// </summary>
      public static class InteractionModes {

         /// <summary>
         /// Requests are diallowed, the network just listens for incoming data.
         /// </summary>
         public const string ListenOnly = "listen-only";

         /// <summary>
         /// Network allows for requests.
         /// </summary>
         public const string Interactive = "interactive";

         /// <summary>
         /// Network allows for neither I/O on the serial port nor requests.
         /// </summary>
         public const string None = "none";

      } // public static class InteractionModes


      /// <summary>
      /// Constant report names.
      /// </summary>
      public static class Reports {

         /// <summary>
         /// Report on the configuration options.
         /// </summary>
         public const string ReportOptions = "rpt-opts";

         /// <summary>
         /// Report the RF setup parameters.
         /// </summary>
         public const string ReportRfParameters = "rpt-rf";

      } // public static class Reports

      /// <summary>
      /// Set of possible requests to track reset of the network before responding to the user.
      /// </summary>
      internal static class ResetRequests {

         /// <summary>
         /// None have been requested.
         /// </summary>
         public const string None = "none";

         /// <summary>
         /// Command named <c>dbg-w-comm<c> request was made.
         /// Clears all syntax trees and request and response tracking.
         /// </summary>
         public const string Communication = "comm";

         /// <summary>
         /// Command named <c>dbg-w-config<c> request was made.
         /// Resets all configuration back to the factory defaults.
         /// </summary>
         public const string Config = "config";

      } // internal static class ResetRequests

      /// <summary>
      /// Set of possible similar save requests to track twould save the network.
      /// </summary>
      internal static class SaveStateRequests {

         /// <summary>
         /// None were requested.
         /// </summary>
         public const string None = "none";

         /// <summary>
         /// A save now request was made.
         /// </summary>
         public const string SaveNow = "now";

      } // internal static class SaveStateRequests


      /// <summary>
      /// Network event status changes field values.
      /// </summary>
      public static class Statuses {

         /// <summary>
         /// Status flag.
         /// </summary>
         public const string IsJammed = "jam";

         /// <summary>
         /// Status flag.
         /// </summary>
         public const string IsTampered = "tamper";

         /// <summary>
         /// Status flag.
         /// </summary>
         public const string IsReset = "reset";

         /// <summary>
         /// Status flag.
         /// </summary>
         public const string IsLinkFailed = "link_fail";

      } // public static class Statuses

   } // public static class NetworkNames

} // Zenvatec.EchoStream.Framework.Networks namespace
