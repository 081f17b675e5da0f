/*
 * Holds one serial port's settings for a device, lets them be edited through attributed
 * properties, and converts them to and from a fixed binary block. SaveConfiguration packs the
 * values into bit fields and coded bytes in a set order, and LoadConfiguration decodes the same
 * order, so the two must change together. Every property setter stores its value and then flags
 * the owning device through m_modified0 and SetModified. Some setters also reset related settings,
 * and IsPropertyEnabled disables properties that the current datagram, modem, startup, host list,
 * telnet, password, packing and acceptance settings make meaningless. Several settings share bits
 * or slots in the block; for example, the password and the terminal type share one string slot,
 * and telnet mode picks which one is written.
 */
using System;
using System.IO;
using System.Net;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Lormerio.IO;
using Lormerio.IO.Tunnel;

namespace Lormerio.Platforms.CobOS
{
	[Serializable]
	public class Port: GlobalizedObject, ISerialSettings
	{
		/// <summary>
		/// Owning device. Every setter flags it as modified, the constructor hands it to both flush
		/// settings, and it reads and writes the trailing string of the block.
		/// </summary>
		internal Device m_device;

		/// <summary>
		/// Zero-based; ToString shows it plus one.
		/// </summary>
		internal Int32 m_portNumber;

		internal BaudRate m_baudRate;
		internal DataBits m_dataBits;
		internal StopBits m_stopBits;
		internal Parity m_parity;
		internal FlowControl m_flowControl;
		internal SerialProtocol m_serialProtocol;
		internal ConnectionStartup m_connectionStartup;
		internal ModemEmulationMode m_modemMode;

		internal Boolean m_useHostlist;

		internal Int32 m_localPort;
		internal Int32 m_remotePort;
		internal IPAddress m_remoteIPAddress;

		/// <summary>
		/// When true, the block stores the datagram type in place of the connection flag byte, and
		/// the startup, modem and response bits are not written.
		/// </summary>
		internal Boolean m_datagramMode;
		internal Byte m_datagramType;

		internal ConnectionAcceptance m_connectionAcceptance;
		internal ConnectionResponse m_connectionResponse;
		internal TimeSpan m_inactivityTimeout;
		/// <summary>
		/// Held only so it can be written back, exactly as it was read, in the fourth byte of the
		/// block.
		/// </summary>
		internal Byte m_reserved19;
		/// <summary>
		/// Filled by LoadConfiguration with the 12 bytes that follow the packing byte, and written
		/// back unchanged by SaveConfiguration.
		/// </summary>
		internal Byte [] m_reserved36_47;
		internal ConnectionLED m_connectionLED;

		internal Boolean m_passwordRequired;
		/// <summary>
		/// Shares one string slot of length 16 with m_terminalType in the block. Telnet mode picks
		/// which of the two is stored, which is why each setter blanks the other.
		/// </summary>
		internal String m_portPassword;
		internal FlushSettings m_flushInput;
		internal FlushSettings m_flushOutput;
		internal Boolean m_disconnectWithDTRDrop;
		internal Boolean m_disableHardDisconnect;

		internal Boolean m_telnetMode;
		internal String m_terminalType;
		internal Boolean m_disconnectWithEOT;

		internal Boolean m_enablePacking;
		internal PackingIdleTime m_packingIdleTime;
		internal PackingTrailingCharacters m_trailingCharacters;
		internal Boolean m_sendImmediateAfterSendchars;
		internal Boolean m_twobytesequence;
		/// <summary>
		/// Packing match bytes, stored raw and edited as two-digit hex strings through MatchByte1
		/// and MatchByte2.
		/// </summary>
		internal Byte m_sendChar01;
		internal Byte m_sendChar02;

		public Port(
			Device device,
			Int32 portNumber)
		{
			m_device = device;
			m_portNumber = portNumber;

			m_remoteIPAddress = new IPAddress(0);

			// Each buffer direction gets its own settings object; SaveConfiguration packs both
			// into one flush byte.
			m_flushInput = new FlushSettings(device);
			m_flushOutput = new FlushSettings(device);
		}

		public override String ToString()
		{
			// For example, m_portNumber 0 gives "Port 1".
			return "Port " + (m_portNumber + 1);
		}

