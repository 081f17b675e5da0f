/*
 * Supplies property-grid metadata for the model classes by implementing ICustomTypeDescriptor.
 * Most members forward to TypeDescriptor, while the property lists are rewrapped so that a
 * subclass can make individual properties read-only by overriding IsPropertyEnabled.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Lormerio.Platforms
{
	public class GlobalizedObject : ICustomTypeDescriptor
	{
		#region Virtual Methods
		public virtual bool IsPropertyEnabled(PropertyDescriptor pd)
		{
			return true;
		}
		#endregion

		#region ICustomTypeDescriptor Implementation
		public TypeConverter GetConverter()
		{return TypeDescriptor.GetConverter(this, true);}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{return TypeDescriptor.GetEvents(this, attributes, true);}

		public EventDescriptorCollection GetEvents()
		{return TypeDescriptor.GetEvents(this, true);}

		public String GetComponentName()
		{return TypeDescriptor.GetComponentName(this, true);}

		/// <summary>
		/// Returns this object, so editors read and write properties on it directly.
		/// </summary>
		public Object GetPropertyOwner(PropertyDescriptor pd)
		{return this;}

		public AttributeCollection GetAttributes()
		{return TypeDescriptor.GetAttributes(this, true);}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{return GetBrowsablePropertyDescriptors(TypeDescriptor.GetProperties(this, attributes, true));}

		public PropertyDescriptorCollection GetProperties()
		{return GetBrowsablePropertyDescriptors(TypeDescriptor.GetProperties(this, true));}

		public Object GetEditor(Type editorBaseType)
		{return TypeDescriptor.GetEditor(this, editorBaseType, true);}

		public PropertyDescriptor GetDefaultProperty()
		{ return TypeDescriptor.GetDefaultProperty(this, true); }

		public EventDescriptor GetDefaultEvent()
		{ return TypeDescriptor.GetDefaultEvent(this, true); }

		public String GetClassName()
		{ return TypeDescriptor.GetClassName(this, true); }
		#endregion

		#region Helper Methods
		/// <summary>
		/// Keeps every descriptor, wraps each one in a CustomPropertyDescriptor and sets its
		/// read-only flag from IsPropertyEnabled. The base method returns true, so nothing is
		/// read-only unless a subclass overrides it.
		/// </summary>
		public PropertyDescriptorCollection GetBrowsablePropertyDescriptors(PropertyDescriptorCollection oldprops)
		{
			PropertyDescriptorCollection newprops = new PropertyDescriptorCollection(null);
			System.Collections.IEnumerator e = oldprops.GetEnumerator();
			while (e.MoveNext()) 
			{
				PropertyDescriptor pd = (PropertyDescriptor)e.Current;
				CustomPropertyDescriptor pdNew = new CustomPropertyDescriptor(pd);
				pdNew.m_readonly = !(this.IsPropertyEnabled(pd));
				newprops.Add(pdNew);
			}
			return newprops;
		}
		#endregion
	}
}
