/*
 * Base for infrastructure end points attached to a Network. It re-raises the end point's running,
 * pending and already-running exceptions as infrastructure ones. While started, it hooks into the
 * network's outgoing-message check and its periodic update. isReadys tracks readiness per unique
 * id: true means ready and null means never ready.
 */
using System;
using System.Collections.Generic;
using Zenvatec.EchoStream.Framework.EndPoints;
using Zenvatec.EchoStream.Framework.Messages;

namespace Zenvatec.EchoStream.Framework.Networks.Infrastructures
{
    public abstract class Infrastructure : EndPoint
    {
        /// <summary>
        /// An id missing from the map, or mapped to false, reports neither ready nor never ready.
        /// </summary>
        protected Dictionary<uint, bool?> isReadys;

        public Infrastructure()
        {
            isReadys = new Dictionary<uint, bool?>();
            StartupState += setupState;
            ShutdownState += teardownState;
        }

        /// <summary>
        /// These members hide the EndPoint ones rather than override them, so the translated
        /// exceptions appear only when the call goes through an Infrastructure reference.
        /// </summary>
        public new Network Network
        {
            get
            {
                return base.Network;
            }
            set
            {
                try
                {
                    base.Network = value;
                }
                catch (EndPointAlreadyRunningException e)
                {
                    throw new InfrastructureAlreadyRunningException(e.Message);
                }
            }
        }

        public new void Start()
        {
            try
            {
                base.Start();
            }
            catch (EndPointNotRunningException e)
            {
                throw new InfrastructureNotRunningException(e.Message);
            }
        }

        internal new void checkRunning()
        {
            try
            {
                base.checkRunning();
            }
            catch (EndPointNotRunningException e)
            {
                // Here and in checkNotBusy the message text has End point replaced by
                // Infrastructure; the Network setter and Start pass the text unchanged.
                throw new InfrastructureNotRunningException(e.Message.Replace("End point", "Infrastructure"));
            }
        }

        internal new void checkNotBusy()
        {
            try
            {
                base.checkNotBusy();
            }
            catch (EndPointIsPendingException e)
            {
                throw new InfrastructureIsPendingException(e.Message.Replace("End point", "Infrastructure"));
            }
        }

        private void setupState()
        {
            // Uses the network field, so a network must be assigned before startup. teardownState
            // removes the same handlers; without that, a restart would subscribe them twice.
            network.CheckOutgoingMessage += validateMessage;
            network.UpdateState += processState;
        }

        private void teardownState()
        {
            network.CheckOutgoingMessage -= validateMessage;
            network.UpdateState -= processState;
        }
        #region Public Methods
        public bool IsReady(uint? uniqueId)
        {
            return uniqueId != null && isReadys.ContainsKey((uint)uniqueId) && isReadys[(uint)uniqueId] == true;
        }

        public bool NeverReady(uint? uniqueId)
        {
            return uniqueId != null && isReadys.ContainsKey((uint)uniqueId) && isReadys[(uint)uniqueId] == null;
        }
        #endregion Public Methods
        #region Private Methods
        private void validateMessage(Message message)
        {
            // Validation applies only when the network is paranoid.
            if (!network.Paranoid)
            {
                return;
            }
            if (isRfOutgoingMessage(message) || isNetworkConfigMessage(message))
            {
                // Outgoing RF or network config messages whose dst_uid resolves to the network
                // market are marked unauth.
                if (Message.MarketFromUniqueId((uint?)message["dst_uid"]) == "network")
                {
                    message.Status = "unauth";
                }
            }
        }

        private void processState(List<bool> isAnyWorkDone)
        {
            bool foundWork = false;

            // Appends one flag per tick and always reports no work.
            isAnyWorkDone.Add(foundWork);
        }
        #endregion
    }
}
