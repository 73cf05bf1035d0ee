/*
 * Drives an FA403 gateway through the Network base class: it turns option changes into fa403-cfg
 * messages and patches raw frames so they can be sent and parsed. fillCache queries five register
 * groups, and reportsAreComplete ends the cycle at the last one, fa403-locks. finalizeMessage
 * appends a register count to outgoing queries. adjustMessage restores the address or status byte
 * on incoming reports and RF frames before transformMessage normalises them. Ping and processState
 * share pingRequest: Ping raises the request and waits, while the periodic UpdateState handler
 * sends fa403-ping, follows faRequest until it leaves unsent or pending, and records when RF
 * traffic was heard from the queue that processMessage fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zenvatec.EchoStream.Framework.Messages;
using Zenvatec.EchoStream.Framework.Support;

namespace Zenvatec.EchoStream.Framework.Networks
{
    public sealed class FA403 : Network
    {
        /// <summary>
        /// Flag value stored in pingRequest while a ping is wanted; otherwise pingRequest is empty.
        /// </summary>
        private const string ping = "ping";
        /// <summary>
        /// processMessage fills this from the receive event and processState drains it one entry
        /// per call, so the two sides can run on different threads.
        /// </summary>
        readonly ThreadSafeQueue<DateTime> whenMessageHeard;
        string pingRequest;
        /// <summary>
        /// Mirrors the fa_rpt_sig_info option. adjustMessage refreshes it before each frame and
        /// uses it to re-mark RF status bytes.
        /// </summary>
        bool isSignalInfoReported;
        /// <summary>
        /// The one gateway request processState has in flight; an empty cmd means none is
        /// outstanding.
        /// </summary>
        Message faRequest;

        public FA403()
        {
            defaults = new FA403Defaults();
            productModelNumber = defaults.ProductModelNumber;
            gatewayAck = defaults.GatewayAck;
            gatewayNotAck = defaults.GatewayNotAck;
            queryResponses = defaults.QueryResponses;
            whenMessageHeard = new ThreadSafeQueue<DateTime>();
            pingRequest = String.Empty;
            faRequest = new Message();
            isSignalInfoReported = false;
            // The handlers are attached here, so received messages, startup and periodic updates
            // all reach this instance from construction on.
            RouteReceivedMessage += processMessage;
            StartupState += setupState;
            UpdateState += processState;
        }

        public bool IsSignalInfoReported
        {
            get { return isSignalInfoReported; }
            set { isSignalInfoReported = value; }
        }

        /// <summary>
        /// Blocks until processState has transmitted fa403-ping and cleared pingRequest, polling
        /// every GatewaySleep. It does not wait for a reply, and it keeps looping as long as
        /// processState does not run.
        /// </summary>
        public void Ping()
        {
            checkRunning();
            lock (pingRequest)
            {
                pingRequest = ping;
            }
            while (pingRequest == ping)
            {
                Thread.Sleep(defaults.GatewaySleep);
            }
        }

        private void setupState()
        {
            // Doubles TimeoutMultiplier each time StartupState fires, for example from 3 to 6.
            TimeoutMultiplier *= 2;
        }

        #region Abstract Methods
        /// <summary>
        /// Empty, so no factory-reset request is sent for this gateway.
        /// </summary>
        internal override void resetConfig()
        {
        }

        internal override void fillCache()
        {
            Message queryMessage = new Message();
            queryMessage["cmd"] = "fa403-query";
            queryMessage["cfg_action"] = "fa403-mflags";
            sendRequestMessage(String.Empty, queryMessage);
            // Each later query copies the first and only swaps cfg_action. Order matters because
            // reportsAreComplete stops at fa403-locks, the last one sent.
            Message optQueryMessage = Message.CreateFromMessage(queryMessage);
            optQueryMessage["cfg_action"] = "fa403-opts";
            sendRequestMessage(String.Empty, optQueryMessage);
            Message scrQueryMessage = Message.CreateFromMessage(queryMessage);
            scrQueryMessage["cfg_action"] = "fa403-scr";
            sendRequestMessage(String.Empty, scrQueryMessage);
            Message sysQueryMessage = Message.CreateFromMessage(queryMessage);
            sysQueryMessage["cfg_action"] = "fa403-sysflgs";
            sendRequestMessage(String.Empty, sysQueryMessage);
            Message lockQueryMessage = Message.CreateFromMessage(queryMessage);
            lockQueryMessage["cfg_action"] = "fa403-locks";
            sendRequestMessage(String.Empty, lockQueryMessage);
        }

        public override Message NetworkIdConfigMessage(uint? uniqueId)
        {
            // uniqueId is ignored and no destination is set; requestIsNetworkIdConfig is false for
            // this network.
            Message nidConfigMessage = new Message();
            nidConfigMessage["cmd"] = "fa403-nid-cfg";
            return nidConfigMessage;
        }

        public override Message AppCheckinMessage
        {
            get
            {
                Message checkinMessage = new Message();
                checkinMessage["cmd"] = "fa403-app-sup";
                return checkinMessage;
            }
        }

        internal override void queueUpdate(string key, object value)
        {
            // Restricted keys go through the authorization check before any message is built or
            // sent.
            if (((FA403Defaults)defaults).RestrictedConfigOptions.Contains(key))
            {
                AppAccess.CheckAuthorization("gw-reserved-cfg");
            }

            Message configMessage = new Message();
            configMessage["cmd"] = "fa403-cfg";

            // fillMessage copies the whole group so the register block is written in full, and
            // then key is overwritten with the new value.
            if (((FA403Defaults)defaults).MainConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "fa403-mflags";
                fillMessage(configMessage, ((FA403Defaults)defaults).MainConfigOptions);
                configMessage[key] = value;
            }
            else if (((FA403Defaults)defaults).TxConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "fa403-opts";
                fillMessage(configMessage, ((FA403Defaults)defaults).TxConfigOptions);
                configMessage[key] = value;
            }
            else if (((FA403Defaults)defaults).ScreeningConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "fa403-scr";
                fillMessage(configMessage, ((FA403Defaults)defaults).ScreeningConfigOptions);
                configMessage[key] = value;
            }
            else if (((FA403Defaults)defaults).SystemConfigOptions.Contains(key))
            {
                configMessage["cfg_action"] = "fa403-sysflgs";
                fillMessage(configMessage, ((FA403Defaults)defaults).SystemConfigOptions);
                configMessage[key] = value;
            }

            // Changes to the screening high byte or market also rewrite the lock registers. Both
            // lock messages are queued before the config message itself.
            if (key == "fa_scr_high" || key == "fa_scr_market")
            {
                Message lockMessage = new Message();
                lockMessage["cmd"] = "fa403-cfg";
                lockMessage["cfg_action"] = "fa403-locks";
                fillMessage(lockMessage, ((FA403Defaults)defaults).ScreeningConfigLocks);
                // The second lock message copies the first, including the ScreeningConfigLocks
                // values, and then receives the aa-variant key.
                Message lockMessage2 = Message.CreateFromMessage(lockMessage);
                String keyToUse = String.Empty;
                String keyToUse2 = String.Empty;
                if (key == "fa_scr_high")
                {
                    // value must be a boxed uint or the cast throws. For value 0x12 the lock
                    // values are 0x12 ^ 0x55 = 0x47 and 0x12 ^ 0xAA = 0xB8.
                    lockMessage["fa_scr_lock_high_55"] = (uint)value ^ 0x55;
                    keyToUse = "fa_scr_lock_high_55";
                    lockMessage2["fa_scr_lock_high_aa"] = (uint)value ^ 0xAA;
                    keyToUse2 = "fa_scr_lock_high_aa";
                }
                else if (key == "fa_scr_market")
                {
                    // The market string becomes a uint through Parser.Market and is then XORed the
                    // same two ways as the high byte.
                    uint marketAdjustment = Parser.Market((String)value);
                    lockMessage["fa_scr_lock_market_55"] = marketAdjustment ^ 0x55;
                    keyToUse = "fa_scr_lock_market_55";
                    lockMessage2["fa_scr_lock_market_aa"] = marketAdjustment ^ 0xAA;
                    keyToUse2 = "fa_scr_lock_market_aa";
                }
                sendRequestMessage(keyToUse, lockMessage);
                sendRequestMessage(keyToUse2, lockMessage2);
            }

            sendRequestMessage(key, configMessage);
        }

        internal override void finalizeMessage(List<byte> message)
        {
            FA403Defaults fa = (FA403Defaults)defaults;
            // Comparing this int with a null byte? is false, so an unknown query command leaves
            // the frame untouched.
            int commandByte = message[fa.PositionCommandByte];
            byte? queryCommand = Parser.ValidCommandByte("fa403-query");
            if (commandByte == queryCommand && queryCommand != null)
            {
                if (fa.Address2Count.ContainsKey(message[fa.PositionAddressByte]))
                {
                    // Outgoing queries get one trailing byte: the register count looked up from
                    // the address byte. adjustMessage does the reverse lookup on replies.
                    message.Add(fa.Address2Count[message[fa.PositionAddressByte]]);
                }
            }
        }

        internal override void adjustMessage(List<byte> message)
        {
            // Reads the stored option on every frame, so a change takes effect on the next frame;
            // a null option keeps the previous flag.
            if (this["fa_rpt_sig_info"] != null)
            {
                isSignalInfoReported = (bool)this["fa_rpt_sig_info"];
            }
            FA403Defaults fa = (FA403Defaults)defaults;
            if (message[fa.PositionCommandByte] == Parser.ValidCommandByte("fa403-rpt") && Parser.ValidCommandByte("fa403-rpt") != null)
            {
                // Reports arrive without an address byte, so it is recovered from the payload
                // size. Length minus BaseMessageLength gives the register count: a length of
                // BaseMessageLength + 4 gives 4, which Count2Address maps to an address. The byte
                // cast wraps modulo 256 for lengths below BaseMessageLength.
                byte registerCount = (byte)(message[fa.PositionLengthByte] - fa.BaseMessageLength);
                if (fa.Count2Address.ContainsKey(registerCount))
                {
                    // Insert shifts later bytes right, so the frame grows by one at the address
                    // position.
                    message.Insert(fa.PositionAddressByte, fa.Count2Address[registerCount]);
                }
            }
            else if (message[fa.PositionCommandByte] == Parser.ValidCommandByte("fa403-rf") && Parser.ValidCommandByte("fa403-rf") != null)
            {
                if (fa.Length2Class.ContainsKey(message[fa.PositionLengthByte]))
                {
                    // RF frames get a class byte, inferred from their length, inserted at the
                    // status position.
                    message.Insert(fa.PositionStatusByte, fa.Length2Class[message[fa.PositionLengthByte]]);
                }
                // When signal info is reported, a frame with the length-7 class is relabelled as
                // the length-6 class with bit 0x80 set. For example, a length-6 class of 0x02
                // becomes 0x82.
                if (isSignalInfoReported && message[fa.PositionStatusByte] == fa.Length2Class[7])
                {
                    message[fa.PositionStatusByte] = (byte)(0x80 | fa.Length2Class[6]);
                }
            }
        }

        internal override Message transformMessage(Message message)
        {
            if ((String)message["cmd"] == "fa403-rf")
            {
                // fa_sig_margin_b wins whenever present; fa_sig_margin_a is used only if above
                // zero; otherwise the margin is null. With b absent, a = 0 gives null and a = 5
                // gives 5.
                if (message["fa_sig_margin_b"] != null)
                {
                    message["rf_sig_margin"] = message["fa_sig_margin_b"];
                }
                else if (message["fa_sig_margin_a"] != null && (uint)message["fa_sig_margin_a"] > 0)
                {
                    message["rf_sig_margin"] = message["fa_sig_margin_a"];
                }
                else
                {
                    message["rf_sig_margin"] = null;
                }
                message.ExcludeRfSignal(true);
            }
            else if ((String)message["cmd"] == "fa403-query")
            {
                // Query replies are renamed fa403-rpt so responseIsReport matches them.
                message.CommandName = "fa403-rpt";
            }
            return message;
        }

        private void processMessage(Message message)
        {
            if ((String)message["cmd"] == "fa403-rf")
            {
                // Only the LastChanged time of fa403-rf messages is queued; processState turns it
                // into last_check_in.
                whenMessageHeard.Enqueue(message.LastChanged);
            }
        }

        internal override bool requestIsReport()
        {
            // Every fa403-query counts as a report request, whatever its cfg_action.
            return (String)request["cmd"] == "fa403-query";
        }

        internal override bool requestIsNetworkIdConfig()
        {
            return false;
        }

        internal override bool responseIsReport(Message response)
        {
            return (String)response["cmd"] == "fa403-rpt";
        }

        internal override bool responseIsCheckin(Message response)
        {
            return (String)response["cmd"] == "fa403-sup";
        }

        internal override bool reportsAreComplete()
        {
            return (String)request["cfg_action"] == "fa403-locks";
        }

        private void processState(List<bool> isAnyWorkDone)
        {
            bool foundWork = false;

            // A ping starts only when no request is in flight, so it waits until the previous
            // faRequest has been settled.
            if (faRequest["cmd"] == null)
            {
                lock (pingRequest)
                {
                    if (pingRequest == ping)
                    {
                        faRequest["cmd"] = "fa403-ping";
                        DebugUtils.WriteLine("FA403", "Sending message: {0}", faRequest);
                        TransmitMessage(faRequest);
                        // Clearing pingRequest after TransmitMessage is what releases the waiting
                        // loop in Ping.
                        pingRequest = String.Empty;
                        foundWork = true;
                    }
                }
            }
            else if (faRequest.Status != "unsent" && faRequest.Status != "pending")
            {
                if (faRequest.Status == "sent")
                {
                    faRequest = new Message();
                    foundWork = true;
                }
                else
                {
                    String infoRequest = String.Format("Gateway will not respond! Reason was '{0}'!", faRequest.Status);
                    notify("check-in", false, (String)faRequest["cmd"], infoRequest);
                    DebugUtils.WriteLine("FA403", "Failed due to gateway. Reason was '{0}'.", faRequest.Status);
                    faRequest = new Message();
                    isReady = false;
                    notify("ready", false, faRequest.Status, infoRequest);
                    foundWork = true;
                }
            }

            if (whenMessageHeard.Count > 0)
            {
                // One heard time is handled per call; if several are queued, later calls catch up,
                // and last_check_in holds the latest one dequeued.
                DateTime whenHeard = whenMessageHeard.Dequeue();
                DebugUtils.WriteLine("FA403", "Message heard @ {0}.{1}: {2}", DateTime.Now.Second, DateTime.Now.Millisecond, whenHeard);
                data["last_check_in"] = whenHeard;
                foundWork = true;
            }

            // The handler appends exactly one flag, so the caller can tell whether any work
            // happened on this tick.
            isAnyWorkDone.Add(foundWork);
        }

        public override NetworkStatus Status
        {
            get
            {
                FA403Status faStatus = new FA403Status();
                // The snapshot is built under the data lock. Strings and Uints values are wrapped
                // in new instances built from the stored ones, and other values are assigned as
                // they are.
                lock (data)
                {
                    foreach (String key in data.Keys)
                    {
                        if (data[key] is Strings)
                        {
                            faStatus[key] = new Strings((Strings)data[key]);
                        }
                        else if (data[key] is Uints)
                        {
                            faStatus[key] = new Uints((Uints)data[key]);
                        }
                        else
                        {
                            faStatus[key] = data[key];
                        }
                    }
                }
                return faStatus;
            }
        }
        #endregion

        /// <summary>
        /// Each property reads and writes the network indexer under a fixed key. Getters cast, so a
        /// stored value of another type throws, while null stays null.
        /// </summary>
        public bool? FAScreenOnHighTxIdByte
        {
            get { return (bool?)this["fa_scr_on_high"]; }
            set { this["fa_scr_on_high"] = value; }
        }

        public bool? FAReportSignalInfo
        {
            get { return (bool?)this["fa_rpt_sig_info"]; }
            set { this["fa_rpt_sig_info"] = value; }
        }

        public bool? FAReportSignalMargin
        {
            get { return (bool?)this["fa_rpt_sig_margin"]; }
            set { this["fa_rpt_sig_margin"] = value; }
        }

        public bool? FATransmitterHasEolResistor
        {
            get { return (bool?)this["fa_tx_eol_here"]; }
            set { this["fa_tx_eol_here"] = value; }
        }

        public bool? FATransmitterIsInputNormallyOpen
        {
            get { return (bool?)this["fa_tx_input_no"]; }
            set { this["fa_tx_input_no"] = value; }
        }

        public bool? FATransmitterHasReedSwitch
        {
            get { return (bool?)this["fa_tx_reed_here"]; }
            set { this["fa_tx_reed_here"] = value; }
        }

        public uint? FATransmitterCheckInRfInterval
        {
            get { return (uint?)this["fa_tx_chk_in_rf"]; }
            set { this["fa_tx_chk_in_rf"] = value; }
        }

        public uint? FAScreeningLowTxIdByte
        {
            get { return (uint?)this["fa_scr_low"]; }
            set { this["fa_scr_low"] = value; }
        }

        public uint? FAScreeningMidTxIdByte
        {
            get { return (uint?)this["fa_scr_mid"]; }
            set { this["fa_scr_mid"] = value; }
        }

        /// <summary>
        /// fa_scr_high is one of the two keys for which queueUpdate also sends lock messages;
        /// fa_scr_market, behind FAScreeningSyncByte, is the other.
        /// </summary>
        public uint? FAScreeningHighTxIdByte
        {
            get { return (uint?)this["fa_scr_high"]; }
            set { this["fa_scr_high"] = value; }
        }

        public string FAScreeningSyncByte
        {
            get { return (String)this["fa_scr_market"]; }
            set { this["fa_scr_market"] = value; }
        }

        public string FAOutputFormat
        {
            get { return (String)this["fa_out_fmt"]; }
            set { this["fa_out_fmt"] = value; }
        }

        public bool? FAOutputSuppressed
        {
            get { return (bool?)this["fa_no_ser"]; }
            set { this["fa_no_ser"] = value; }
        }

        public bool? FAOutputRedundant
        {
            get { return (bool?)this["fa_redun_sent"]; }
            set { this["fa_redun_sent"] = value; }
        }
        public bool? FAScreenOnLowTxIdByte
        {
            get { return (bool?)this["fa_scr_on_low"]; }
            set { this["fa_scr_on_low"] = value; }
        }

        public bool? FAScreenOnMidTxIdByte
        {
            get { return (bool?)this["fa_scr_on_mid"]; }
            set { this["fa_scr_on_mid"] = value; }
        }

        public bool? FAUnlockTxIdSync
        {
            get { return (bool?)this["fa_unlock_e2"]; }
            set { this["fa_unlock_e2"] = value; }
        }

        public uint? FAOutputRetryCount
        {
            get { return (uint?)this["fa_out_retries"]; }
            set { this["fa_out_retries"] = value; }
        }
    }
}
