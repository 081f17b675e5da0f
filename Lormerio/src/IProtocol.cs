#region Namespaces

using System.IO;

#endregion

namespace Lormerio
{
	#region IProtocol Interface

	/// <summary>
	/// Interface for all protocol classes.
	/// </summary>
	public interface IProtocol
    {
		#region Properties
		/// <summary>
		/// Stream the protocol reads from and writes to; implementers own its lifetime only as far
		/// as they set it.
		/// </summary>
		System.IO.Stream   Port       { get; set; }
		#endregion
	}

	#endregion

}
