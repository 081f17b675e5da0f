namespace Lormerio
{
	namespace IO
	{
		/// <summary>
		/// Controls a numbered LED device, e.g. number 3 opens "LED3"; setting State sends a
		/// two-byte IOControl buffer whose first byte is 1 for on, 0 for off.
		/// </summary>
		public class LED : DeviceStream
		{
			int m_led;
			bool m_state;

			public LED(int number) : base("LED"+number.ToString())
			{
				m_led=number;
			}
			public bool State
			{
				get
				{
					return m_state;
				}
				set
				{
					m_state=value;
					byte[] state=new byte[2];
					if (m_state )
						state[0]=1;
					else
						state[0]=0;
					state[1]=0;
					this.IOControl(404, state);
				}
			}
				
		}
	}
}
