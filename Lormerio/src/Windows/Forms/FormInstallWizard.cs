/*
 * Shows a CobOS.Configuration, the given one or a new empty one, in a property grid that edits it
 * in place, with categories rewritten by GridDescriptor for this instance. Finish queues the
 * edited configuration as a TaskUpgrade for a CobOS device.
 */
namespace Lormerio.Windows.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Lormerio.Platforms;
	using CobOS = Lormerio.Platforms.CobOS;

	/// <summary>
	/// The Upgrade wizard: a property grid over the firmware and web pages to send to a device.
	/// </summary>
	public class FormInstallWizard : Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.Button buttonFinish;
		private System.Windows.Forms.Button buttonCancel;

		private TaskManager				m_worker;
		private Device					m_device;
		private CobOS.Configuration		m_configuration;

		/// <param name="finder">The finder that found the device</param>
		/// <param name="worker">The queue that runs the upgrade</param>
		/// <param name="device">The device to upgrade</param>
		/// <param name="configuration">The files to send, or null to start from none</param>
		public FormInstallWizard( DeviceFinder finder, TaskManager worker, Device device, CobOS.Configuration configuration )
		{
			InitializeComponent();

			m_worker = worker;
			m_device = device;
			m_configuration = ( configuration != null )? configuration: new CobOS.Configuration();
			label1.Text = "Files to send to " + device.Address + ":";
			// Must come before SelectedObject is set, so the grid's first look at the properties
			// already goes through GridProvider; it applies to this instance only, not to the
			// Configuration type.
			TypeDescriptor.AddProvider( new GridProvider( m_configuration ), m_configuration );
			propertyGrid1.SelectedObject = m_configuration;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.buttonFinish = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 16);
			this.label1.TabIndex = 0;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.HelpVisible = true;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(8, 28);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.propertyGrid1.Size = new System.Drawing.Size(376, 300);
			this.propertyGrid1.TabIndex = 1;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// buttonFinish
			// 
			this.buttonFinish.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonFinish.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonFinish.Location = new System.Drawing.Point(224, 336);
			this.buttonFinish.Name = "buttonFinish";
			this.buttonFinish.Size = new System.Drawing.Size(72, 23);
			this.buttonFinish.TabIndex = 2;
			this.buttonFinish.Text = "Finish";
			this.buttonFinish.Click += new System.EventHandler(this.buttonFinish_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(312, 336);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormInstallWizard
			// 
			this.AcceptButton = this.buttonFinish;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 368);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.propertyGrid1,
																		  this.buttonFinish,
																		  this.buttonCancel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormInstallWizard";
			this.ShowInTaskbar = false;
			this.Text = "Upgrade Device";
			this.ResumeLayout(false);
		}

		private void buttonFinish_Click(object sender, System.EventArgs e)
		{
			// Only CobOS devices take files; for any other device Finish just closes.
			if( m_device is CobOS.Device )
			{
				// The task holds the same object the grid edited, so it carries the values as they
				// stand at Finish; the button's DialogResult then closes the form.
				m_worker.AddTask( new TaskUpgrade( m_worker, (CobOS.Device)m_device, m_configuration ) );
			}
		}

		/// <summary>
		/// Mono's property grid leaves out a property named like its own category, as Firmware is,
		/// so the grid is given such categories with a space added, which looks the same.
		/// </summary>
		private class GridProvider : TypeDescriptionProvider
		{
			/// <summary>
			/// GetProvider runs before AddProvider registers this one, so the base is the provider
			/// already in effect, and every descriptor is still built from it.
			/// </summary>
			public GridProvider( object instance ) : base( TypeDescriptor.GetProvider( instance ) )
			{
			}

			public override ICustomTypeDescriptor GetTypeDescriptor( Type type, object instance )
			{
				return new GridDescriptor( base.GetTypeDescriptor( type, instance ) );
			}
		}

		private class GridDescriptor : CustomTypeDescriptor
		{
			public GridDescriptor( ICustomTypeDescriptor parent ) : base( parent )
			{
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				return GetProperties( null );
			}

			public override PropertyDescriptorCollection GetProperties( Attribute[] attributes )
			{
				PropertyDescriptorCollection properties = base.GetProperties( attributes );
				PropertyDescriptor[] list = new PropertyDescriptor[properties.Count];
				for( int i=0; i < list.Length; i++ )
				{
					PropertyDescriptor pd = properties[i];
					// Only an exact match is rewritten: a Firmware property in category "Firmware"
					// moves to "Firmware ", while any other property in that category keeps its
					// descriptor.
					list[i] = ( pd.Category != pd.Name )? pd:
						TypeDescriptor.CreateProperty( pd.ComponentType, pd, new CategoryAttribute( pd.Category + " " ) );
				}
				return new PropertyDescriptorCollection( list );
			}
		}
	} // FormInstallWizard

}
