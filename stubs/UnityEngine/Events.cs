// Stand-in for the engine's UnityEngine.Events: events that keep a list of listener delegates and call them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		/// <summary>
		/// Holds only listeners added from code; Unity events also call listeners saved with the
		/// scene, which do not exist here.
		/// </summary>
		protected List<Delegate> listeners = new List<Delegate>();

		protected void Add(Delegate d) { if (d != null) listeners.Add(d); }

		protected void Remove(Delegate d)
		{
			int i = listeners.FindIndex(x => x.Equals(d));
			if (i >= 0) listeners.RemoveAt(i);
		}

		public void RemoveAllListeners() { listeners.Clear(); }

		protected Delegate[] Snapshot() { return listeners.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke()
		{
			foreach (UnityAction a in Snapshot()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in Snapshot()) a(arg0);
		}
	}
}
