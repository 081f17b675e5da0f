// Stand-in for the outside RS232 serial port library: only the members that Lormerio.IO.SerialStream
// calls, over the port's device file. Mono's SerialPort cannot open a pty, so the port is read and
// written as a file. Port n opens the path given by the RS232_PORT_PATH setting (an environment
// variable; "{0}" stands for n), else /dev/ttyS(n-1). Baud rate, data bits, parity and stop bits are
// kept but not applied: a pty has no line settings.
using System;
using System.IO;
using System.Text;
using Lormerio.IO;

namespace RS232
{
	public class Rs232
	{
		FileStream m_stream;
		// Writes go through a stream of their own: under Mono, a write on the stream that was
		// read sends the bytes just read again.
		FileStream m_output;
		IAsyncResult m_pending;
		byte[] m_buffer;

		/// <summary>Read timeout in milliseconds.</summary>
		public int Timeout { get; set; }

		public int BaudRate { get; set; }

		/// <summary>The bytes of the last Read.</summary>
		public byte[] InputStream { get; private set; }

		public void Open(int port, int baudRate, int dataBits, Parity parity, StopBits stopBits, int bufferSize)
		{
			string format = Environment.GetEnvironmentVariable("RS232_PORT_PATH");
			string path = format != null ? string.Format(format, port) : "/dev/ttyS" + (port - 1);
			BaudRate = baudRate;
			m_stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1, true);
			m_output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
			InputStream = new byte[bufferSize];
		}

		/// <summary>
		/// Reads up to count bytes into InputStream; throws TimeoutException when none arrive in
		/// Timeout. A read that timed out stays pending and delivers to the next call.
		/// </summary>
		public int Read(int count)
		{
			if (m_pending == null)
			{
				m_buffer = new byte[count];
				m_pending = m_stream.BeginRead(m_buffer, 0, count, null, null);
			}
			if (!m_pending.AsyncWaitHandle.WaitOne(Timeout))
				throw new TimeoutException("No data arrived on the serial port.");
			int read = m_stream.EndRead(m_pending);
			m_pending = null;
			Array.Copy(m_buffer, InputStream, read);
			return read;
		}

		public void Write(byte[] data)
		{
			m_output.Write(data, 0, data.Length);
			m_output.Flush();
		}

		public void Write(string text)
		{
			Write(Encoding.ASCII.GetBytes(text));
		}

		public void Close()
		{
			m_output.Close();
			m_stream.Close();
		}
	}
}
