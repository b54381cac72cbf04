/*
 * Animates gift banners in up to three stacked rows, each playing an enter, stay and leave
 * sequence of bitmap frames with the sender's name, a "送" label, the prop image, the prop count
 * and an optional combo counter. InsertAnim merges a repeat gift into a matching queued or playing
 * entry, or else appends it to a FIFO wait list. InsertWaitRow moves waiting entries into the
 * lowest free rows and starts a 50 ms timer. Each tick is marshalled to the UI dispatcher, where
 * RefreshFlyoutList advances every row's frame index, frees finished rows and refills them.
 * OnRender then draws each row by the stage its frame index falls in.
 */
using RenriTro.Converter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace DravaTor.SubLayout.ChatView
{
    public partial class BannerFlyoutCtrl : UserControl, IBannerFlyout
    {
        /// <summary>
        /// Vertical gap above each row: a row's top is row * 45 + 40 * (row + 1), so rows 0, 1 and
        /// 2 start at y = 40, 125 and 210.
        /// </summary>
        public const int _rowSpace = 40;
        public const int _enterTime = 400;
        public const int _stayTime = 4000;
        public const int _leaveTime = 1200;
        /// <summary>
        /// Interval in milliseconds of the frame timer; one tick advances every playing row by one
        /// frame.
        /// </summary>
        public const int _timeTick = 50;

        /// <summary>
        /// Number of rows that can play at once; playing items are keyed by row index 0..2 in
        /// _doFlyoutList.
        /// </summary>
        public const int _maxRow = 3;

        /// <summary>
        /// Frame-index boundaries: 0–8 is enter, 9–88 is stay, 89–112 is leave, and anything above
        /// 112 ends the row. At 50 ms per tick the 80 stay frames last 4000 ms and the 24 leave
        /// frames 1200 ms.
        /// </summary>
        public const int _stageFirst = 8;
        public const int _stageSecond = 88;
        public const int _stageThird = 112;

        // 是否显示
        public bool _isVisible;
        // 绘制
        private System.Timers.Timer _timer;

        // 入场飞屏播放记录
        public List<BannerFlyoutBase> _waitFlyoutList = new List<BannerFlyoutBase>();
        // 正播放中的数据列
        private Dictionary<int, BannerFlyoutCartoonItem> _doFlyoutList = new Dictionary<int, BannerFlyoutCartoonItem>();

        // 位图缓存
        private Dictionary<string, BitmapImage> _bitmapCache = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Combo badge frames and combo digits are keyed by their index after clamping to 0..9, so
        /// at most ten entries each.
        /// </summary>
        private Dictionary<int, BitmapImage> _comboBitmapCache = new Dictionary<int, BitmapImage>();
        private Dictionary<int, BitmapImage> _numBitmapCache = new Dictionary<int, BitmapImage>();
        /// <summary>
        /// Count bitmaps are keyed by the raw prop count, so this cache gains one entry per
        /// distinct count shown and is not emptied by Clear.
        /// </summary>
        private Dictionary<int, WriteableBitmap> _prodCountBitmapCache = new Dictionary<int, WriteableBitmap>();

        /// <summary>
        /// Typeface shared by the nickname, "送" and count text bitmaps.
        /// </summary>
        private Typeface _typeface = new Typeface("微软雅黑");

        //数字的尺寸
        public Size _numBitmapSize = new Size(15, 22);
        //入场动效所用的图片数
        public int[] _enterPicCount = new int[] { 10, 10, 10, 10 };
        //停留动效所用的图片数
        public int[] _stayPicCount = new int[] { 11, 20, 20, 25 };
        //离场动效所用的图片数
        public int[] _leavePicCount = new int[] { 16, 25, 25, 20 };

        public int _comboPicCount = 10;


        /// <summary>
        /// The timer is created disabled; InsertWaitRow starts it once a row is playing and
        /// RefreshFlyoutList stops it when all rows are free.
        /// </summary>
        public BannerFlyoutCtrl()
        {
            InitializeComponent();
            // Elapsed is raised on a thread-pool thread, so OnTimer has to forward its work to the
            // UI dispatcher.
            _timer = new System.Timers.Timer(_timeTick);
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
            _timer.AutoReset = true;
            _timer.Enabled = false;

            var TextCol = new SolidColorBrush(Color.FromArgb(255, 103, 1, 1));
            var FormattedText = new FormattedText(" 送", System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, _typeface, 12, TextCol);
            // Style 0 draws the text only with the brush already set on the FormattedText, so the
            // colour arguments do not change this bitmap; it is rendered once and drawn in every
            // row.
            _giveSendBitmap = CreateTextBitmap(FormattedText, 0, 6750465, 0);
        }

        /// <summary>
        /// Empties the queue and all rows and redraws at once so no stale frame stays on screen;
        /// the bitmap caches are kept.
        /// </summary>
        public void Clear()
        {
            _timer.Stop();
            _waitFlyoutList.Clear();
            _doFlyoutList.Clear();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Returns a cached bitmap of the count in bold 16 px text with an outline, so each count
        /// is rendered only once.
        /// </summary>
        private WriteableBitmap getBitmapCacheByProdCount(int prodCount)
        {
            if (_prodCountBitmapCache.ContainsKey(prodCount))
            {
                return _prodCountBitmapCache[prodCount];
            }

            var TextCol = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            var FormattedText = new FormattedText(prodCount.ToString(), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, _typeface, 16, TextCol);
            FormattedText.SetFontWeight(FontWeight.FromOpenTypeWeight(800));

            // Style 2 draws the outline colour at four one-pixel offsets and then the fill colour
            // on top.
            var bmp = CreateTextBitmap(FormattedText, 2, 16391326, 16777215);
            _prodCountBitmapCache.Add(prodCount, bmp);
            return bmp;
        }

        /// <summary>
        /// Entry point for a new gift. A repeat of a playing or queued gift only updates its combo
        /// count; otherwise the gift is queued and placed in a row if one is free. Exceptions are
        /// swallowed, so a failed insert is silently dropped.
        /// </summary>
        public void InsertAnim(int iEffectType, int iPropId, int iPropCount, string sNick, uint iUserid = 0, int iComboCount = 0, int iNobleLevel = 0)
        {
            try
            {
                // A match consumes the call, so a combo update never takes a second row.
                if (updateCombo(iPropId, iPropCount, iUserid, iComboCount))
                {
                    return;
                }

                BannerFlyoutBase bfi = new BannerFlyoutBase();
                bfi.iEffectType = iEffectType;
                bfi.iPropId = iPropId;
                bfi.iPropCount = iPropCount;
                bfi.sNick = sNick;
                bfi.iUserId = iUserid;
                bfi.iComboCount = iComboCount;
                bfi.iNobleLevel = iNobleLevel;

                // Appended at the end and taken from index 0, so waiting gifts play in arrival
                // order.
                this._waitFlyoutList.Add(bfi);
                InsertWaitRow();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks for an entry with the same user id, prop count and prop id, first among rows that
        /// have not finished leaving (frame below 112), then in the wait list. It writes the new
        /// combo count into the first match and returns true, or returns false if none matches.
        /// </summary>
        private bool updateCombo(int iPropId, int iPropCount, uint iUserid, int iComboCount)
        {
            for (int i = 0; i < _maxRow; i++)
            {
                if (_doFlyoutList.ContainsKey(i)
                    && _doFlyoutList[i].baseItem.iUserId == iUserid
                    && _doFlyoutList[i].baseItem.iPropCount == iPropCount
                    && _doFlyoutList[i].baseItem.iPropId == iPropId
                    && _doFlyoutList[i].iFrameIndex < _stageThird)
                {
                    _doFlyoutList[i].baseItem.iComboCount = iComboCount;
                    // While in stay, the frame is rewound to 8, which restarts the full stay time
                    // and the combo pop-in. For example, a row at frame 60 goes back to 8 and
                    // stays 80 more frames. A row at exactly frame 8 or 88 keeps its frame.
                    if ((_doFlyoutList[i].iFrameIndex > _stageFirst) && (_doFlyoutList[i].iFrameIndex < _stageSecond))
                    {
                        _doFlyoutList[i].iFrameIndex = _stageFirst;
                    }
                    return true;
                }
            }
            // A queued match has not started yet, so only its combo count changes.
            for (int i = 0; i < _waitFlyoutList.Count; i++)
            {
                if (_waitFlyoutList[i].iUserId == iUserid
                    && _waitFlyoutList[i].iPropCount == iPropCount
                    && _waitFlyoutList[i].iPropId == iPropId)
                {
                    _waitFlyoutList[i].iComboCount = iComboCount;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a frame index to its stage. A negative index fails the first test and falls into
        /// Stay, because only the upper bounds are checked after that.
        /// </summary>
        private FlyoutStage GetFrameStage(int iFrameIndex)
        {
            if ((iFrameIndex >= 0) && (iFrameIndex <= _stageFirst))
            {
                return FlyoutStage.Stage_Enter;
            }
            else if (iFrameIndex <= _stageSecond)
            {
                return FlyoutStage.Stage_Stay;
            }
            else if (iFrameIndex <= _stageThird)
            {
                return FlyoutStage.Stage_Leave;
            }
            else
            {
                return FlyoutStage.Stage_End;
            }
        }

        /// <summary>
        /// Sets freeIndex to the lowest row key not in use and returns true, or sets -1 and returns
        /// false when all three rows are taken.
        /// </summary>
        private bool FindFreeRow(ref int freeIndex)
        {
            freeIndex = -1;
            if (_doFlyoutList.Count == 0)
            {
                freeIndex = 0;
                return true;
            }
            if (_doFlyoutList.Count == _maxRow)
            {
                return false;
            }
            for (int i = 0; i < _maxRow; i++)
            {
                if (!_doFlyoutList.ContainsKey(i))
                {
                    freeIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves waiting gifts into free rows in FIFO order until either the queue is empty or
        /// every row is taken, then makes sure the timer runs while any row plays.
        /// </summary>
        private void InsertWaitRow()
        {
            while (_waitFlyoutList.Count != 0)
            {
                int rowIndex = 0;
                if (!FindFreeRow(ref rowIndex))
                {
                    break;
                }

                BannerFlyoutCartoonItem cartoon = new BannerFlyoutCartoonItem();
                cartoon.iRowIndex = rowIndex;
                cartoon.iFrameIndex = 0;
                // Each new row starts at frame 0, the first enter frame.
                cartoon.baseItem = _waitFlyoutList.ElementAt(0);
                _doFlyoutList.Add(cartoon.iRowIndex, cartoon);

                _waitFlyoutList.RemoveAt(0);
            }
            // Calling Start while the timer is already running just leaves it enabled.
            if (_doFlyoutList.Count > 0)
            {
                _timer.Start();
            }

        }

        /// <summary>
        /// Called once per tick on the UI thread: increments every playing row's frame, removes
        /// rows that passed 112, refills freed rows from the queue in the same tick, and stops the
        /// timer when nothing is left.
        /// </summary>
        private void RefreshFlyoutList()
        {
            for (int i = 0; i < _maxRow; i++)
            {
                if (_doFlyoutList.ContainsKey(i))
                {
                    // The increment comes before the stage test, so a row is removed on the tick
                    // its index reaches 113 and its last drawn frame is 112.
                    _doFlyoutList[i].iFrameIndex++;
                    if (FlyoutStage.Stage_End == GetFrameStage(_doFlyoutList[i].iFrameIndex))
                    {
                        _doFlyoutList.Remove(i);
                    }
                }
            }
            // Refilling here lets a queued gift take a freed row without waiting an extra tick.
            InsertWaitRow();

            if (_doFlyoutList.Count == 0)
            {
                _timer.Stop();
            }
        }

        private void OnTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // OnTimer runs on a System.Timers thread. Frame updates and invalidation are both
                // marshalled to the UI dispatcher, which also owns rendering and insertion.
                Action callfunc = () =>
                {
                    try
                    {
                        RefreshFlyoutList();
                        // While hidden, frames keep advancing and rows keep expiring, but nothing
                        // is redrawn.
                        if (!_isVisible)
                        {
                            return;
                        }
                        this.InvalidateVisual();
                    }
                    catch (Exception)
                    {
                    }
                };
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(callfunc);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Keeps _isVisible in step with IsVisible so the tick handler can skip redraws while
        /// hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // NewValue is a boxed bool; its string form parses back to the same value.
                bool bVisible = bool.Parse(e.NewValue.ToString());
                if (bVisible)
                {
                    _isVisible = true;
                }
                else
                {
                    _isVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
          
        }
        /// <summary>
        /// Digit images are clamped to 0..9, so callers must pass single digits to get the right
        /// image.
        /// </summary>
        private BitmapImage getBitmapCacheByNum(int num)
        {
            num = num > 9 ? 9 : num;
            num = num < 0 ? 0 : num;
            BitmapImage bitmap;
            if (_numBitmapCache.ContainsKey(num))
            {
                bitmap = _numBitmapCache[num];
            }
            else
            {
                // Digit images share the combo folder with the badge frames, named by digit alone.
                bitmap = new BitmapImage(new Uri(@"pack://application:,,,/../Resources/images/propbanner/combo/" + num.ToString() + ".png"));
                _numBitmapCache.Add(num, bitmap);
            }
            return bitmap;
        }

        /// <summary>
        /// Combo badge frame by index; values past 9 reuse frame 9, so the badge animates over the
        /// first stay frames and then holds.
        /// </summary>
        private BitmapImage getBitmapCacheByCombo(int iIndex)
        {
            iIndex = iIndex > 9 ? 9 : iIndex;
            iIndex = iIndex < 0 ? 0 : iIndex;
            BitmapImage bitmap;
            if (_comboBitmapCache.ContainsKey(iIndex))
            {
                bitmap = _comboBitmapCache[iIndex];
            }
            else
            {
                bitmap = new BitmapImage(new Uri(@"pack://application:,,,/../Resources/images/propbanner/combo/combo" + iIndex.ToString() + ".png"));
                _comboBitmapCache.Add(iIndex, bitmap);
            }
            return bitmap;
        }
        /// <summary>
        /// Gets the prop image by passing only the prop id through a new PropToBmp converter on
        /// each call; the result is used as a BitmapImage.
        /// </summary>
        private BitmapImage getBitmapCacheByPropId(int iPropId)
        {
            PropToBmp convert = new PropToBmp();
            return convert.Convert(iPropId, null, null, null) as BitmapImage;
        }

        /// <summary>
        /// Loads a bitmap by pack URI once and reuses it for later requests with the same path
        /// string.
        /// </summary>
        private BitmapImage getBitmapCacheByPath(string filePath)
        {
            BitmapImage bitmap;
            if (_bitmapCache.ContainsKey(filePath))
            {
                bitmap = _bitmapCache[filePath];
            }
            else
            {
                bitmap = new BitmapImage(new Uri(filePath));
                _bitmapCache.Add(filePath, bitmap);
            }
            return bitmap;
        }

        /// <summary>
        /// Row area: x 7, width 317, height 45, top from row * 45 + 40 * (row + 1); for row 1 that
        /// is (7, 125, 317, 45).
        /// </summary>
        private Rect getRowShowRect(int row)
        {
            return new Rect(7, row * 45 + _rowSpace * (row + 1), 317, 45);
        }

        /// <summary>
        /// Draws the combo digits left to right from x 248, scaling their height with frameIndex
        /// clamped to 0..5 so the number shrinks in as the stay begins.
        /// </summary>
        private void drawNum(DrawingContext dc, int rowIndex, List<BitmapImage> numBitmpList, int frameIndex)
        {
            Point pos = new Point(248, rowIndex * 45 + _rowSpace * (rowIndex + 1) + 12);
            frameIndex = frameIndex > 5 ? 5 : frameIndex;
            frameIndex = frameIndex < 0 ? 0 : frameIndex;

            for (int i = 0; i < numBitmpList.Count; i++)
            {
                // Growth in pixels: frameIndex 1 gives 12, so height 34 and width about 23.2;
                // frameIndex 4 or more gives -4, so height 18 and width about 12.3.
                int deltaWidth = (5 - (frameIndex + 1)) * 4;
                double height = 22 + deltaWidth;
                double width = 15.0 * height / 22.0;
                Size sz = new Size(width, height);

                // Moving up by half the growth keeps the digits centred on the same line as they
                // shrink.
                Point currPos = new Point(pos.X, pos.Y - deltaWidth / 2);
                Rect posRect = new Rect(currPos, sz);
                dc.DrawImage(numBitmpList[i], posRect);
                pos.X += sz.Width;
            }
        }

        /// <summary>
        /// Draws the combo badge and count during stay, and only for combo counts above 1. iIndex
        /// counts frames since stay began and drives both the badge frame and the digit scale, so a
        /// combo update that rewinds the frame replays the pop-in.
        /// </summary>
        private void doComboCartoon(DrawingContext dc, BannerFlyoutCartoonItem cartoon)
        {
            if (cartoon.baseItem.iComboCount <= 1)
            {
                return;
            }

            // Stay starts at frame 9, so iIndex starts at 1 here.
            int iIndex = cartoon.iFrameIndex - _stageFirst;
            BitmapImage bmp_left = getBitmapCacheByCombo(iIndex);
            Size sz = new Size(bmp_left.Width, bmp_left.Height);
            Point pos = new Point(193, cartoon.iRowIndex * 45 + _rowSpace * (cartoon.iRowIndex + 1) - 2);
            Rect posRect = new Rect(pos, sz);
            dc.DrawImage(bmp_left, posRect);

            pos.X += sz.Width;

            List<BitmapImage> numBitmpList = new List<BitmapImage>();

            var comboCount = cartoon.baseItem.iComboCount;
            // Counts above 999 are shown as 999. For example, 125 becomes the digits 1, 2 and 5,
            // and 42 becomes 4 and 2.
            if (comboCount >= 100)
            {
                if (comboCount > 999)
                {
                    comboCount = 999;
                }
                numBitmpList.Add(getBitmapCacheByNum(comboCount / 100));
                numBitmpList.Add(getBitmapCacheByNum((comboCount % 100) / 10));
                numBitmpList.Add(getBitmapCacheByNum(comboCount % 10));
            }
            else if (comboCount >= 10)
            {
                numBitmpList.Add(getBitmapCacheByNum(comboCount / 10));
                numBitmpList.Add(getBitmapCacheByNum(comboCount % 10));
            }
            else
            {
                numBitmpList.Add(getBitmapCacheByNum(comboCount % 10));
            }

            drawNum(dc, cartoon.iRowIndex, numBitmpList, iIndex);
        }

        /// <summary>
        /// Enter plays the leave frames backwards, mirrored horizontally, while the background
        /// fades in. iEffectType must be 0..3 because it indexes the four-entry frame-count arrays;
        /// the effect folder is iEffectType + 1.
        /// </summary>
        private void doEnterCartoon(DrawingContext dc, BannerFlyoutCartoonItem cartoon)
        {
            try
            {
                //背景图
                int frameIdx = (_stageFirst - cartoon.iFrameIndex) * _enterPicCount[cartoon.baseItem.iEffectType] / _stageFirst + 2;
                // For iEffectType 0 (10 enter frames), frame 0 loads leave image (8 * 10 / 8) + 2
                // = 12 and frame 8 loads image 2.
                var filePath = @"pack://application:,,,/../Resources/images/propbanner/bannerlevel/" + (cartoon.baseItem.iEffectType + 1) + "/leave/" + frameIdx + ".png";
                BitmapImage bmpBack = getBitmapCacheByPath(filePath);
                Rect rowRect = getRowShowRect(cartoon.iRowIndex);

                // 进场镜像
                dc.PushTransform(new ScaleTransform(-1, 1) { CenterX = rowRect.Width / 2 });
                // Background opacity rises from 0.4 at frame 0 to 0.8 at frame 8; it is popped
                // together with the mirror transform pushed above.
                dc.PushOpacity(0.4 + (double)cartoon.iFrameIndex / _stageFirst * 0.4);
                dc.DrawImage(bmpBack, rowRect);

                // Two pops undo the opacity and the mirror so the text below is drawn unmirrored
                // and at full base opacity.
                dc.Pop();
                dc.Pop();

                //背景文字
                int baseOpacity = cartoon.iFrameIndex;
                // Text stays hidden for frames 0–5, then shows at 6/8 and 7/8 opacity and is fully
                // opaque at frame 8.
                if (baseOpacity < 6)
                {
                    baseOpacity = 0;
                }
                int baseMax = 8;

                dc.PushOpacity(baseOpacity / (float)baseMax);
                DrawGiftContent(dc, cartoon);
                dc.Pop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stay loops the stay background frames and draws the full gift line and the combo badge
        /// on top.
        /// </summary>
        private void doStayCartoon(DrawingContext dc, BannerFlyoutCartoonItem cartoon)
        {
            try
            {
                //背景
                var frameIdx = cartoon.iStatBkIndex++ % _stayPicCount[cartoon.baseItem.iEffectType];
                // iStatBkIndex advances once per render of this row, not once per tick, and wraps
                // at the effect's stay frame count; for iEffectType 1 it cycles images 0..19.
                var filePath = @"pack://application:,,,/../Resources/images/propbanner/bannerlevel/" + (cartoon.baseItem.iEffectType + 1) + "/stay/" + frameIdx + ".png";
                BitmapImage bmpBack = getBitmapCacheByPath(filePath);
                Rect rowRect = getRowShowRect(cartoon.iRowIndex);
                dc.DrawImage(bmpBack, rowRect);

                //内容
                DrawGiftContent(dc, cartoon);

                // 人气背景、数字、文本
                doComboCartoon(dc, cartoon);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Leave plays the leave background frames forwards over the 24 leave frames and fades the
        /// gift text out over the first six.
        /// </summary>
        private void doLeaveCartoon(DrawingContext dc, BannerFlyoutCartoonItem cartoon)
        {
            try
            {
                //背景文字
                int maxFrame = 24;
                int frmIndex = cartoon.iFrameIndex - _stageSecond;
                // frmIndex runs 1..24. For iEffectType 0 (16 leave images), frame 89 loads image 0
                // and frame 112 loads image 16.
                int frameIdx = frmIndex * _leavePicCount[cartoon.baseItem.iEffectType] / maxFrame;
                var filePath = @"pack://application:,,,/../Resources/images/propbanner/bannerlevel/" + (cartoon.baseItem.iEffectType + 1) + "/leave/" + frameIdx + ".png";
                BitmapImage bmpBack = getBitmapCacheByPath(filePath);
                Rect rowRect = getRowShowRect(cartoon.iRowIndex);
                dc.DrawImage(bmpBack, rowRect);

                // Text opacity is 1 - min(frmIndex, 6) / 6: 5/6 on the first leave frame, and zero
                // from the sixth leave frame on.
                int baseMax = maxFrame - 18;
                int baseIndex = frmIndex;
                if (baseIndex > baseMax)
                {
                    baseIndex = baseMax;
                }

                dc.PushOpacity(1 - baseIndex / (float)baseMax);
                DrawGiftContent(dc, cartoon);
                dc.Pop();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Shared "送" label rendered once in the constructor; null if rendering it failed, in which
        /// case the label is skipped.
        /// </summary>
        private WriteableBitmap _giveSendBitmap;

        /// <summary>
        /// Lays out one gift line left to right from 34 px right and 15 px below the row's top-left
        /// corner: nickname, "送", prop image, then prop count, each followed by a 10 px gap.
        /// </summary>
        private void DrawGiftContent(DrawingContext dc, BannerFlyoutCartoonItem cartoon)
        {
            try
            {
                Rect rowRect = getRowShowRect(cartoon.iRowIndex);
                Point pos = rowRect.TopLeft;
                pos.X += 34;
                pos.Y += 15;

                Size sz;
                Rect posRect;

                // The nickname bitmap is rendered on the first draw of the cartoon and kept on it,
                // so later frames reuse it.
                if (cartoon.textBitmap == null)
                {
                    var TextCol = new SolidColorBrush(Color.FromArgb(255, 103, 1, 1));

                    var FormattedText = new FormattedText(cartoon.baseItem.sNick, CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight, _typeface, 12, TextCol);
                    // Long nicknames wrap at 60 px and are cut to about one line by the height
                    // limit, which keeps the later items in the row.
                    FormattedText.MaxTextWidth = 60;
                    FormattedText.MaxTextHeight = FormattedText.Baseline + FormattedText.Baseline / 3;

                    uint fontColor = 6750465;
                    cartoon.textBitmap = CreateTextBitmap(FormattedText, 0, fontColor, 0);
                } 

                sz = new Size(cartoon.textBitmap.Width, cartoon.textBitmap.Height);
                posRect = new Rect(pos, sz);
                dc.DrawImage(cartoon.textBitmap, posRect);
                pos.X += sz.Width + 10;

                // The label width moves the cursor only when the label exists, so the prop image
                // shifts left without it.
                if (_giveSendBitmap != null)
                {
                    sz = new Size(_giveSendBitmap.Width, _giveSendBitmap.Height);
                    posRect = new Rect(pos, sz);
                    dc.DrawImage(_giveSendBitmap, posRect);
                    pos.X += posRect.Width + 10;
                }

                // The prop image is raised 8 px above the text line; if it is null, drawing throws
                // and the rest of the line is skipped.
                BitmapImage propBmp = getBitmapCacheByPropId(cartoon.baseItem.iPropId);
                Rect propBmpPosRect = new Rect(pos.X, pos.Y - 8, propBmp.Width, propBmp.Height);
                dc.DrawImage(propBmp, propBmpPosRect);
                pos.X += propBmp.Width + 10;

                // Count bitmaps are raised 3 px to line up with the larger bold text.
                var propCountBmp = getBitmapCacheByProdCount(cartoon.baseItem.iPropCount);
                if (propCountBmp != null)
                {
                    Point propCountBmpPos = pos;
                    propCountBmpPos.Y -= 3;
                    Size propCountBmpSz = new Size(propCountBmp.Width, propCountBmp.Height);
                    Rect propCountBmpPosRect = new Rect(propCountBmpPos, propCountBmpSz);
                    dc.DrawImage(propCountBmp, propCountBmpPosRect);
                    pos.X += propCountBmpPosRect.Width + 10;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws each occupied row by the stage of its current frame index; rows past 112 are
        /// removed on the tick and so draw nothing here.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            try
            {
                base.OnRender(dc);
                for (int i = 0; i < _maxRow; i++)
                {
                    if (!_doFlyoutList.ContainsKey(i))
                    {
                        continue;
                    }
                    FlyoutStage stage = GetFrameStage(_doFlyoutList[i].iFrameIndex);
                    switch (stage)
                    {
                        case FlyoutStage.Stage_Enter: doEnterCartoon(dc, _doFlyoutList[i]); break;
                        case FlyoutStage.Stage_Stay: doStayCartoon(dc, _doFlyoutList[i]); break;
                        case FlyoutStage.Stage_Leave: doLeaveCartoon(dc, _doFlyoutList[i]); break;
                        default: break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Renders text into a bitmap with a 2 px margin. Style 1 adds a shadow offset by (2, 2),
        /// style 2 adds a one-pixel outline, and any other value draws the plain text. Colours are
        /// packed as 0xRRGGBB and used fully opaque.
        /// </summary>
        private WriteableBitmap CreateTextBitmap(FormattedText textFormatted, int fontStype, uint fontColor, uint shadowFontColor)
        {
            WriteableBitmap writeableBitmap = null;
            try
            {
                // Size is the text width plus 4 by four thirds of the baseline plus 4, so all
                // shadow and outline offsets stay inside the bitmap.
                Rect posRect = new Rect(2, 2, (int)textFormatted.WidthIncludingTrailingWhitespace + 4, (int)(textFormatted.Baseline + textFormatted.Baseline / 3) + 4);
                writeableBitmap = new WriteableBitmap((int)posRect.Width, (int)posRect.Height, 96, 96, PixelFormats.Pbgra32, null);
                byte[] pixels2 = new byte[(int)posRect.Width * ((int)posRect.Height) * 4];
                DrawingVisual drawingVisual = new DrawingVisual();

                DrawingContext drawingContext = drawingVisual.RenderOpen();
                Point posPt = posRect.TopLeft;
                // Splits the packed colour into bytes; for example 0x123456 gives red 0x12, green
                // 0x34 and blue 0x56.
                var backgroundBrush = new SolidColorBrush(Color.FromArgb(255,
                   (byte)(shadowFontColor >> 16 & 0xff), (byte)(shadowFontColor >> 8 & 0xff), (byte)(shadowFontColor & 0xff)));
                var forgroundBrush = new SolidColorBrush(Color.FromArgb(255,
                    (byte)(fontColor >> 16 & 0xff), (byte)(fontColor >> 8 & 0xff), (byte)(fontColor & 0xff)));

                // Styles 1 and 2 change the caller's FormattedText foreground to the shadow colour
                // and then to fontColor; style 0 leaves the brush the caller set.
                switch (fontStype)
                {
                    case 1:
                        Point posPt1 = posRect.TopLeft;
                        posPt1.Offset(2, 2);
                        textFormatted.SetForegroundBrush(backgroundBrush);
                        drawingContext.DrawText(textFormatted, posPt1);
                        textFormatted.SetForegroundBrush(forgroundBrush);
                        break;

                    case 2:
                        Point posPt2 = posRect.TopLeft;
                        textFormatted.SetForegroundBrush(backgroundBrush);
                        posPt2.Offset(1, 0);
                        drawingContext.DrawText(textFormatted, posPt2);
                        posPt2.Offset(-2, 0);
                        drawingContext.DrawText(textFormatted, posPt2);
                        posPt2.Offset(1, 1);
                        drawingContext.DrawText(textFormatted, posPt2);
                        posPt2.Offset(0, -2);
                        drawingContext.DrawText(textFormatted, posPt2);
                        textFormatted.SetForegroundBrush(forgroundBrush);
                        break;
                }

                // The main text is drawn last at (2, 2), so it sits on top of any shadow or
                // outline.
                drawingContext.DrawText(textFormatted, posPt);
                drawingContext.Close();
                drawingContext = null;

                // The drawing is rasterised at 96 DPI in Pbgra32, the same format as the
                // WriteableBitmap, so the pixels can be copied across directly.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)posRect.Width, (int)posRect.Height, 96, 96, PixelFormats.Pbgra32);
                bmp.Render(drawingVisual);

                // Copy the image pixels to our buffer
                int stride = (bmp.PixelWidth * bmp.Format.BitsPerPixel + 7) / 8;
                // For 32-bit pixels the stride is width * 4 bytes; a 30 px wide bitmap has a
                // 120-byte stride.
                bmp.CopyPixels(pixels2, stride, 0);
                bmp.Freeze();

                writeableBitmap.Lock();

                Int32Rect posRect2 = new Int32Rect(0, 0, (int)posRect.Width, (int)posRect.Height);
                // Write the pixel data to the WriteableBitmap.
                writeableBitmap.WritePixels(posRect2, pixels2, stride, 0);
                writeableBitmap.AddDirtyRect(posRect2);
                writeableBitmap.Unlock();
            }
            catch (Exception)
            {
            }
            // If anything throws, whatever has been assigned so far is returned: null, or a bitmap
            // whose pixels were never written.
            return writeableBitmap;
        }
    }
}
