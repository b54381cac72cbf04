/*
 * Holds bindable data for lines: each LineInfo pairs a name with the StreamRateInfo entries for
 * that line, and each entry carries ZENTERIX stream data. Setters go through MvvmLight's Set,
 * which raises PropertyChanged only when the value changes.
 */
using System;
using System.Collections.ObjectModel;

namespace DaldeVio.Audience.SubLiveRoom
{
    public class LineInfo:GalaSoft.MvvmLight.ViewModelBase
    {
        //线路名称
        public String sLineName
        {
            get { return _sLineName; }
            set
            {
                base.Set<string>("sLineName", ref _sLineName, value);
            }
                
        }
        String _sLineName = "";

        //同一线路的不同码率
        public ObservableCollection<StreamRateInfo> vStreamRateInfo
        {
            get { return _vStreamRateInfo; }
            set
            {
                // Only replacing the whole collection is reported here; adds and removes are
                // reported by the collection itself.
                base.Set<ObservableCollection<StreamRateInfo>>("vStreamRateInfo", ref _vStreamRateInfo, value);
            }
        }
        /// <summary>
        /// Null until a collection is assigned.
        /// </summary>
        ObservableCollection<StreamRateInfo> _vStreamRateInfo;
    }


    public class StreamRateInfo : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Auto-property, so changing it raises no PropertyChanged, unlike its siblings.
        /// </summary>
        public String sCheckTag
        {
            get;
            set;
        }
       
        public ZENTERIX.MultiStreamInfo MultiStreamInfo
        {
            get { return _multiStreamInfo; }
            set
            {
                base.Set<ZENTERIX.MultiStreamInfo>("MultiStreamInfo", ref _multiStreamInfo, value);
            }
        }
        ZENTERIX.MultiStreamInfo _multiStreamInfo;

        public ZENTERIX.StreamInfo StreamInfo
        {
            get { return _streamInfo; }
            set
            {
                base.Set<ZENTERIX.StreamInfo>("StreamInfo", ref _streamInfo, value);
            }
        }
        ZENTERIX.StreamInfo _streamInfo;
       
       
    }
}
