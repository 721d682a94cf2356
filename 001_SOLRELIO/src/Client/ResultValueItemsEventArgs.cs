/*
 * Event arguments that carry a ReadResponse unchanged to handlers; the response is fixed at
 * construction.
 */
using System;

namespace SOLRELIO.Client
{
	public class ResultValueItemsEventArgs : EventArgs
	{
		private readonly ReadResponse _Response;

		public ReadResponse Response
		{
			get { return _Response; }
		}

		public ResultValueItemsEventArgs(ReadResponse response)
		{
			_Response = response;
		}
	}
}
