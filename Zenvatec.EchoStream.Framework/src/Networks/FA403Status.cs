namespace Zenvatec.EchoStream.Framework.Networks {

   using Support;
   /// <summary>
   /// <para>
   /// Represents operational statuses according to the current object parameters on the FA-403 sensor hardware device.
   /// </para>
   /// </summary>
   public sealed class FA403Status : NetworkStatus{

      /// <summary>
      ///  For simple screen on mode: Gets the sync value(s) to receive.
      /// </summary>
      public bool? FAScreenOnHighTxIdByte {
         // This flag is typed bool, although the FAConfigs comment for the key describes sync
         // values of 1, 2, 4 or 8.
         get { return (bool?)this[NetworkNames.FAConfigs.ScreenOnHighTxIdByte]; }
      }
      /// <summary>
      /// Gets whether the user wants signal information when data is output.
      /// </summary>
      public bool? FAReportSignalInfo {
         get { return (bool?)this[NetworkNames.FAConfigs.ReportSignalInfo]; }
      }

      /// <summary>
      /// Gets whether the user wants signal margin when data is output
      /// </summary>
      public bool? FAReportSignalMargin {
         get { return (bool?)this[NetworkNames.FAConfigs.ReportSignalMargin]; }
      }
      /// <summary>
      /// The FA getters below follow the same rule: null while not cached, and a direct cast that
      /// throws on a type mismatch.
      /// </summary>
      public bool? FATransmitterHasEolResistor {
         get { return (bool?)this[NetworkNames.FAConfigs.TransmitterHasEolResistor]; }
      }
      public bool? FATransmitterIsInputNormallyOpen {
         get { return (bool?)this[NetworkNames.FAConfigs.TransmitterIsInputNormallyOpen]; }
      }
      public bool? FATransmitterHasReedSwitch {
         get { return (bool?)this[NetworkNames.FAConfigs.TransmitterHasReedSwitch]; }
      }
      public uint? FATransmitterCheckInRfInterval {
         // This must be stored as a uint, or the cast throws.
         get { return (uint?)this[NetworkNames.FAConfigs.TransmitterCheckInRfInterval]; }
      }
      public uint? FAScreeningLowTxIdByte {
         get { return (uint?)this[NetworkNames.FAConfigs.ScreeningLowTxIdByte]; }
      }
      public uint? FAScreeningMidTxIdByte {
         get { return (uint?)this[NetworkNames.FAConfigs.ScreeningMidTxIdByte]; }
      }
      public uint? FAScreeningHighTxIdByte {
         get { return (uint?)this[NetworkNames.FAConfigs.ScreeningHighTxIdByte]; }
      }
      public uint? FAScreeningSyncByte {
         get { return (uint?)this[NetworkNames.FAConfigs.ScreeningSyncByte]; }
      }
      public string FAOutputFormat {
         // This uses the fa_out_fmt key, separate from the out_fmt key behind
         // NetworkStatus.OutputFormat.
         get { return (string)this[NetworkNames.FAConfigs.OutputFormat]; }
      }
      public bool? FAOutputSuppressed {
         get { return (bool?)this[NetworkNames.FAConfigs.OutputSuppressed]; }
      }
      public bool? FAOutputRedundant {
         get { return (bool?)this[NetworkNames.FAConfigs.OutputRedundant]; }
      }
      public bool? FAScreenOnLowTxIdByte {
         get { return (bool?)this[NetworkNames.FAConfigs.ScreenOnLowTxIdByte]; }
      }
      public bool? FAScreenOnMidTxIdByte {
         get { return (bool?)this[NetworkNames.FAConfigs.ScreenOnMidTxIdByte]; }
      }
      public bool? FAUnlockTxIdSync {
         get { return (bool?)this[NetworkNames.FAConfigs.UnlockTxIdSync]; }
      }
      public uint? FAOutputRetryCount {
         // This is read as a count, although the FAConfigs comment for the key describes it as
         // enabling or disabling retries.
         get { return (uint?)this[NetworkNames.FAConfigs.OutputRetryCount]; }
      }
   }// End of class FA403Status

}// End of namespace Zenvatec.EchoStream.Framework.Networks