		/// <summary>
		/// Writes the block in this order: line byte, baud code, flow code, the kept byte, local
		/// and remote port, remote address, connection byte, flag byte or datagram type, timeout
		/// minutes and seconds, two match bytes, flush byte, packing byte, the kept bytes, then the
		/// device's string. LoadConfiguration reads the same order.
		/// </summary>
		internal void SaveConfiguration(
			Stream stream)
		{
			// The writer is not disposed, so the caller's stream is not closed before the device
			// writes the trailing string to it.
			BinaryWriter bw = new BinaryWriter(stream);

			// Line settings share one byte in two-bit fields: protocol in bits 0-1, data bits in
			// 2-3, parity in 4-5 and stop bits in 6-7. For example, RS232 with 8 data bits, no
			// parity and one stop bit gives 0 + 12 + 0 + 64 = 76 (0x4C).
			Byte byte0 = 0;
			switch (m_serialProtocol)
			{
				case SerialProtocol.RS232: byte0 |= (0 << 0); break;
				case SerialProtocol.RS422: byte0 |= (1 << 0); break;
				case SerialProtocol.RS485: byte0 |= (2 << 0); break;
			}
			// Only 7 and 8 bits have codes (2 and 3). Any other value leaves the field 0, which
			// LoadConfiguration reads back as 8 bits.
			switch (m_dataBits)
			{
				case DataBits._7: byte0 |= (2 << 2); break;
				case DataBits._8: byte0 |= (3 << 2); break;
			}
			// Even parity uses code 3, not 2. Code 2 is never written and loads as no parity.
			switch (m_parity)
			{
				case Parity.None: byte0 |= (0 << 4); break;
				case Parity.Odd: byte0 |= (1 << 4); break;
				case Parity.Even: byte0 |= (3 << 4); break;
			}
			// As with data bits, an unlisted value leaves the field 0, which loads as one stop
			// bit.
			switch (m_stopBits)
			{
				case StopBits._1: byte0 |= (1 << 6); break;
				case StopBits._2: byte0 |= (3 << 6); break;
			}
			bw.Write(byte0);

			// The code is the index into the ordered list that LoadConfiguration rebuilds, so both
			// lists must keep the same order; for example, 115200 is written as 8.
			Byte byte1 = 0;
			switch (m_baudRate)
			{
				case BaudRate._38400: byte1 = 0; break;
				case BaudRate._19200: byte1 = 1; break;
				case BaudRate._9600:  byte1 = 2; break;
				case BaudRate._4800:  byte1 = 3; break;
				case BaudRate._2400:  byte1 = 4; break;
				case BaudRate._1200:  byte1 = 5; break;
				case BaudRate._600:   byte1 = 6; break;
				case BaudRate._300:   byte1 = 7; break;
				case BaudRate._115200: byte1 = 8; break;
				case BaudRate._57600: byte1 = 9; break;
				case BaudRate._230400: byte1 = 10; break;
			}
			bw.Write(byte1);

			// Codes 3 and 4 are not used. Any code other than 0, 1, 2 and 5 loads as no flow
			// control.
			Byte byte2 = 0;
			switch (m_flowControl)
			{
				case FlowControl.None: byte2 = 0; break;
				case FlowControl.XonXoff: byte2 = 1; break;
				case FlowControl.CtsRts: byte2 = 2; break;
				case FlowControl.XonXoffPassCharactersToHost: byte2 = 5; break;
			}
			bw.Write(byte2);

			bw.Write(m_reserved19);

			// Both ports are written as 16-bit little-endian values, so only 0 to 65535 survive
			// the round trip.
			bw.Write((UInt16) m_localPort);
			bw.Write((UInt16) m_remotePort);

			// The Address value is written as a 32-bit number, and LoadConfiguration passes that
			// same number back to the IPAddress constructor. An IPv4 address is needed, since
			// Address throws for IPv6.
			bw.Write((UInt32) m_remoteIPAddress.Address);

			// Byte 20 packs the connection mode. Bits 6-7 hold the acceptance (3 for yes, 1 for
			// active DTR, 0 for no) and stay clear while the host list is in use.
			Byte byte20 = 0;
			if (m_useHostlist == false)
			{
				switch (m_connectionAcceptance)
				{
					case ConnectionAcceptance.Yes:
						byte20 |= ((1 << 6) | (1 << 7));
						break;

					case ConnectionAcceptance.WithActiveDTR:
						byte20 |= (1 << 6);
						break;

					default:
						break;
				}
			}

			// Datagram mode sets bits 2 and 3 and nothing from the modem or startup settings. Bit
			// 3 is set only here, which is how LoadConfiguration recognises datagram mode.
			if (m_datagramMode == true)
			{
				byte20 |= ((1 << 2) | (1 << 3));
			}
			else
			{
				if (m_useHostlist == false)
				{
					// The character response uses bit 4, the same bit the verbose modem modes set.
					if (m_connectionResponse == ConnectionResponse.CharacterResponse)
						byte20 |= (1 << 4);
				}

				// Modem modes take the low three bits as 6 (FullVerbose, which also sets bit 4, or
				// WithoutEcho) or 7 (CharacterResponse). Only without modem emulation do those
				// bits carry the startup code.
				switch (m_modemMode)
				{
					case ModemEmulationMode.FullVerbose:
						byte20 |= ((1 << 1) | (1 << 2) | (1 << 4));
						break;

					case ModemEmulationMode.WithoutEcho:
						byte20 |= ((1 << 1) | (1 << 2));
						break;

					case ModemEmulationMode.CharacterResponse:
						byte20 |= ((1 << 0) | (1 << 1) | (1 << 2) | (1 << 4));
						break;

					case ModemEmulationMode.None:
						// Startup codes 0 to 5 fill the low three bits; AutoStart is 1 + 4 = 5.
						// With the host list on, bit 5 is added, giving 5 + 32 = 37 (0x25) with
						// the acceptance bits clear.
						switch (m_connectionStartup)
						{
							case ConnectionStartup.None:
								break;
							case ConnectionStartup.WithAnyCharacter:
								byte20 |= ((1 << 0));
								break;
							case ConnectionStartup.WithActiveDTR:
								byte20 |= ((1 << 1));
								break;
							case ConnectionStartup.WithCarriageReturn:
								byte20 |= ((1 << 0) | (1 << 1));
								break;
							case ConnectionStartup.ManualConnection:
								byte20 |= ((1 << 2));
								break;
							case ConnectionStartup.AutoStart:
								byte20 |= ((1 << 0) | (1 << 2));
								break;
						}

						// The host list flag is written only without modem emulation and outside
						// datagram mode, and LoadConfiguration ignores bit 5 in datagram mode.
						if (m_useHostlist == true)
						{
							byte20 |= (1 << 5);
						}
						break;

					default:
						break;
				}
			}
			bw.Write(byte20);

			// Byte 21 holds either the datagram type or, outside datagram mode, six flag bits;
			// bits 1 and 2 are never set.
			if (m_datagramMode == true)
			{
				bw.Write(m_datagramType);
			}
			else
			{
				Byte byte21 = 0;
				if (m_connectionLED == ConnectionLED.Off)
					byte21 |= (1 << 0);
				if (m_disableHardDisconnect == true)
					byte21 |= (1 << 3);
				if (m_passwordRequired == true)
					byte21 |= (1 << 4);
				if (m_disconnectWithEOT == true)
					byte21 |= (1 << 5);
				if (m_telnetMode)
					byte21 |= (1 << 6);
				if (m_disconnectWithDTRDrop == true)
					byte21 |= (1 << 7);
				bw.Write(byte21);
			}

			// Only the minutes and seconds components are stored, one byte each; the
			// InactivityTimeout setter refuses values with hours. For example, 5 min 30 s is
			// written as 5 then 30.
			bw.Write((Byte) m_inactivityTimeout.Minutes);
			bw.Write((Byte) m_inactivityTimeout.Seconds);

			bw.Write(m_sendChar01);
			bw.Write(m_sendChar02);

			// Output flush flags sit in bits 0-2 and input flush flags in bits 4-6, bit 7 enables
			// packing, and bit 3 stays clear.
			Byte byte24 = 0;
			if (m_flushInput.m_active == true)
				byte24 |= (1 << 4);
			if (m_flushInput.m_passive == true)
				byte24 |= (1 << 5);
			if (m_flushInput.m_disconnect == true)
				byte24 |= (1 << 6);
			if (m_flushOutput.m_active == true)
				byte24 |= (1 << 0);
			if (m_flushOutput.m_passive == true)
				byte24 |= (1 << 1);
			if (m_flushOutput.m_disconnect == true)
				byte24 |= (1 << 2);
			if (m_enablePacking == true)
				byte24 |= (1 << 7);
			bw.Write(byte24);

			// The idle time code goes in bits 0-1 and the trailing count in bits 2-3, then the
			// two-byte match flag in bit 4 and send-frame-only in bit 5. For example, 250 ms with
			// two trailing bytes gives 2 + 8 = 10.
			Byte byte25 = 0;
			switch (m_packingIdleTime)
			{
				case PackingIdleTime.ForceTransmit12ms: byte25 = 0; break;
				case PackingIdleTime.ForceTransmit52ms: byte25 = 1; break;
				case PackingIdleTime.ForceTransmit250ms: byte25 = 2; break;
				case PackingIdleTime.ForceTransmit5000ms: byte25 = 3; break;
			}
			switch (m_trailingCharacters)
			{
				case PackingTrailingCharacters.None: break;
				case PackingTrailingCharacters.One: byte25 |= (1 << 2); break;
				case PackingTrailingCharacters.Two: byte25 |= (2 << 2); break;
			}
			if (m_twobytesequence)
				byte25 |= (1 << 4);
			if (m_sendImmediateAfterSendchars)
				byte25 |= (1 << 5);
			bw.Write(byte25);

			// The kept bytes go back out as LoadConfiguration read them.
			bw.Write(m_reserved36_47);

			// The shared slot carries either the terminal type or the password, chosen by telnet
			// mode, so only one of the two is saved.
			if (m_telnetMode)
			{
				m_device.WriteString(stream, m_terminalType, 16);
			}
			else
			{
				m_device.WriteString(stream, m_portPassword, 16);
			}
		}

