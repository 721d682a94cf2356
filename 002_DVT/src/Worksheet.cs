/*
 * Names a worksheet and creates its Charts collection on first read, so ChartCollection never
 * returns null; assigning null just makes the next read create a new one.
 */
namespace DVT
{
	public class Worksheet
	{
		private Charts _ChartCollection; 

		public Worksheet()
		{
		}

		public string SheetName { get; set;}
		
		public Charts ChartCollection
		{ 
			get 
			{
				if (_ChartCollection == null )
				{
					_ChartCollection = new Charts();
				}
				
				return _ChartCollection;
			} 
			set
            { _ChartCollection = value; }
		}
	}
}
