/*
 * Progress report for one transferred item: its name, its write status, the estimated remaining
 * and elapsed times as DateTime values built from tick counts, and the whole percentage finished
 * so far.
 */
using System;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
	public class TransferEventArgs : EventArgs
	{
		public string ItemName { get; set; }

		public StatusCode StatusCode { get; set; }

		public DateTime RemainingTime { get; set; }

		public DateTime ElapsedTime { get; set; }

		public int PrecentCompleted { get; set; }

		/// <summary>
		/// The constructor does not set this, so it stays null unless assigned.
		/// </summary>
		public string ItemLabel { get; set; }

		public TransferEventArgs(string itemName, StatusCode statusCode, DateTime remainingTme, DateTime elapsedTime,
								 int precentCompleted)
		{
			ItemName = itemName;
			StatusCode = statusCode;
			RemainingTime = remainingTme;
			ElapsedTime = elapsedTime;
			PrecentCompleted = precentCompleted;
		}
	}
}
