/*
 * Models one of an XPort device's email triggers: three pin conditions, a two-byte serial match, a
 * message, a priority and two intervals, all editable in a property grid. LoadConfiguration and
 * SaveConfiguration share one fixed field order on a caller's stream and use the device's
 * fixed-width string helpers for the message. Every property setter changes its field and then
 * flags record 6 as modified on the owning device.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Lormerio.Platforms.CobOS.XPort
{
	[Serializable]
	public class EmailTrigger : GlobalizedObject
	{
		private XPortDevice m_device;
		private int m_index;

		#region Internal Fields
		internal string m_message;
		/// <summary>
		/// Holds one entry per pin, with index 0 for Pin1, and the load and save loops assume
		/// exactly three.
		/// </summary>
		internal EmailTriggerCondition[] m_conditions;
		internal EmailTriggerPriority m_priority;
		internal ushort m_minInterval;
		internal ushort m_maxInterval;
		internal byte m_serialState;
		internal byte m_serialCompare1;
		internal byte m_serialCompare2;
		#endregion

		public EmailTrigger(XPortDevice device, int index)
		{
			m_device = device;
			m_index = index;

			m_priority = EmailTriggerPriority.Low;
			// Every pin starts as None and the priority as Low, while the message stays null until
			// it is loaded or set; WriteString saves a null message as all zeros.
			m_conditions = new EmailTriggerCondition[3];
			m_conditions[0] = EmailTriggerCondition.None;
			m_conditions[1] = EmailTriggerCondition.None;
			m_conditions[2] = EmailTriggerCondition.None;
		}

		#region Virtual Methods
		public override string ToString()
		{
			return m_message;
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Reads 34 bytes in order: enable mask, assert mask, serial state, two compare bytes, a
		/// 24-byte message, priority, then both intervals as little-endian UInt16 values. The
		/// reader is not disposed, so the caller's stream stays open.
		/// </summary>
		internal void LoadConfiguration(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);

			byte enabled = reader.ReadByte();
			byte assert = reader.ReadByte();
			m_serialState = reader.ReadByte();
			m_serialCompare1 = reader.ReadByte();
			m_serialCompare2 = reader.ReadByte();
			m_message = m_device.ReadString(stream, 24);

			byte priority = reader.ReadByte();
			// Only High's value maps to High; any other byte loads as Low, so an unknown value is
			// rewritten on the next save.
			switch (priority)
			{
				case (byte)EmailTriggerPriority.High:
					m_priority = EmailTriggerPriority.High;
					break;
				default:
					m_priority = EmailTriggerPriority.Low;
					break;
			}

			m_minInterval = reader.ReadUInt16();
			m_maxInterval = reader.ReadUInt16();

			// Bit i of the masks belongs to pin i+1. For example, enable 0x05 and assert 0x01 give
			// Pin1 Active, Pin2 None and Pin3 Inactive, and an assert bit without its enable bit
			// is ignored.
			for (int iPin = 0; iPin < 3; iPin++)
			{
				byte pinMask = (byte)(1 << iPin);
				if ((enabled & pinMask) != 0 && (assert & pinMask) != 0)
				{
					m_conditions[iPin] = EmailTriggerCondition.Active;
				}
				else if ((enabled & pinMask) != 0)
				{
					m_conditions[iPin] = EmailTriggerCondition.Inactive;
				}
				else
				{
					m_conditions[iPin] = EmailTriggerCondition.None;
				}
			}
		}

		internal void SaveConfiguration(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);

			byte enabled = 0x00;
			byte assert = 0x00;
			// Rebuilds both masks from the pin conditions, reversing the load loop, and writes
			// them in the same 34-byte layout that LoadConfiguration reads.
			for (int iPin = 0; iPin < 3; iPin++)
			{
				byte pinMask = (byte)(1 << iPin);
				switch (m_conditions[iPin])
				{
					case EmailTriggerCondition.Active:
						enabled |= pinMask; assert |= pinMask;
						break;
					case EmailTriggerCondition.Inactive:
						enabled |= pinMask; assert &= (byte)~pinMask;
						break;
					case EmailTriggerCondition.None:
						enabled &= (byte)~pinMask; assert &= (byte)~pinMask;
						break;
				}
			}
			writer.Write(enabled);
			writer.Write(assert);
			writer.Write(m_serialState);
			writer.Write(m_serialCompare1);
			writer.Write(m_serialCompare2);
			// The message always fills exactly 24 zero-padded bytes, which keeps the priority and
			// intervals at fixed offsets.
			m_device.WriteString(stream, m_message, 24);

			// Writes the raw enum value, which LoadConfiguration maps back.
			writer.Write((byte)m_priority);
			writer.Write(m_minInterval);
			writer.Write(m_maxInterval);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Sets the serial state to 0x03 when both compare bytes are zero and to 0x00 otherwise.
		/// Only the compare setters call this, so a loaded state is kept until one of them changes.
		/// </summary>
		private void UpdateSerialState()
		{
			if (m_serialCompare1 == 0x00 && m_serialCompare2 == 0x00)
			{
				m_serialState = 0x03;
			}
			else
			{
				m_serialState = 0x00;
			}
		}
		#endregion

		#region Properties
		[
		Category("Conditions"),
		Description("A condition that triggers email to be sent."),
		DefaultValue(EmailTriggerCondition.None)
		]
		public EmailTriggerCondition Pin1
		{
			get { return m_conditions[0]; }
			// Like every setter in this class, this one sets the device's record 6 flag and passes
			// its own property name to SetModified.
			set { m_conditions[0] = value; m_device.m_modified6 = true; m_device.SetModified(6, "Pin1"); }
		}

		[
		Category("Conditions"),
		Description("A condition that triggers email to be sent."),
		DefaultValue(EmailTriggerCondition.None)
		]
		public EmailTriggerCondition Pin2
		{
			get { return m_conditions[1]; }
			set { m_conditions[1] = value; m_device.m_modified6 = true; m_device.SetModified(6, "Pin2"); }
		}

		[
		Category("Conditions"),
		Description("A condition that triggers email to be sent."),
		DefaultValue(EmailTriggerCondition.None)
		]
		public EmailTriggerCondition Pin3
		{
			get { return m_conditions[2]; }
			set { m_conditions[2] = value; m_device.m_modified6 = true; m_device.SetModified(6, "Pin3"); }
		}

		[
		Category("Conditions"),
		Description("The first byte of a two-byte sequence monitored on the serial port, in hexadecimal format."),
		DefaultValue("00")
		]
		public string SerialCompare1
		{
			// Shows the byte as two uppercase hex digits, so 10 reads as "0A".
			get { return m_serialCompare1.ToString("X2"); }
			set
			{
				// Parses hex without a prefix, so "1A" gives 0x1A. Non-hex text or a value above
				// FF throws before any field changes, and after a successful parse the serial
				// state is recomputed.
				m_serialCompare1 = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
				UpdateSerialState();
				m_device.m_modified6 = true; m_device.SetModified(6, "SerialCompare1");
			}
		}

		[
		Category("Conditions"),
		Description("The second byte of a two-byte sequence monitored on the serial port, in hexadecimal format."),
		DefaultValue("00")
		]
		public string SerialCompare2
		{
			get { return m_serialCompare2.ToString("X2"); }
			set
			{
				m_serialCompare2 = byte.Parse(value, System.Globalization.NumberStyles.HexNumber);
				UpdateSerialState();
				m_device.m_modified6 = true; m_device.SetModified(6, "SerialCompare2");
			}
		}

		[
		Category("Email Trigger"),
		Description("The message contained in the body of the email.")
		]
		public string Message
		{
			get { return m_message; }
			// The limit 24 matches the 24-byte message field: at most 23 characters pass, which
			// leaves room for the terminating zero that ReadString needs.
			set { m_device.ValidateStringLength(value, 24); m_message = value; m_device.m_modified6 = true; m_device.SetModified(6, "Message"); }
		}

		[
		Category("Email Trigger"),
		Description("The priority level of the email.")
		]
		public EmailTriggerPriority Priority
		{
			get { return m_priority; }
			set { m_priority = value; m_device.m_modified6 = true; m_device.SetModified(6, "Priority"); }
		}

		[
		Category("Email Trigger"),
		Description("The minimal notification interval, in seconds.")
		]
		public UInt16 IntervalMin
		{
			get { return m_minInterval; }
			set { m_minInterval = value; m_device.m_modified6 = true; m_device.SetModified(6, "IntervalMin"); }
		}

		[
		Category("Email Trigger"),
		Description("The re-notification interval, in seconds.")
		]
		public UInt16 IntervalMax
		{
			get { return m_maxInterval; }
			set { m_maxInterval = value; m_device.m_modified6 = true; m_device.SetModified(6, "IntervalMax"); }
		}
		#endregion
	}

	[Serializable]
	public class EmailTriggerCollection : System.Collections.ReadOnlyCollectionBase
	{
		public EmailTrigger this[int index]
		{
			get
			{
				return (EmailTrigger)this.InnerList[index];
			}
		}

		public void Add(EmailTrigger item)
		{
			this.InnerList.Add(item);
		}
	}
}
