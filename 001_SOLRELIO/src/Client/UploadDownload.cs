/*
 * Item types exchanged between device reads and writes during a configuration transfer. An
 * UploadDownloadItem names a parameter and may carry its value. It also records whether the
 * parameter is indexed, its index type, the group name and the list of indexed element names with
 * their positions. UploadDownloadResultItem adds a status code that defaults to Good, and the
 * collection classes are plain lists of these items.
 */
using System.Collections.Generic;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
	/// <summary>
	/// Pairs an element name with its position within an indexed group; both are fixed at
	/// construction.
	/// </summary>
	public class IndexedItem
	{
		private readonly string _itemName;
		private readonly int _index;

		public string ItemName
		{
			get { return _itemName; }
		}

		public int Index
		{
			get { return _index; }
		}

		public IndexedItem(string itemName, int index)
		{
			_itemName = itemName;
			_index = index;
		}
	}

	public class IndexItemCollection : List<IndexedItem>
	{
		public IndexItemCollection()
		{
		}
	}

	public class UploadDownloadItem
	{
		private string _itemName;
		private object _value;
        //Indexed variable
        private bool _isIndexed;
        //0 or single,otherwise it is IndexArray
        private IndexType _indexType;
		//index itms are group as defined in adk
        private IndexItemCollection _indexItemList;
        //group variable name of index elements
        private string _indexItemName;

		public string ItemName
		{
			get { return _itemName; }
			set { _itemName = value; }
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

        public bool IsIndexed
        {
            get{return _isIndexed;}
            set{_isIndexed = value;}
        }

        public IndexType IndexType
        {
            get{return _indexType;}
            set{_indexType = value;}
        }

        public IndexItemCollection IndexItemList
        {
            get {return _indexItemList;}
            set {_indexItemList = value;}
        }

        public string IndexItemName
        {
            get{return _indexItemName;}
            set{_indexItemName = value;}
        }

		/// <summary>
		/// Every constructor creates an empty IndexItemList, so a new item never has a null list
		/// until one is assigned.
		/// </summary>
		public UploadDownloadItem()
		{
			_indexItemList = new IndexItemCollection();
		}

		public UploadDownloadItem(string itemName)
		{
			_itemName = itemName;
			_indexItemList = new IndexItemCollection();
		}

		public UploadDownloadItem(string itemName, object value)
		{
			_itemName = itemName;
			_value = value;
			_indexItemList = new IndexItemCollection();
		}
	}

	public class UploadDownloadResultItem : UploadDownloadItem
	{
		public StatusCode Statuscode { get; set; }

		public UploadDownloadResultItem()
		{
			// Results start Good unless the four-argument constructor is used; the transfer loop
			// writes only results whose status is good.
			Statuscode = StatusCode.Good;
		}

		public UploadDownloadResultItem(string itemName)
			: base(itemName)
		{
			Statuscode = StatusCode.Good;
		}

		public UploadDownloadResultItem(string itemName, object value)
			: base(itemName, value)
		{
			Statuscode = StatusCode.Good;
		}

		public UploadDownloadResultItem(string itemName, object value, StatusCode statusCode)
			: base(itemName, value)
		{
			this.Statuscode = statusCode;
		}
	}

	public class UploadDownloadItemCollection : List<UploadDownloadItem>
	{
		public UploadDownloadItemCollection()
		{
		}
	}

	public class UploadDownloadResultItemCollection : List<UploadDownloadResultItem>
	{
		public UploadDownloadResultItemCollection()
		{
		}
	}
}
