namespace Lormerio.Platforms
{
	using System;
	using System.Collections;
	using System.Net;
	using System.Net.Sockets;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Resources;

	/// <summary>
	/// Extends the collection editor functionality to better handle changes.
	/// </summary>
	public class EnhancedCollectionEditor : CollectionEditor
	{
		public EnhancedCollectionEditor(Type type) : base(type)
		{
		}

		/// <summary>
		/// Refreshes the grid after each edit so that values derived from the changed property
		/// redisplay.
		/// </summary>
		public void OnPropertyValueChanged(Object s, PropertyValueChangedEventArgs e)
		{
			System.Windows.Forms.PropertyGrid grid = (System.Windows.Forms.PropertyGrid)s;			
			grid.Refresh();
		} //OnPropertyValueChanges

		protected override System.ComponentModel.Design.CollectionEditor.CollectionForm CreateCollectionForm()
		{
			CollectionEditor.CollectionForm form = base.CreateCollectionForm();
			System.Type myType = form.GetType();

			// Reaches the form's private "propertyBrowser" field by reflection; if the field is
			// missing the form is returned unchanged.
			System.Reflection.FieldInfo fi = myType.GetField("propertyBrowser", System.Reflection.BindingFlags.Instance | 
									System.Reflection.BindingFlags.NonPublic);
			if (fi != null) {
				/*Adding functionality to OnPropertyValueChanged*/
				System.Windows.Forms.PropertyGrid myPropertyGrid = 
					(System.Windows.Forms.PropertyGrid)fi.GetValue(form);
				if (myPropertyGrid != null) 
				{
					myPropertyGrid.HelpVisible = true;
					myPropertyGrid.PropertyValueChanged += 
						new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
				}
			} //if

			return form;
		} //CreateCollectionForm
	} //EnhancedCollectionEditor

	/// <summary>
	/// Provide access to a property descriptor unattached to a type, for non-serialized properties.
	/// </summary>
	internal class CustomPropertyDescriptor : PropertyDescriptor
	{
		internal System.ComponentModel.PropertyDescriptor m_pd;
		internal bool m_readonly;

		public CustomPropertyDescriptor(System.ComponentModel.PropertyDescriptor pd) 
			: base(pd)
		{
			m_pd = pd;
			m_readonly = false;
		}

		/// <summary>
		/// "Address" becomes "IP Address"; otherwise a space goes after each lowercase letter
		/// followed by a non-lowercase one, e.g. "SubnetMask" -&gt; "Subnet Mask". The last
		/// character is never a split point.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				string name = m_pd.DisplayName;

				if(name == "Address")
					return "IP Address";

				// make human readable
				for(int i = 1; i < name.Length - 1; i++)
				{
					char c = name[i];
					char n = name[i + 1];
					if(c >= 'a' && c <= 'z')
					{
						if(n < 'a' || n > 'z')
						{
							name = name.Substring(0, i + 1) + " " + name.Substring(i + 1, name.Length - i - 1);
							// Skips over the inserted space.
							i++;
						}
					}
				}
				return name;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				// m_readonly can force read-only even when the wrapped property is writable.
				if(this.m_readonly)
					return true;

