/*
 * Holds a device's ports in a collection that is read-only to outside editors, filled by the owner
 * through Add and read by a typed index.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;

using Lormerio.Net;
using Lormerio.Platforms.CobOS;
using Lormerio.Platforms.CobOS.XPort;

#endregion

namespace Lormerio.Platforms.CobOS
{
	[
	Serializable,
	]
	public class PortCollection : ReadOnlyCollectionBase
	{
		#region Public Members

		[ IndexerName("Item") ]
		public Port this[int index]
		{
			get
			{
				// An out-of-range index throws from the inner list.
				return (Port)InnerList[index];
			}
		}

		public void Add(Port port)
		{
			InnerList.Add(port);
		}
		#endregion
	}
}
