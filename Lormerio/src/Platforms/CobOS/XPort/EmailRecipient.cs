/*
 * Holds one email address for an XPort device and shows it in a property grid, and
 * EmailRecipientCollection is an indexed, append-only list of them. Setting the address first
 * checks its length through the device and then flags record 5 as modified on that device, so each
 * recipient must be built with its device.
 */
using System;
using System.ComponentModel;

namespace Lormerio.Platforms.CobOS.XPort
{
	[Serializable]
	public class EmailRecipient : GlobalizedObject
	{
		#region Private Fields
		private XPortDevice m_device;
		#endregion

		#region Internal Fields
		internal string m_emailAddress;
		#endregion

		#region Constructors
		public EmailRecipient(XPortDevice device)
		{
			m_device = device;
		}
		#endregion

		#region Virtual Methods
		public override string ToString()
		{
			return m_emailAddress;
		}
		#endregion

		#region Properties
		[
		Category("Email"),
		Description("The email address to where the email is to be sent, up to 48 characters.")
		]
		public string EmailAddress
		{
			get { return m_emailAddress; }
			// The limit 49 rejects 49 or more characters, so 48 characters pass and 49 throw, and
			// in that case the old address is kept.
			set { m_device.ValidateStringLength(value, 49); m_emailAddress = value; m_device.m_modified5 = true; m_device.SetModified(5, "EmailAddress"); }
		}
		#endregion
	}

	[Serializable]
	public class EmailRecipientCollection : System.Collections.ReadOnlyCollectionBase
	{
		public EmailRecipient this[int index]
		{
			get
			{
				return (EmailRecipient)this.InnerList[index];
			}
		}

		public void Add(EmailRecipient item)
		{
			this.InnerList.Add(item);
		}
	}
}
