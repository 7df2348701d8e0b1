// Stand-in for the wcl Bluetooth library (not served): the lists it hands out (radios, devices,
// services), filled by the simulated radio.
using System.Collections.Generic;

namespace wcl
{
	public class SimulatedList<T>
	{
		private readonly List<T> m_items = new List<T>();

		public uint Count
		{
			get { return (uint)m_items.Count; }
		}

		public T this[uint index]
		{
			get { return m_items[(int)index]; }
		}

		internal void Clear()
		{
			m_items.Clear();
		}

		internal void Add(T item)
		{
			m_items.Add(item);
		}
	}
}
