namespace Lormerio.Platforms.CobOS
{
    using System;
    using System.ComponentModel;
    using Lormerio.IO.Tunnel;

    /// <summary>
    /// Parameters for flushing data
    /// </summary>
    [Serializable]
    public class FlushSettings : GlobalizedObject, IFlushSettings
    {
        /// <summary>
        /// Every setter goes through this device; if it is null, a setter throws
        /// NullReferenceException after its flag has already been stored.
        /// </summary>
        private Device m_device;
        /// <summary>
        /// These flags are internal, so code in the same assembly can set them directly without
        /// marking the device modified. They start false, which matches the DefaultValue
        /// attributes.
        /// </summary>
        internal bool m_active;
        internal bool  m_passive;
        internal bool  m_disconnect;

        /// <summary>
        /// The device is not checked for null here; a null one only fails later, when a property is
        /// set.
        /// </summary>
        public FlushSettings(Device device)
        {
            this.m_device = device;
        }

        /// <summary>
        /// Textual description of the <see cref="FlushSettings"/> instance
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Flush when a connection from the unit to the network is established.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the local port is flushed upon establishing a connection from the unit to the network with the tunnel is connected to the network with tunnel not paused - otherwise, <see langword="false"/>.
        /// </value>
        [DefaultValue(false)]
        [Description("Clear with a connection that is initiated from the unit to the network.")]
        public bool OnActiveConnection
        {
            get { return this.m_active; }
            set {
                this.m_active = value;
                // Any assignment marks the device modified, even one that repeats the current
                // value, so the configuration can be saved.
                m_device.m_modified0 = true;
                // This must stay in step with m_modified0 above. Both setters below repeat the
                // same two steps with the same index and name.
                m_device.SetModified(0, "FlushSettings");
            }
        }

        /// <summary>
        /// Flush when a network connection is established with the port.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the local port is flushed when a network connection is established with the port while the tunnel is not paused - otherwise, <see langword="false"/>.
        /// </value>
        [DefaultValue(false)]
        [Description("Clear with a connection that is initiated from the network to the unit.")]
        public bool OnPassiveConnection
        {
            get { return this.m_passive; }
            set {
                this.m_passive = value;
                m_device.m_modified0 = true;
                m_device.SetModified(0, "FlushSettings");
            }
        }

        /// <summary>
        /// Flush when a network connection to the unit or from the unit is disconnected.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the local port is flushed when a network connection to the unit or from the unit is disconnected while the tunnel is not paused - otherwise, <see langword="false"/>.
        /// </value>
        [DefaultValue(false)]
        [Description("Clear when the network connection to or from the unit is disconnected.")]
        public bool AtTimeOfDisconnect
        {
            get { return this.m_disconnect; }
            set {
                this.m_disconnect = value;
                m_device.m_modified0 = true;
                m_device.SetModified(0, "FlushSettings");
            }
        }
    }
}
