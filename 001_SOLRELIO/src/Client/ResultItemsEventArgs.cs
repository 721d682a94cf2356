/*
 * Immutable event arguments carrying the same three parts a WriteResponse holds: overall status,
 * per-item results and diagnostic information. All three are fixed at construction and exposed
 * read-only, and the class does not derive from EventArgs.
 */
using SOLRELIO.Common;
using SOLRELIO.Data;

namespace SOLRELIO.Client
{
	public class ResultItemsEventArgs
	{
		private readonly StatusCode _StatusCode;
		private readonly ItemResultCollection _itemResultCollection;
		private readonly DiagnosticInfoCollection _diagnosticInfoColleciton;

		public StatusCode StatusCode
		{
			get { return _StatusCode; }
		}

		public ItemResultCollection ItemResultCollection
		{
			get { return _itemResultCollection; }
		}

		public DiagnosticInfoCollection DiagnosticInfoColleciton
		{
			get { return _diagnosticInfoColleciton; }
		}

		public ResultItemsEventArgs(StatusCode statusCode, ItemResultCollection results, DiagnosticInfoCollection diagnosticInfoColleciton)
		{
			_StatusCode = statusCode;
			_itemResultCollection = results;
			_diagnosticInfoColleciton = diagnosticInfoColleciton;
		}
	}
}