				return m_pd.IsReadOnly;
			}
		}
		public override bool CanResetValue(object component) { return m_pd.CanResetValue(component); }
		public override Type ComponentType { get { return m_pd.ComponentType; } }
		public override object GetValue(object component) { return m_pd.GetValue(component); }
		public override Type PropertyType { get { return m_pd.PropertyType; } }
		public override void ResetValue(object component) { m_pd.ResetValue(component); }
		public override void SetValue(object component, object value) { m_pd.SetValue(component, value); }
		public override bool ShouldSerializeValue(object component) { return m_pd.ShouldSerializeValue(component); }

		public override TypeConverter Converter { get { return m_pd.Converter; } }
	}

	/// <summary>
	/// Data Type for holding Firmware version and add a type editor
	/// for upgrade selection.
	/// </summary>
	public class FirmwareVersion
	{
	    internal string m_upgradePath;
		internal string m_firmwareVersion;

		/// <summary>
		/// Create a FirmwareVersion object.
		/// </summary>
		/// <param name="versionNumber">The version this object represents</param>
		public FirmwareVersion(string versionNumber)
		{
			m_firmwareVersion = versionNumber;
		}

		/// <summary>
		/// Get a user-readable string.
		/// </summary>
		/// <returns>The firmware version or upgrading status message</returns>
		public override string ToString() 
		{ 
			if(m_upgradePath != null)
				return "Upgrading...";
			return m_firmwareVersion; 
		}

		public string UpgradePath { get { return m_upgradePath; } set { m_upgradePath = value; } }
	}

	#region Firmware Interface Types


	/// <summary>
	/// Firmware Identifiers (addressed by platforms)
	/// </summary>
	public class FirmwareType
	{
		private string m_ID;
		private string m_name;

		public FirmwareType(string ID)
		{
			m_ID = ID;
		}

		public FirmwareType(string ID, string name)
		{
			m_ID = ID;
			m_name = name;
		}
		public override string ToString() 
		{ 
			return m_ID; 
		}
		/// <summary>
		/// Hash follows the ID, as Equals does.
		/// </summary>
		public override int GetHashCode() { return m_ID != null ? m_ID.GetHashCode() : 0; }

		/// <summary>
		/// Throws if otherObj is not a FirmwareType; a null otherObj throws as well.
		/// </summary>
		public override bool Equals(object otherObj)
		{
			return ((FirmwareType)otherObj).m_ID == m_ID;
		}

		public string ID { get { return m_ID; } }
		public string Name { get { return m_name; } }
	}

	/// <summary>
	/// A list of firmware types.
	/// </summary>
	internal class FirmwareTypeList : CollectionBase
	{
		public FirmwareType Item(int index)
		{
			return (FirmwareType)InnerList[index];
		}

		/// <summary>
		/// Linear search by exact, case-sensitive ID; returns null when not found.
		/// </summary>
		public FirmwareType Item(string ID)
		{
			for(int i = 0; i < Count; i++)
            {
				if(Item(i).ID.Equals(ID))
					return Item(i);
            }

			return null;
		}

		public int Add(FirmwareType type)
		{
			return InnerList.Add(type);
		}
	}
	#endregion


	#region Data Types and Editors
	// various data type converters and editors
	internal class IPAddressTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			if(sourceType == typeof(String)) 
				return true;
			return false;
		}

		/// <summary>
		/// Throws FormatException for text that is not an address.
		/// </summary>
		public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object val) 
		{
			return IPAddress.Parse((String)val);
		}
	}

	internal class FirmwareVersionTypeEditor : UITypeEditor
	{
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Specify that we want to display the modal dialog for our type configurer.
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// A cancelled dialog returns the original value, so nothing changes; otherwise a new
		/// version object carries the chosen path, and its non-null path reads as "Upgrading...".
		/// </summary>
		public override Object EditValue(ITypeDescriptorContext context, IServiceProvider serviceProvider, Object val)
		{
			FirmwareVersion ver = (FirmwareVersion)val;

			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Title = "Upgrade Firmware";
			ofd.DefaultExt = "rom";
            ofd.Filter = "Firmware Images (*.rom)|*.rom";

			DialogResult result = ofd.ShowDialog();

            if (result != DialogResult.OK)
				return val;

			FirmwareVersion newVer = new FirmwareVersion("Upgrading...");
			newVer.UpgradePath = ofd.FileName;

			return newVer;
		}
	}
    #endregion

	public class PortClient
	{
		public Socket m_socket;
        public IPEndPoint m_localEP;
        public EndPoint m_remoteEP;
		public byte[] m_buffer;
		public System.Collections.ArrayList m_devices;

		public PortClient()
		{
			// Fixed 1024-byte receive buffer.
			m_buffer = new byte[1024];
			m_devices = new ArrayList();
		}
	}

	#region EventArgs Classes

    public class StatusEventArgs : EventArgs
    {
        public string Status;

        public int IconIndex;

        public bool ShowProgress;

        public StatusEventArgs(string status, int icon, bool showProgress)
        {
            this.Status = status;
            this.IconIndex = icon;
            this.ShowProgress = showProgress;
        }
    }

    public class ProgressEventArgs : EventArgs
    {
        public int Step;
        public int Max;

        public ProgressEventArgs(int step, int max)
        {
            this.Step = step;
            this.Max = max;
        }
    }
	#endregion


	/// <summary>
	/// Provides info about network interfaces.
	/// </summary>
	public class NetworkInterface : GlobalizedObject
	{
		public int m_index;
		public string m_description;
		public IPAddress m_ipAddress;
		public IPAddress m_subnetMask;

		/// <summary>
		/// Used to provide a fancy label for the DeviceEditor
		/// </summary>
		/// <returns>A displayable name for the interface</returns>
		public override string ToString() 
		{ 
			// For example index 2 and "Ethernet" display as "#2: Ethernet".
			return "#" + m_index.ToString() + ": " + m_description; 
		}

        /// <summary>
        /// Local adapter IP address.
        /// </summary>
		public IPAddress Address { get { return m_ipAddress; } }

         /// <summary>
        /// Local adapter subnet mask.
        /// </summary>
		public IPAddress Subnet { get { return m_subnetMask; } }

        /// <summary>
        /// Local adapter description.
        /// </summary>
		public string Description { get { return m_description; } }
    }
}
