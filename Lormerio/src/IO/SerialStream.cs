/*
 * Exposes an RS232 serial port as a forward-only System.IO.Stream that also carries the port's
 * settings. The constructor stores defaults of 9600 baud, 8 data bits, no parity, one stop bit and
 * no flow control, then opens the port. Open turns the baud-rate enum into a number and builds a
 * new Rs232 handle from the stored fields. Reads and writes go straight to that handle. Setting
 * BaudRate closes and reopens the port, while the other setters only store their value for the
 * next Open.
 */
namespace Lormerio.IO
{
	using RS232;

	public class SerialStream : System.IO.Stream, ISerialSettings
	{
		// com port handle
		RS232.Rs232     m_handle;

		// com port settings
		int             m_port;
		BaudRate        m_baudrate;
		DataBits        m_databits;
		Parity          m_parity;
		StopBits        m_stopbits;
		FlowControl     m_flowControl;

		public SerialStream(int port)
		{
  		    // set port configuration
			m_port = port;
			m_baudrate = BaudRate._9600;
			m_databits = DataBits._8;
			m_parity = Parity.None;
			m_stopbits = StopBits._1;
			m_flowControl = FlowControl.None;

			// The port opens at once with the defaults above, so a new SerialStream is live before
			// any setting changes.
			Open();
		}

		void Open()
		{
		    // set baudrate
			int baudrate = 0;
			// Maps the enum to the number Rs232.Open takes, e.g. BaudRate._19200 gives 19200.
			switch(m_baudrate)
			{      
				case BaudRate._230400:  baudrate = 230400; break;
				case BaudRate._115200:  baudrate = 115200; break;
				case BaudRate._57600:   baudrate = 57600;  break;
				case BaudRate._38400:   baudrate = 38400;  break;
				case BaudRate._19200:   baudrate = 19200;  break;
				case BaudRate._9600:    baudrate = 9600;   break;
				case BaudRate._4800:    baudrate = 4800;   break;
				case BaudRate._2400:    baudrate = 2400;   break;
				case BaudRate._1200:    baudrate = 1200;   break;
				case BaudRate._600:     baudrate = 600;    break;
				case BaudRate._300:     baudrate = 300;    break;
			}

			// A fresh handle is made on every Open, which is how Close followed by Open rebuilds
			// the connection; FlowControl is not among the values passed.
			m_handle = new Rs232();
			m_handle.Timeout = 1000;
			m_handle.Open(m_port, baudrate, (int)m_databits, m_parity, m_stopbits, 4096);
		}

	    public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override void Flush() { }
		/// <summary>
		/// Length, Position and Seek report 0 because a port has no position, in line with CanSeek
		/// being false.
		/// </summary>
		public override long Length { get { return 0; } }
		public override long Position { get { return 0; } set { } }

		/// <summary>
		/// Bytes are copied into buffer from offset on.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// The handle reads up to count bytes into its own InputStream buffer from index 0 and
			// returns how many arrived; with offset 10 and 3 bytes read, buffer[10] to buffer[12]
			// are filled.
			int read = m_handle.Read(count);
			for(int i = 0; i < read; i++)
			    buffer[offset + i] = m_handle.InputStream[i];

			return read;
		}

		/// <summary>
		/// Sends count bytes of buffer from offset on.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			// The handle's Write takes a whole array, so the slice is copied first; offset 2 and
			// count 3 send buffer[2] to buffer[4].
			byte[] towrite = new byte[count];
			for(int i = 0; i < count; i++)
				towrite[i] = buffer[offset + i];
			m_handle.Write(towrite);
		}

		/// <summary>
		/// Returns the byte read, or -1 when none arrived.
		/// </summary>
		public override int ReadByte()
		{
			// -1 follows the Stream convention for no data.
			if (m_handle.Read(1) < 1)
				return -1;
			return m_handle.InputStream[0];
		}

		public override void WriteByte(byte val)
		{
			byte[] b = new byte[1];
			b[0] = val;
			m_handle.Write(b);
		}
		
		public void WriteString(string str)
		{
			m_handle.Write(str);
		}

		public override long Seek(long pos, System.IO.SeekOrigin origin)
		{
			return 0;
		}

		public override void SetLength(long len) { }
		
        public override void Close() 
		{ 
			// The null-conditional call lets Close run twice; clearing the field leaves Open to
			// create a new handle.
			m_handle?.Close();
			m_handle = null;
		}

		public BaudRate BaudRate
		{
    		get { return m_baudrate; }
			set
			{
				m_baudrate = value;

				// set baudrate
				int baudrate = 0;
				switch(m_baudrate)
				{      
					case BaudRate._230400:  baudrate = 230400; break;
					case BaudRate._115200:  baudrate = 115200; break;
					case BaudRate._57600:   baudrate = 57600;  break;
					case BaudRate._38400:   baudrate = 38400;  break;
					case BaudRate._19200:   baudrate = 19200;  break;
					case BaudRate._9600:    baudrate = 9600;   break;
					case BaudRate._4800:    baudrate = 4800;   break;
					case BaudRate._2400:    baudrate = 2400;   break;
					case BaudRate._1200:    baudrate = 1200;   break;
					case BaudRate._600:     baudrate = 600;    break;
					case BaudRate._300:     baudrate = 300;    break;
				}

				// The rate goes to the current handle before the reopen, where Open derives it
				// again from m_baudrate.
				m_handle.BaudRate = baudrate;

				// reset port
				Close();
				Open();
			}
		}
		public DataBits DataBits
		{
			get { return m_databits; }
			// DataBits, Parity and StopBits reach the port only at the next Open, which the
			// BaudRate setter triggers.
			set { m_databits = value; }
		}
		public Parity Parity
		{
			get { return m_parity; }
			set { m_parity = value; }
		}
		public StopBits StopBits
		{
			get { return m_stopbits; }
			set { m_stopbits = value; }
		}
		public FlowControl FlowControl
		{
			get { return m_flowControl; }
			set { m_flowControl = value; }
		}
        public SerialProtocol SerialProtocol
        {
            // Always reports RS232 and ignores assignments.
            get { return SerialProtocol.RS232; }
			set { }
        }
	}
}
