/*
 * Keeps installation items in the order they are added, with a typed indexer and Add over
 * CollectionBase's untyped list; Installation.Save writes the items in this same order.
 */
using System;
using System.Collections;
using Lormerio;

namespace Lormerio.Installer
{
	/// <include file='Documentation.xml' path='Lormerio/InstallationItemCollection/Class/*'/>
	[Serializable]
	public class InstallationItemCollection : CollectionBase
	{
		/// <include file='Documentation.xml' path='Lormerio/InstallationItemCollection/Item/*'/>
		public InstallationItem this[int index]
		{
			get { return (InstallationItem)InnerList[index];}
		}

		/// <include file='Documentation.xml' path='Lormerio/InstallationItemCollection/Add/*'/>
		public void Add(InstallationItem item)
		{
			InnerList.Add(item);
		}
	}
}
