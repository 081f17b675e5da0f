namespace Lormerio.Net
{
	public static class Ping
	{
		/// <summary>True when the host answers an ICMP echo within a second; false for a silent or unknown host.</summary>
		public static bool IsHostReachable(string host)
		{
			try
			{
				using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
				{
					return ping.Send(host, 1000).Status == System.Net.NetworkInformation.IPStatus.Success;
				}
			}
			catch (System.Net.NetworkInformation.PingException)
			{
				return false;
			}
			catch (System.Net.Sockets.SocketException)
			{
				return false;
			}
		}
	}
}
