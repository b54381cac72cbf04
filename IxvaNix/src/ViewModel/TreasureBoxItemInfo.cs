/*
 * Holds one box's bindable state: task id, state, prize type and count, image and animation paths,
 * total wait and remaining time. Each setter goes through MvvmLight's Set, which raises a change
 * notification only when the value differs.
 */
using System;
using GalaSoft.MvvmLight;

namespace IxvaNix.ViewModel
{
    /// <summary>
    /// 宝箱详细信息类
    /// </summary>
    public class TreasureBoxItemInfo : ViewModelBase
    {
        /// <summary>
        /// Holds the server's iStat values 0, 1 and 2, which the view model maps onto these states;
        /// any other iStat is stored as the waiting state.
        /// </summary>
        public enum TreasureTaskState
        {
            TASK_STATE_UNCOMPLETE_WAIT = 0,					// 未完成
            TASK_STATE_COMPLETE_UNAWARD = 1,					// 已完成未领取奖励
            TASK_STATE_COMPLETE_AWARDED = 2,					// 已完成已领取奖励
        };

        private UInt32 _taskId;
        public UInt32 TaskId
        {
            get { return _taskId; }
            set { Set(() => TaskId, ref _taskId, value); }
        }
        private String _imagePath = "";  //道具图标
        public String ImagePath
        {
            get { return _imagePath; }
            set { Set(() => ImagePath, ref _imagePath, value); }
        }

        private String _animPath = "";  //动画图标
        public String AnimPath
        {
            get { return _animPath; }
            set { Set(() => AnimPath, ref _animPath, value); }
        }
        private TreasureTaskState _taskState;  //宝箱状态
        public TreasureTaskState TaskState
        {
            get { return _taskState; }
            set { Set(() => TaskState, ref _taskState, value); }
        }
        /// <summary>
        /// A positive value is a prize item type. The view model stores -1 here for the "waigua"
        /// result and 0 for a box that has not been opened.
        /// </summary>
        private Int32 _awardType = 0;
        public Int32 AwardType
        {
            get { return _awardType; }
            set { Set(() => AwardType, ref _awardType, value); }
        }
        private Int32 _awardCount = 0;
        public Int32 AwardCount
        {
            get { return _awardCount; }
            set { Set(() => AwardCount, ref _awardCount, value); }
        }
        /// <summary>
        /// Total wait in milliseconds. The default of 180000 is 3 min, the first box's time; the
        /// view model overwrites it for every item it builds.
        /// </summary>
        private UInt32 _awardTime = 180000;
        public UInt32 AwardTime
        {
            get { return _awardTime; }
            set { Set(() => AwardTime, ref _awardTime, value); }
        }
        private UInt32 _countTime = 0;
        /// <summary>
        /// Milliseconds left while this box is counting, and 0 otherwise.
        /// </summary>
        public UInt32 CountTime
        {
            get { return _countTime; }
            set { Set(() => CountTime, ref _countTime, value); }
        }
    }
}
