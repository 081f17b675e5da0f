/*
 * Declares runtime entry points for creating and copying objects, strings and arrays, element
 * access, type checks and casts, boxing, exception flow, virtual function lookup, construction and
 * integer comparison. As shown, the class keeps no state. Each method either does nothing or
 * returns null, zero or false, whatever arguments it gets.
 */
using System;

namespace Lormerio
{
        /// <summary>
        /// The LxRuntime class provides support to the runtime system for compiled C# applications.  Calls to instances of LxRuntime for a compiled application represent operations at the IL level.
        /// </summary>
	public class LxRuntime
	{
		public object NewObject(int typeid, int size)
		{
			return null;
		}

		public void CopyObject(object source, object target)
		{
		}

		public object LoadObject(int typeid, object arg)
		{
			return null;
		}

		public void StoreObject(int typeid, object val, object arg)
		{

		}

		public string LoadString(string src)
		{
			return null;
		}

		public object[] NewArray(int scale, int typeid, int size)
		{
			return null;
		}

		public uint LoadArrayLength(object[] array)
		{
			return 0;
		}

		public object LoadArrayElement(int index, object[] array)
		{
			return null;
		}

		public uint LoadArrayElementAddress(int index, object[] array)
		{
			return 0;
		}

		public void StoreArrayElement(object arg, int index, object[] array)
		{	
		}

		public object IsInstance(int typeid, object obj)
		{
			return null;
		}

		public object CastClass(int typeid, object obj)
		{
			return null;
		}

		public object Box(int typeid, object arg)
		{
			return null;
		}

		public uint Unbox(object val)
		{
			return 0;
		}

		public void TryEnter(int typeid, uint catchaddress, ushort regBP, ushort regSP)
		{
		}

		public void EndFinally()
		{
		}

		public void Throw(Exception exception)
		{
		}

                public void Rethrow()
                {
                }

		public uint LoadVirtualFunction(uint map, object obj)
		{
			return 0;
		}

		public object Construct(ushort constructtoken)
		{
			return null;
		}

		/// <summary>
		/// Returns false for any pair of values, and CompareLT does the same, so neither comparison
		/// reports true here.
		/// </summary>
		public bool CompareGT(int param1, int param2)
		{
                        return false;
		}

		public bool CompareLT(int param1, int param2)
		{
			return false;
		}
	}
}
