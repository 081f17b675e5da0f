using System.Collections;

namespace Lormerio.Windows.Forms
{
	/// <summary>Lets forms find one another by name.</summary>
	public static class Mediator
	{
		static Hashtable m_objects = new Hashtable();

		public static void Add(string name, object obj)
		{
			m_objects[name] = obj;
		}
	}
}