		/// <summary>
		/// Reads this port's block as SaveConfiguration writes it. Settings that the block does not
		/// hold in the chosen mode (the acceptance with a host list, the response under modem
		/// emulation) keep their values.
		/// </summary>
		internal void LoadConfiguration(
			Stream stream)
		{
			// As in SaveConfiguration, the reader is left undisposed, so the device can read the
			// trailing string from the same stream afterwards.
			BinaryReader br = new BinaryReader(stream);

			Byte byte0 = br.ReadByte();
			// Each two-bit field is masked after shifting. Codes SaveConfiguration never writes
			// fall back to RS232, 8 bits, no parity and one stop bit.
			m_serialProtocol = (byte0 & 3) == 1 ? SerialProtocol.RS422 : (byte0 & 3) == 2 ? SerialProtocol.RS485 : SerialProtocol.RS232;
			m_dataBits = ((byte0 >> 2) & 3) == 2 ? DataBits._7 : DataBits._8;
			m_parity = ((byte0 >> 4) & 3) == 1 ? Parity.Odd : ((byte0 >> 4) & 3) == 3 ? Parity.Even : Parity.None;
			m_stopBits = ((byte0 >> 6) & 3) == 3 ? StopBits._2 : StopBits._1;

			// Same order as the switch in SaveConfiguration, with the stored code as the index.
			// Codes 11 and up fall back to 38400.
			BaudRate[] baudRates = { BaudRate._38400, BaudRate._19200, BaudRate._9600, BaudRate._4800, BaudRate._2400,
				BaudRate._1200, BaudRate._600, BaudRate._300, BaudRate._115200, BaudRate._57600, BaudRate._230400 };
			Byte byte1 = br.ReadByte();
			m_baudRate = byte1 < baudRates.Length ? baudRates[byte1] : BaudRate._38400;

			switch (br.ReadByte())
			{
				case 1: m_flowControl = FlowControl.XonXoff; break;
				case 2: m_flowControl = FlowControl.CtsRts; break;
				case 5: m_flowControl = FlowControl.XonXoffPassCharactersToHost; break;
				default: m_flowControl = FlowControl.None; break;
			}

			m_reserved19 = br.ReadByte();
			m_localPort = br.ReadUInt16();
			m_remotePort = br.ReadUInt16();
			// Rebuilt from the same 32-bit number that SaveConfiguration took from Address.
			m_remoteIPAddress = new IPAddress(br.ReadUInt32());

			Byte byte20 = br.ReadByte();
			// Bit 3 alone marks datagram mode, and bit 5 counts as the host list flag only outside
			// it, because SaveConfiguration sets bit 3 only for datagrams.
			m_datagramMode = (byte20 & (1 << 3)) != 0;
			m_useHostlist = !m_datagramMode && (byte20 & (1 << 5)) != 0;
			// The acceptance is read from the top two bits. Code 2, which is never written, reads
			// as No.
			if (m_useHostlist == false)
			{
				switch (byte20 >> 6)
				{
					case 3: m_connectionAcceptance = ConnectionAcceptance.Yes; break;
					case 1: m_connectionAcceptance = ConnectionAcceptance.WithActiveDTR; break;
					default: m_connectionAcceptance = ConnectionAcceptance.No; break;
				}
			}
			// Outside datagram mode, the low three bits choose the modem mode or, for codes 0-5,
			// the startup. In datagram mode, the modem mode, startup and response keep their
			// current values.
			if (m_datagramMode == false)
			{
				bool bit4 = (byte20 & (1 << 4)) != 0;
				// For example, 0x16 (bits 1, 2 and 4) gives 6 with bit 4 set, so FullVerbose,
				// while 0x06 gives WithoutEcho.
				switch (byte20 & 7)
				{
					case 6:
						m_modemMode = bit4 ? ModemEmulationMode.FullVerbose : ModemEmulationMode.WithoutEcho;
						break;
					case 7:
						m_modemMode = ModemEmulationMode.CharacterResponse;
						break;
					// Codes 0-5 index the six startups. Codes 6 and 7 are handled above, so the
					// index never runs past the array. For modem modes the startup keeps its
					// value.
					default:
						m_modemMode = ModemEmulationMode.None;
						ConnectionStartup[] startups = { ConnectionStartup.None, ConnectionStartup.WithAnyCharacter,
							ConnectionStartup.WithActiveDTR, ConnectionStartup.WithCarriageReturn,
							ConnectionStartup.ManualConnection, ConnectionStartup.AutoStart };
						m_connectionStartup = startups[byte20 & 7];
						break;
				}
				// The response bit is read only where no modem mode sets it: FullVerbose and
				// CharacterResponse always set bit 4 themselves, so in those modes the response
				// keeps its current value.
				if (m_useHostlist == false && (m_modemMode == ModemEmulationMode.None || m_modemMode == ModemEmulationMode.WithoutEcho))
					m_connectionResponse = bit4 ? ConnectionResponse.CharacterResponse : ConnectionResponse.None;
			}

			// In datagram mode this byte is the datagram type, and all six flags, telnet mode
			// included, keep their current values. Telnet mode still picks which string is read at
			// the end.
			Byte byte21 = br.ReadByte();
			if (m_datagramMode == true)
			{
				m_datagramType = byte21;
			}
			else
			{
				m_connectionLED = (byte21 & (1 << 0)) != 0 ? ConnectionLED.Off : ConnectionLED.Blink;
				m_disableHardDisconnect = (byte21 & (1 << 3)) != 0;
				m_passwordRequired = (byte21 & (1 << 4)) != 0;
				m_disconnectWithEOT = (byte21 & (1 << 5)) != 0;
				m_telnetMode = (byte21 & (1 << 6)) != 0;
				m_disconnectWithDTRDrop = (byte21 & (1 << 7)) != 0;
			}

			// Minutes come before seconds and hours are always zero; for example, bytes 5 and 30
			// give 00:05:30.
			int minutes = br.ReadByte();
			m_inactivityTimeout = new TimeSpan(0, minutes, br.ReadByte());

			m_sendChar01 = br.ReadByte();
			m_sendChar02 = br.ReadByte();

			Byte byte24 = br.ReadByte();
			m_flushInput.m_active = (byte24 & (1 << 4)) != 0;
			m_flushInput.m_passive = (byte24 & (1 << 5)) != 0;
			m_flushInput.m_disconnect = (byte24 & (1 << 6)) != 0;
			m_flushOutput.m_active = (byte24 & (1 << 0)) != 0;
			m_flushOutput.m_passive = (byte24 & (1 << 1)) != 0;
			m_flushOutput.m_disconnect = (byte24 & (1 << 2)) != 0;
			m_enablePacking = (byte24 & (1 << 7)) != 0;

			Byte byte25 = br.ReadByte();
			PackingIdleTime[] idleTimes = { PackingIdleTime.ForceTransmit12ms, PackingIdleTime.ForceTransmit52ms,
				PackingIdleTime.ForceTransmit250ms, PackingIdleTime.ForceTransmit5000ms };
			// Two bits index all four idle times, so every value is valid. A trailing code of 3
			// loads as none.
			m_packingIdleTime = idleTimes[byte25 & 3];
			switch ((byte25 >> 2) & 3)
			{
				case 1: m_trailingCharacters = PackingTrailingCharacters.One; break;
				case 2: m_trailingCharacters = PackingTrailingCharacters.Two; break;
				default: m_trailingCharacters = PackingTrailingCharacters.None; break;
			}
			m_twobytesequence = (byte25 & (1 << 4)) != 0;
			m_sendImmediateAfterSendchars = (byte25 & (1 << 5)) != 0;

			// Kept as read so SaveConfiguration can write them back.
			m_reserved36_47 = br.ReadBytes(12);

			// Only one of the terminal type and the password is refreshed; the other keeps its
			// current value.
			if (m_telnetMode)
			{
				m_terminalType = m_device.ReadString(stream, 16);
			}
			else
			{
				m_portPassword = m_device.ReadString(stream, 16);
			}
		}

