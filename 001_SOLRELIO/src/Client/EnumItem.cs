/*
 * One named choice in an enumeration, holding a value, display text, visibility and a flag marking
 * the current choice, with change notifications from SOLRELIOBase. Identity rests on Name alone:
 * Equals, GetHashCode and CompareTo all compare names and ignore value and text. Two items with
 * the same name therefore count as one in hashed collections.
 */
using System;
using SOLRELIO.Common;
using SOLRELIO.Core;

namespace SOLRELIO.Client
{
	public class EnumItem : SOLRELIOBase, IComparable
	{
		private string name;

		protected object value;

		private string text;

		private bool _Visible = true;

		public EnumItem()
		{
			this.CurrentItem = false;
		}

		public EnumItem(string name, object value)
		{
			this.Name = name;
			this.Value = value;
			this.CurrentItem = false;
		}

		public EnumItem(string name, object value, string text)
			: this(name, value)
		{
			this.Text = text;
			this.CurrentItem = false;
		}

		public string Name
		{
			get { return this.name; }
			set
			{
				this.name = value;
				this.OnPropertyChanged("Name");
			}
		}

		public object Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				this.OnPropertyChanged("Value");
			}
		}

		public string Text
		{
			get { return this.text; }
			set
			{
				this.text = value;
				this.OnPropertyChanged("Text");
			}
		}

		/// <summary>
		/// property that defines if the item is the current one or not
		/// </summary>
		public bool CurrentItem { get; set; }

		public bool Visible
		{
			get { return _Visible; }
			set
			{
				_Visible = value;
				this.OnPropertyChanged("Visible");
			}
		}

		public EnumItemDefinition EnumItemDefinition { get; set; }

		/// <summary>
		/// Tell if this other object is like this one ?
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			var that = obj as EnumItem;
			if (that == null)
			{
				return false;
			}

			if (that.Name == this.Name)
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Throws NullReferenceException when Name is null, so an item must be named before it
			// goes into a hashed collection.
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			// Returns the display text, which is null for items built without it.
			return this.Text;
		}

		/// <summary>
		/// Compares this EnumItem with an other object.
		/// </summary>
		/// <param name="obj">The other object.</param>
		/// <returns>0 if both are EnumItems with identic names, otherwise -1.</returns>		
		public int CompareTo(object obj)
		{
			// Gives only 0 for equal names and -1 otherwise, never a positive value, so the result
			// reports name equality rather than an order.
			if (obj == null)
			{
				return -1;
			}

			if (obj is EnumItem)
			{
				var that = obj as EnumItem;
				if (this.Name == that.Name)
				{
					return 0;
				}

				return -1;
			}

			return -1;
		}

		#region IDisposable

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				// Drops the reference to the definition; the definition itself is not disposed.
				this.EnumItemDefinition = null;
			}

			base.Dispose( disposing );
		}
		#endregion
	}
}
