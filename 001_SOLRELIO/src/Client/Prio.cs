/*
 * Wraps a reference-type value with an integer priority so it can be stored in a C5 priority
 * queue, which orders items through CompareTo. The priority is fixed at construction. The + and -
 * operators return a new wrapper around the same data with the shifted priority, leaving this one
 * unchanged. Handle holds the queue handle through which the entry can later be located in the
 * queue.
 */
using System;
using System.ComponentModel;
using C5;

namespace SOLRELIO.Client
{
	/// <summary>
	/// Adds a priority to any class D by implementing the priority queue handle interface ...
	/// </summary>
	public sealed class Prio<D> : IComparable<Prio<D>> where D : class
	{
		private IPriorityQueueHandle<Prio<D>> _Handle;
		public readonly D data;
		private readonly int _priority;

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;

			if (handler != null)
			{
				PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
				handler(this, e);
			}
		}

		#endregion

		public IPriorityQueueHandle<Prio<D>> Handle
		{
			get { return _Handle; }
			set
			{
				_Handle = value;
				this.OnPropertyChanged("Handle");
			}
		}

		/// <summary>
		/// Constructor ...
		/// </summary>
		/// <param name="data"></param>
		/// <param name="priority"></param>
		public Prio(D data, int priority)
		{
			this.data = data;
			this._priority = priority;
		}

		/// <summary>
		/// Compare that object by priority ...
		/// </summary>
		/// <param name="that"></param>
		public int CompareTo(Prio<D> that)
		{
			// Only priority is compared, so items with different data but equal priority compare
			// as 0.
			return _priority.CompareTo(that._priority);
		}

		/// <summary>
		/// Compare to object for equal priority ...
		/// </summary>
		/// <param name="that"></param>
		public Boolean Equals(Prio<D> that)
		{
			return _priority == that._priority;
		}

		public static Prio<D> operator +(Prio<D> tp, int delta)
		{
			return new Prio<D>(tp.data, tp._priority + delta);
		}

		public static Prio<D> operator -(Prio<D> tp, int delta)
		{
			return new Prio<D>(tp.data, tp._priority - delta);
		}

		public override string ToString()
		{
			// Example: data A with priority 3 prints as A[3].
			return String.Format("{0}[{1}]", data, _priority);
		}
	}
}