		#region ISerialSettings Members

		/// <summary>
		/// Returns false for properties to be disabled, judged only from the current field values.
		/// pd.Name must match the C# property names below (ActiveConnection, not
		/// ConnectionStartup). The first rule that returns false wins, and the packing and
		/// acceptance rules at the end apply in both modes unless an earlier branch has already
		/// returned.
		/// </summary>
		public override Boolean IsPropertyEnabled(
			PropertyDescriptor pd)
		{
			// Datagram mode disables the connection-oriented settings but returns true at once for
			// RemoteHost and RemotePort, so those two skip the packing and acceptance checks.
			// Names not listed fall through to those checks.
			if (m_datagramMode == true)
			{
				if (pd.Name == "ConnectionResponse")
					return false;
				else if (pd.Name == "ActiveConnection")
					return false;
				else if (pd.Name == "RemoteHost")
					return true;
				else if (pd.Name == "RemotePort")
					return true;
				else if (pd.Name == "InactivityTimeout")
					return false;
				else if (pd.Name == "PasswordRequired")
					return false;
				else if (pd.Name == "PortPassword")
					return false;
				else if (pd.Name == "FlushInputBuffer")
					return false;
				else if (pd.Name == "FlushOutputBuffer")
					return false;
				else if (pd.Name == "DisconnectWithDTRDrop")
					return false;
				else if (pd.Name == "DisconnectWithEOT")
					return false;
				else if (pd.Name == "ModemEmulationMode")
					return false;
				else if (pd.Name == "TelnetMode")
					return false;
				else if (pd.Name == "TerminalType")
					return false;
				else if (pd.Name == "DisableHardDisconnect")
					return false;
				else if (pd.Name == "ConnectionLED")
					return false;
				else if (pd.Name == "UseHostList")
					// host list not supported in datagram mode
					return false;
			}
			else
			{
				// The datagram type only matters in datagram mode.
				if (pd.Name == "DatagramType")
					return false;

				// Modem emulation replaces connection startup, in line with the ModemEmulationMode
				// setter, which clears the startup, response and host list.
				if (m_modemMode != ModemEmulationMode.None)
				{
					if (pd.Name == "ActiveConnection")
						return false;

					if (pd.Name == "ConnectionResponse")
						return false;

					if (pd.Name == "UseHostList")
						return false;
				}
				else
				{
					// With no startup there is no outgoing connection, so its target, host list
					// and telnet settings are disabled. The ActiveConnection setter likewise
					// clears the host list and telnet mode for this value.
					if (m_connectionStartup == ConnectionStartup.None)
					{
						if (pd.Name == "RemoteHost")
							return false;

						if (pd.Name == "RemotePort")
							return false;

						if (pd.Name == "UseHostList")
							return false;

						if (pd.Name == "TelnetMode")
							return false;

						if (pd.Name == "TerminalType")
							return false;

						if (pd.Name == "DisconnectWithEOT")
							return false;
					}

					// Manual connection also rules out the host list, which the ActiveConnection
					// setter clears for this value.
					if (m_connectionStartup == ConnectionStartup.ManualConnection)
					{
						if (pd.Name == "UseHostList")
							return false;
					}

					// With the host list on, the single remote target and the passive connection
					// settings are disabled. The UseHostList setter sets the acceptance to No to
					// match.
					if (m_useHostlist == true)
					{
						// if host list is active, tons of its properties are disabled

						if (pd.Name == "RemoteHost")
							return false;

						if (pd.Name == "RemotePort")
							return false;

						if (pd.Name == "AcceptPassiveConnection")
							return false;

						if (pd.Name == "LocalPort")
							return false;

						if (pd.Name == "PasswordRequired")
							return false;

						if (pd.Name == "PortPassword")
							return false;
					}
				}

				// Telnet mode and the password exclude each other because both use the same string
				// slot in the block.
				if (m_telnetMode == true)
				{
					if (pd.Name == "PasswordRequired")
						return false;

					if (pd.Name == "PortPassword")
						return false;
				}
				else
				{
					if (pd.Name == "TerminalType")
						return false;

					if (pd.Name == "DisconnectWithEOT")
						return false;
				}

				// The password text only matters when a password is required.
				if (m_passwordRequired == false)
				{
					if (pd.Name == "PortPassword")
						return false;
				}
			}

			// Packing details only matter when packing is on, although SaveConfiguration still
			// writes them.
			if (m_enablePacking == false)
			{
				if (pd.Name == "IdleTime")
					return false;

				if (pd.Name == "MatchByte1")
					return false;

				if (pd.Name == "MatchByte2")
					return false;

				if (pd.Name == "MatchTwoByteSequence")
					return false;
			
				if (pd.Name == "SendTrailingBytes")
					return false;

				if (pd.Name == "SendFrameOnly")
					return false;
			}

			// With no passive connections there is no local port or password to set.
			if (m_connectionAcceptance == ConnectionAcceptance.No)
			{
				if (pd.Name == "LocalPort")
					return false;

				if (pd.Name == "PasswordRequired")
					return false;

				if (pd.Name == "PortPassword")
					return false;
			}

			return true;
		}

