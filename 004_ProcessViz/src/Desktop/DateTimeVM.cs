/*
 * Backs a dialog that sets the visible time range of the Document resolved from the container
 * under the name "Document". The start and end dates begin at the document's current visible
 * range. DateSet checks them against the document's data limits, publishes the new range, writes
 * it into the document and closes the view. DefaultDateSet restores the document's fixed zoom
 * range, and any rejected choice is also reset to that range.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using SciChart.Data.Model;
using System;
using System.Globalization;
using System.Windows;
using DVT;
using ProcessViz.Infrastructure;
using SOLRELIO.Localization;

namespace ProcessViz.Desktop
{
	public class DateTimeVM : BaseViewModel
	{
		#region Private Members
		private Document _DocumentModel;
		private readonly IResourceProvider _ResourceProvider;
		private DateTime _StartDate;
		private DateTime _EndDate;
		private readonly IView _View;
		private DateTimeControlLocalization _DateTimeLocalize;
		private CultureInfo _CurrentCultureInfo;
		#endregion
		#region Public Members
		public RelayCommand DateSet { get; private set; }
		public RelayCommand DefaultDateSet { get; private set; }
		public DateTimeControlLocalization DateTimeLocalize
		{
			get
			{
				return _DateTimeLocalize;
			}
			set
			{
				_DateTimeLocalize = value;
				OnPropertyChanged("DateTimeLocalize");
			}
		}
		public CultureInfo CurrentCultureInfo
		{
			get
			{
				return _CurrentCultureInfo;
			}
			set
			{
				_CurrentCultureInfo = value;
				OnPropertyChanged("CurrentCultureInfo");
			}
		}


		public Document DocumentModel
		{
			get
			{
				return _DocumentModel;
			}
			set
			{
				_DocumentModel = value;
				OnPropertyChanged("DocumentModel");
			}
		}

        public DateTime StartDate
        {
            get
            {
                return _StartDate;
            }

            set
            {
                _StartDate = value;
                OnPropertyChanged("StartDate");
            }
        }

		public DateTime EndDate
		{
			get
			{
				return _EndDate;
			}

			set
			{
				_EndDate = value;
				OnPropertyChanged("EndDate");
			}
		}

		protected IUnityContainer Container { get; set; }
		public IEventAggregator Eventaggregator { get; set; }
		#endregion

		#region Constructor
		public DateTimeVM(IUnityContainer container, IEventAggregator eventAggregator, IView view)
		{
			Container = container;
			Eventaggregator = eventAggregator;
			DocumentModel = Container.Resolve<Document>("Document");
            _ResourceProvider = Container.Resolve<ResourceProvider>();
			_View = view;


			DateSet = new RelayCommand((obj) =>
			{
				SetDateTime();
			});
			DefaultDateSet = new RelayCommand((obj) =>
			{
				SetDefaultDateTime();
			});

			// The fields are set directly, without change notification, so the pickers start at
			// the range currently shown.
			_StartDate = DocumentModel.VisibleRangeMin;
			_EndDate = DocumentModel.VisibleRangeMax;

			DateTimeLocalize = new DateTimeControlLocalization(_ResourceProvider);
		}
		#endregion Constructor

		#region Public Members
		/// <summary>
		/// Method to update the Date & Time in Document
		/// </summary>
		public void SetDateTime()
		{
			if (DocumentModel == null)
				return;

			// The checks run in order. A start before the earliest data, or an end before the
			// start, gives the earliest-time warning: with DateTimeMin 08:00, a start of 07:30
			// fails here and both dates are reset.
			if ((StartDate < DocumentModel.DateTimeMin) || (EndDate < StartDate))
			{
				DVTMessageBox.Show(_ResourceProvider.GetString("EarliestTimeSelection"),
									_ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK,
									MessageBoxImage.Warning);
                SetDefaultDateTime();
				return;
			}

			// With DateTimeMax 18:00, a start of 09:00 and an end of 19:00 pass the first check
			// but fail here.
			if ((EndDate > DocumentModel.DateTimeMax) || (StartDate > EndDate))
			{
				DVTMessageBox.Show(_ResourceProvider.GetString("LatestTimeSelection"),
									_ResourceProvider.GetString("Title"), DVTMessageBoxButtons.OK,
									MessageBoxImage.Warning);
                SetDefaultDateTime();
				return;
			}

			// Subscribers receive the range first. The document is then marked as manually ranged
			// on both ends, and its visible limits are updated.
			Eventaggregator.GetEvent<DateTimeResSetPropertyEvent>().Publish(new DateRange(StartDate, EndDate));
			DocumentModel.IsMinRangeSetManually = true;
			DocumentModel.IsMaxRangeSetManually = true;
			DocumentModel.VisibleRangeMax = EndDate;
			DocumentModel.VisibleRangeMin = StartDate;
			
			if (_View != null)
			{
				_View.WindowClose();
			}
		}

        /// <summary>
        /// Resets the document's visible range to its fixed zoom range and copies it back through
        /// the properties, so bound controls see the change. A null document leaves everything
        /// unchanged.
        /// </summary>
        public void SetDefaultDateTime()
        {
			if (DocumentModel == null)
				return;

			DocumentModel.VisibleRangeMax = DocumentModel.FixedMaxZoomRange;
			DocumentModel.VisibleRangeMin = DocumentModel.FixedMinZoomRange;

			StartDate = DocumentModel.VisibleRangeMin;
			EndDate = DocumentModel.VisibleRangeMax;
		}
		#endregion
	}
}
