/*
 * Wraps a named device as a Stream that reports itself readable and writable but not seekable; as
 * shown, the device name and IOControl calls are accepted without effect, and reads return no
 * data.
 */
using System;
using System.IO;

namespace Lormerio
{
	namespace IO
	{
		public class DeviceStream : System.IO.Stream
		{
			public DeviceStream( String DeviceName )
			{
			}

			public void IOControl(
				int Code,
				byte[] Buffer
				)
			{
			}

			public override bool CanRead
			{
				get
				{
					return (true);
				}
			}

			public override bool CanSeek
			{
				get
				{
					return (false);
				}
			}

			public override bool CanWrite
			{
				get
				{
					return (true);
				}
			}

			public override long Length
			{
				get
				{
					return 0;
				}
			}

			public override void Flush()
			{
			}

			public override long Position
			{
				get
				{
					return 0;
				}
				set
				{
				}
			}
   
			/// <summary>
			/// A return of 0 tells Stream callers that the end of the stream has been reached, so
			/// their read loops stop at once.
			/// </summary>
			public override int Read(byte[] buffer, int offset, int len)
			{
  
				return 0;
			}

			public override void Write(byte[] buffer, int offset, int len)
			{
			}

			public override long Seek(long pos, SeekOrigin origin)
			{
     
				return 0;
			}

			public override void SetLength(long len)
			{
			}
     
			public override void Close()
			{
			}

			public override int ReadByte()
			{
  
				return 0;
			}

			public override void WriteByte(byte val)
			{
			}
		} // class DeviceStream
	} //namespace IO
} // namespace Lormerio