		/// <summary>
		/// Each setter in this class stores the value, sets m_device.m_modified0 and calls
		/// m_device.SetModified(0, name). The name is not always the property's own: several
		/// setters share "Password", "CtrlD", "Packing" or "DatagramMode".
		/// </summary>
		[DescriptionAttribute("Unit of signal frequency in signals per second.")]
		[CategoryAttribute("Serial Settings")]
		[DefaultValueAttribute(BaudRate._9600)]
		public BaudRate BaudRate
		{
			get { return m_baudRate; }
			set
			{
				m_baudRate = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "BaudRate");
			}
		}

		[DescriptionAttribute("The number of bits used to represent data.")]
		[CategoryAttribute("Serial Settings")]
		[DefaultValueAttribute(DataBits._8)]
		public DataBits DataBits
		{
			get { return m_dataBits; }
			set
			{
				m_dataBits = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "DataBits");
			}
		}

		[DescriptionAttribute("Adds an additional bit as a checksum for error checking.")]
		[CategoryAttribute("Serial Settings")]
		[DefaultValueAttribute(Parity.None)]
		public Parity Parity
		{
			get { return m_parity; }
			set
			{
				m_parity = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Parity");
			}
		}

		[DescriptionAttribute("Used to signal the end of communication for a single packet.")]
		[CategoryAttribute("Serial Settings")]
		[DefaultValueAttribute(StopBits._1)]
		public StopBits StopBits
		{
			get { return m_stopBits; }
			set
			{
				m_stopBits = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "StopBits");
			}
		}

		[DescriptionAttribute("Regulates the flow of data such that data isn't received faster than it can be processed.")]
		[CategoryAttribute("Serial Settings")]
		[DefaultValueAttribute(FlowControl.None)]
		public FlowControl FlowControl
		{
			get { return m_flowControl; }
			set
			{
				m_flowControl = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "FlowControl");
			}
		}

		#endregion

		[DescriptionAttribute("A single character is transmitted to the serial port when there is a change in connection state.  C = connected, D = disconnected, N = host unreachable.")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute(ConnectionResponse.None)]
		public ConnectionResponse ConnectionResponse
		{
			// LoadConfiguration reads this back from bit 4 only when the host list is off and the
			// modem mode is None or WithoutEcho.
			get { return m_connectionResponse; }
			set
			{
				m_connectionResponse = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "ConnectionResponse");
			}
		}

		[CategoryAttribute("Active Connection")]
		[DescriptionAttribute("Attempt to initiate a connection automatically or when a condition is met.")]
		[DefaultValueAttribute(ConnectionStartup.None)]
		public ConnectionStartup ActiveConnection
		{
			get { return m_connectionStartup; }
			set
			{
				// Setting None or ManualConnection turns the host list off, and None also turns
				// telnet mode off, so neither is left on while IsPropertyEnabled disables it.
				m_connectionStartup = value;

				switch (value)
				{
					case ConnectionStartup.None:
					case ConnectionStartup.ManualConnection:
						m_useHostlist = false;
						break;
				}

				switch (value)
				{
					case ConnectionStartup.None:
						m_telnetMode = false;
						break;
				}

				m_device.m_modified0 = true;
				m_device.SetModified(0, "ConnectionStartup");
			}
		}

		[CategoryAttribute("Passive Connection")]
		[DescriptionAttribute("Whether or not incoming network connections are accepted for this port.")]
		[DefaultValueAttribute(ConnectionAcceptance.Yes)]
		public ConnectionAcceptance AcceptPassiveConnection
		{
			get { return m_connectionAcceptance; }
			set
			{
				m_connectionAcceptance = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "ConnectionAcceptance");
			}
		}

		[CategoryAttribute("Connection")]
		[DescriptionAttribute("When set, the unit presents a modem interface to the attached serial device.")]
		[DefaultValueAttribute(ModemEmulationMode.None)]
		public ModemEmulationMode ModemEmulationMode
		{
			get { return m_modemMode; }
			set
			{
				// Any modem mode clears the startup, response and host list, because in the block
				// a modem mode replaces the startup code in the low bits and shares bit 4 with the
				// response.
				m_modemMode = value;

				if (value != ModemEmulationMode.None)
				{
					m_connectionStartup = ConnectionStartup.None;
					m_connectionResponse = ConnectionResponse.None;
					m_useHostlist = false;
				}

				m_device.m_modified0 = true;
				m_device.SetModified(0, "ModemEmulationMode");
			}
		}

		[DescriptionAttribute("The IP address of the remote host when initiating an active connection.")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute(0), TypeConverter(typeof(IPAddressTypeConverter))]
		public IPAddress RemoteHost
		{
			get { return m_remoteIPAddress; }
			set
			{
				// Written by SaveConfiguration as a 32-bit number, so an IPv4 address is needed.
				m_remoteIPAddress = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "RemoteHost");
			}
		}

		[DescriptionAttribute("The TCP or UDP port of the remote host when initiating an active connection.")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute(0)]
		public Int32 RemotePort
		{
			get { return m_remotePort; }
			set
			{
				m_remotePort = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "RemotePort");
			}
		}

		[DescriptionAttribute("If true, the unit cycles through each address in the hostlist until it finds a valid connection.")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute(false)]
		public Boolean UseHostList
		{
			get { return m_useHostlist; }
			set
			{
				// Whichever value is set, the acceptance becomes No and the response None.
				// SaveConfiguration writes neither while the list is on.
				m_useHostlist = value;
				m_connectionAcceptance = ConnectionAcceptance.No;
				m_connectionResponse = ConnectionResponse.None;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "UseHostList");
			}
		}

		[DescriptionAttribute("The TCP or UDP port for receiving passive connections.")]
		[CategoryAttribute("Passive Connection")]
		[DefaultValueAttribute(10001)]
		public Int32 LocalPort
		{
			get { return m_localPort; }
			set
			{
				// Written as 16 bits in the block, so values above 65535 do not survive the round
				// trip.
				m_localPort = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "LocalPort");
			}
		}

		[DescriptionAttribute("If non-zero, connection closes if there is no activity on the serial line before the set time expires (in minutes and seconds).")]
		[CategoryAttribute("Disconnection")]
		[DefaultValueAttribute("00:00")]
		public String InactivityTimeout
		{
			get
			{
				// Shows two digits each for minutes and seconds; 5 min 30 s appears as "05:30".
				return String.Format("{0:D2}:{1:D2}", m_inactivityTimeout.Minutes, m_inactivityTimeout.Seconds);
			}

			set
			{
				// Prefixing "00:" turns the input into the minutes and seconds of a time span, so
				// "05:30" parses as 5 min 30 s. Input that TimeSpan.Parse rejects throws before
				// any field changes.
				TimeSpan ts = TimeSpan.Parse("00:" + value);

				// Any value that parses with an hour part is refused, since the block stores only
				// minutes and seconds.
				if (ts.Hours > 0)
					throw new Exception("Inactivity timeout must be less than an hour");

				m_inactivityTimeout = ts;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "InactivityTimeout");
			}
		}

		[DescriptionAttribute("Whether or not a password is required for a connection to the serial port from the network.")]
		[CategoryAttribute("Passive Connection")]
		[DefaultValueAttribute(false)]
		public Boolean PasswordRequired
		{
			get { return m_passwordRequired; }
			set
			{
				m_passwordRequired = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Password");
			}
		}

		[DescriptionAttribute("The password required for a connection to the serial port from the network.")]
		[CategoryAttribute("Passive Connection")]
		[DefaultValueAttribute("")]
		public String PortPassword
		{
			get { return m_portPassword; }
			set
			{
				// Blanking the terminal type leaves only the password for the shared slot. Telnet
				// mode is not changed here.
				m_portPassword = value;
				m_terminalType = "";

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Password");
			}
		}

		[DescriptionAttribute("Whether the serial-to-network buffer is cleared upon connection or disconnection.")]
		[CategoryAttribute("Buffer Flushing")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public IFlushSettings FlushInputBuffer
		{
			// No setter: this class never replaces the object, and LoadConfiguration updates its
			// fields in place.
			get { return m_flushInput; }
		}

		[DescriptionAttribute("Whether the network-to-serial buffer is cleared upon connection or disconnection.")]
		[CategoryAttribute("Buffer Flushing")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public IFlushSettings FlushOutputBuffer
		{
			get { return m_flushOutput; }
		}

		[DescriptionAttribute("Close network connection when DTR transitions from high to low.")]
		[CategoryAttribute("Disconnection")]
		[DefaultValueAttribute(false)]
		public Boolean DisconnectWithDTRDrop
		{
			get { return m_disconnectWithDTRDrop; }
			set
			{
				m_disconnectWithDTRDrop = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "CtrlD");
			}
		}

		[DescriptionAttribute("Unit reacts to EOR and binary options, which can be used for terminal emulation applications.")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute(false)]
		public Boolean TelnetMode
		{
			get { return m_telnetMode; }
			set
			{
				// Changing telnet mode switches which of the terminal type and the password
				// SaveConfiguration writes to the shared slot.
				m_telnetMode = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "TelnetMode");
			}
		}

		[DescriptionAttribute("In Telnet mode, the terminal name that is automatically sent upon an outgoing connection")]
		[CategoryAttribute("Active Connection")]
		[DefaultValueAttribute("")]
		public String TerminalType
		{
			get { return m_terminalType; }
			set
			{
				// Blanking the password mirrors the PortPassword setter, since both use one slot.
				m_terminalType = value;
				m_portPassword = "";

				m_device.m_modified0 = true;
				m_device.SetModified(0, "TerminalType");
			}
		}

		[DescriptionAttribute("In Telnet mode, close network connection when an EOT character (Ctrl-D) is received.")]
		[CategoryAttribute("Disconnection")]
		[DefaultValueAttribute(false)]
		public Boolean DisconnectWithEOT
		{
			get { return m_disconnectWithEOT; }
			set
			{
				m_disconnectWithEOT = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "CtrlD");
			}
		}

		[DescriptionAttribute("If true, when the unit closes a network connection, it will keep the port open until it receives acknowledgement from the host.")]
		[CategoryAttribute("Disconnection")]
		[DefaultValueAttribute(false)]
		public Boolean DisableHardDisconnect
		{
			get { return m_disableHardDisconnect; }
			set
			{
				m_disableHardDisconnect = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "DisableHardDisconnect");
			}
		}

		[DescriptionAttribute("Whether the LED blinks or turns off while a connection is active.")]
		[CategoryAttribute("Connection")]
		[DefaultValueAttribute(ConnectionLED.Blink)]
		public ConnectionLED ConnectionLED
		{
			get { return m_connectionLED; }
			set
			{
				m_connectionLED = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "ConnectionLED");
			}
		}

		[DescriptionAttribute("If true, UDP Datagrams are used to send and receive data, instead of TCP")]
		[CategoryAttribute("UDP Datagram Mode")]
		[DefaultValueAttribute(false)]
		public Boolean DatagramMode
		{
			get { return m_datagramMode; }
			set
			{
				// Switching modes clears no other settings. In datagram mode the startup, modem,
				// response, host list and flag byte are simply not written, and they keep their
				// values across a load.
				m_datagramMode = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "DatagramMode");
			}
		}

		[DescriptionAttribute("The type of datagram, in hexadecimal form.")]
		[CategoryAttribute("UDP Datagram Mode")]
		[DefaultValueAttribute("00")]
		public String DatagramType
		{
			// Shown as two upper-case hex digits; for example, 31 appears as "1F".
			get { return m_datagramType.ToString("X2"); }
			set
			{
				// HexNumber accepts hex digits without a "0x" prefix and throws for values above
				// FF, leaving the field unchanged.
				m_datagramType = Byte.Parse(value, NumberStyles.HexNumber);

				m_device.m_modified0 = true;
				m_device.SetModified(0, "DatagramMode");
			}
		}
	
		[DescriptionAttribute("If true, data is not transmitted over the network immediately, but is framed by buffering until certain characters are detected.")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute(false)]
		public Boolean EnablePacking
		{
			get { return m_enablePacking; }
			set
			{
				// The other packing settings keep their values while packing is off and are still
				// written to the packing byte.
				m_enablePacking = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("Any data remaining in the output buffer is automatically transmitted over the network when the set time expires (in milliseconds).")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute(PackingIdleTime.ForceTransmit12ms)]
		public PackingIdleTime IdleTime
		{
			get { return m_packingIdleTime; }
			set
			{
				// Saved as code 0-3 in the two lowest bits of the packing byte.
				m_packingIdleTime = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("The number of bytes to send after the end-of-sequence character(s).")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute(PackingTrailingCharacters.None)]
		public PackingTrailingCharacters SendTrailingBytes
		{
			get { return m_trailingCharacters; }
			set
			{
				// Saved in bits 2-3 of the packing byte; code 3 loads back as none.
				m_trailingCharacters = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("If true, data is transmitted after detecting the sequence of two bytes.  If false, data is transmitted after detecting either byte.")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute(false)]
		public Boolean MatchTwoByteSequence
		{
			get { return m_twobytesequence; }
			set
			{
				// Saved as bit 4 of the packing byte.
				m_twobytesequence = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("When transmitting data after the byte sequence is detected, whether to send just the data frame or the entire buffer.")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute(false)]
		public Boolean SendFrameOnly
		{
			get { return m_sendImmediateAfterSendchars; }
			set
			{
				// Saved as bit 5 of the packing byte.
				m_sendImmediateAfterSendchars = value;

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("Hexidecimal representation of the first byte to detect, if non-zero.")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute("00")]
		public String MatchByte1
		{
			get { return m_sendChar01.ToString("X2"); }
			set
			{
				// Parsed like DatagramType; for example, "0D" stores 13.
				m_sendChar01 = Byte.Parse(value, NumberStyles.HexNumber);

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}

		[DescriptionAttribute("Hexidecimal representation of the second byte to detect, if non-zero.")]
		[CategoryAttribute("Packing")]
		[DefaultValueAttribute("00")]
		public String MatchByte2
		{
			get { return m_sendChar02.ToString("X2"); }
			set
			{
				// Same hex parsing as MatchByte1; the value is written right after it in the
				// block.
				m_sendChar02 = Byte.Parse(value, NumberStyles.HexNumber);

				m_device.m_modified0 = true;
				m_device.SetModified(0, "Packing");
			}
		}
	}
}
