/*
 * Holds in-memory measurement records. Each DataPoint pairs a time and elapsed seconds with total
 * flow and room pressure, plus a dictionary of GaugeReading objects keyed by int. GaugeReading is
 * a change-notifying model: its setters store a value and raise PropertyChanged under the
 * property's name, so bound views can refresh. DataPointsRepository fills a private
 * ObservableCollection with eight fixed sample points when it is constructed, and TestData is a
 * plain list type for DataPoint. Nothing here computes readings; values arrive only through the
 * property setters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CommonCalcApp.Calculations
{
    /// <summary>
    /// Adds nothing to List&lt;DataPoint&gt;; it only gives a list of points a named type.
    /// </summary>
    public class TestData : List<DataPoint>
    {
        public TestData()
        {
        }
    }

    /// <summary>
    /// Builds its sample data once, in the constructor, so each new instance gets its own fresh
    /// collection of the same eight points.
    /// </summary>
    public class DataPointsRepository
    {
        ObservableCollection<DataPoint> _dataPointsInfo;

        public DataPointsRepository()
        {
            InitializeData();
        }

        void InitializeData()
        {
            _dataPointsInfo = new ObservableCollection<DataPoint>();
            // Sample points are one second apart, and SecondsFromStart equals the seconds field of
            // TimeStamp (10:01:01 gives 1). None of them fills Gauges, so each keeps the empty
            // dictionary created by the DataPoint constructor.
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 99.2f, RoomPressure = 10.2f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 01), SecondsFromStart = 1 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 60.1f, RoomPressure = 14.2f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 02), SecondsFromStart = 2 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 65.9f, RoomPressure = 30.1f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 03), SecondsFromStart = 3 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 99.2f, RoomPressure = 10.2f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 04), SecondsFromStart = 4 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 23.7f, RoomPressure = 8.2f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 05), SecondsFromStart = 5 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 44.6f, RoomPressure = 12.1f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 06), SecondsFromStart = 6 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 33.4f, RoomPressure = 11.9f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 07), SecondsFromStart = 7 });
            _dataPointsInfo.Add(new DataPoint { TotalFlow = 47.9f, RoomPressure = 9.8f, TimeStamp = new DateTime(2009, 07, 30, 10, 01, 08), SecondsFromStart = 8 });
        }
    }

    public class DataPoint
    {
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Elapsed time is kept beside TimeStamp, but nothing here derives one from the other, so
        /// callers must keep the two consistent.
        /// </summary>
        public double SecondsFromStart { get; set; }
        public float TotalFlow { get; set; }

        public float RoomPressure { get; set; }

        public Dictionary<int,GaugeReading> Gauges{ get; set; }

        public DataPoint()
        {
            // Created here so callers can add readings without a null check; the public setter can
            // still replace the dictionary or set it to null.
            Gauges = new Dictionary<int, GaugeReading>();
        }
        
    }

    public class GaugeReading : INotifyPropertyChanged
    {
        #region store values

        Dictionary<string, object> storedValues;

        #endregion
        double _secondsFromStart;
        int _gaugeSerialNumber;
	    double _calculatedFlow;
		/// <summary>
		/// Each of these constants equals the name RaisePropertyChanged receives through
		/// CallerMemberName, so handlers can match PropertyChangedEventArgs.PropertyName against
		/// them; renaming a property without renaming its constant breaks that match.
		/// </summary>
		public const string CalculatedFlowProperty = "CalculatedFlow";
		float _pressureA, _pressureB;
		public const string PressureAProperty = "PressureA";
		public const string PressureBProperty = "PressureB";
		public const string BaselinePressureProperty = "BaselinePressure";
		public const string RangeIndexProperty = "RangeIndex";
		public const string ModelIndexProperty = "ModelIndex";
		float _flowCFM;
		decimal _fanSpeed;
		int _rangeIndex, _modelIndex;
        bool _isDM2;
        bool _isPrimary;
		public const string FlowCFMProperty = "FlowCFM";
		public const string FanSpeedProperty = "FanSpeed";		
		public const string GaugeSerialNumberProperty = "GaugeSerialNumber";		
		public const string SecondsFromStartProperty = "SecondsFromStart";
        public const string IsDM2Property = "IsDM2";
        public const string IsPrimaryProperty = "IsPrimary";
        float _baseline;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With CallerMemberName, a setter need not pass its own name because the compiler fills in
        /// the calling property's name. The null check skips raising the event when there are no
        /// subscribers.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            if (PropertyChanged != null)
                PropertyChanged (this, new PropertyChangedEventArgs (name));
        }

	    public double CalculatedFlow
	    {
		    get { return _calculatedFlow; }
		    set
		    {
			    // Raises the event only on a real change, so assigning the current value again
			    // sends no notification.
			    if (value != _calculatedFlow)
			    {
				    _calculatedFlow = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }

	    public float PressureA
	    {
		    get { return _pressureA; }
		    set
		    {
			    // The float comparison treats NaN as never equal to itself, so assigning NaN
			    // raises PropertyChanged every time.
			    if (value != _pressureA)
			    {
				    _pressureA = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }
	    public float PressureB
	    {
		    get { return _pressureB; }
		    set
		    {
			    if (value != _pressureB)
			    {
				    _pressureB = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }

		public float BaselinePressure
	    {
		    get { return _baseline; }
		    set
		    {
			    if (value != _baseline)
			    {
				    _baseline = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }

		public int RangeIndex
		{
			get { return _rangeIndex; }
			set
			{
				if (value != _rangeIndex)
				{
					_rangeIndex = value;
					RaisePropertyChanged ();
				}
			}
		}

		public int ModelIndex
		{
			get { return _modelIndex; }
			set
			{
				if (value != _modelIndex)
				{
					_modelIndex = value;
					RaisePropertyChanged ();
				}
			}
		}


	    public float FlowCFM
	    {
		    get { return _flowCFM; }
		    set
		    {
			    if (value != _flowCFM)
			    {
				    _flowCFM = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }

	    public decimal FanSpeed
	    {
		    get { return _fanSpeed; }
		    set
		    {
			    if (value != _fanSpeed)
			    {
				    _fanSpeed = value;
				    RaisePropertyChanged ();
			    }
		    }
	    }

		public int GaugeSerialNumber
		{
			get { return _gaugeSerialNumber; }
			set
			{
				// Unlike most setters here, this one has no equality check and notifies on every
				// assignment, even when the serial number is the same.
				_gaugeSerialNumber = value;
				RaisePropertyChanged ();
			}
		}

		public double SecondsFromStart
		{
			get { return _secondsFromStart; }
			set
			{
				// Also notifies on every assignment, whether or not the value changed.
				_secondsFromStart = value;
				RaisePropertyChanged ();
			}
		}

        public bool IsDM2
        {
            get{ return _isDM2; }
            set
            {
                if (value != _isDM2)
                {
                    _isDM2 = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsPrimary
        {
            get{ return _isPrimary; }
            set
            {
                if (value != _isPrimary)
                {
                    _isPrimary = value;
                    RaisePropertyChanged();
                }
            }
        }


    }
}
