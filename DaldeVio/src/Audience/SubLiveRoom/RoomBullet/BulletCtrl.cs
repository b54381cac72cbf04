/*
 * Scrolls chat bullets across a canvas. Pushed messages are decoded, given a row and start
 * position, and appended to a draw list. Each render draws cached bitmaps and then shifts every
 * bullet left. A timer drives the animation by invalidating the control on the UI thread.
 * _rowByMarRightList holds each row's rightmost bullet edge and is shared by placement
 * (FindFreeRow, BulletView_EventTalk) and movement (RefreshBullet), while resizing recomputes
 * rows, spacing, step and timer interval.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using ZENTERIX;
    using DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP;
    using DravaTor.SubLayout.ChatView.Expression;
    using ZenterixModuleBase;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Wup.Jce;

    public partial class BulletCtrl : UserControl
    {
        private const bool _debugShow = false;
        public const double _emSize = 25.0;
        private const int _cMargin = 20;
        private const int _cLineSpace = 10;
        private const int _cRandomSuperSpeed = 5;
        public const int _cMoveStep = 3;
        /// <summary>
        /// Caps the skip level SetRefreshTimeAndMoveStep may pick; at 1, only levels 0 and 1 are
        /// reachable.
        /// </summary>
        private int _skipFpsLevel = 1;
        /// <summary>
        /// Bullets on screen; RefreshBullet replaces this list each frame with those still visible.
        /// </summary>
        public List<BulletOwnDrawInfo> _bulletOwnDrawInfoList = new List<BulletOwnDrawInfo>();
        public int _lastInsertTick;
        private long _lastTime;
        /// <summary>
        /// Right edge in pixels of the rightmost bullet in each row, indexed by row; 0 means empty.
        /// CheckRowLine keeps it at least _maxRow long.
        /// </summary>
        public List<double> _rowByMarRightList = new List<double>();
        private TranslateTransform trans;
        /// <summary>
        /// Minimum horizontal gap between consecutive bullets in a row, set per view mode by
        /// CheckRowLine.
        /// </summary>
        private int _cBulletSpace = 150;
        private int _crtlWidth;
        private int _crtlHeight;
        public int _refreshTime = 30;
        public int _maxRow = 1;
        /// <summary>
        /// Highest row index holding a visible bullet after the last RefreshBullet, never below 1.
        /// </summary>
        public int _maxShowRow = 1;
        public double _bulletRowHeight = 60.0;
        public int _refTimeTick = 100;
        public int _insertTick = 100;
        /// <summary>
        /// Pixels moved per frame; negative is leftward.
        /// </summary>
        public int _moveX = -4;
        /// <summary>
        /// Elapsed fires on a pool thread, which is why OnTimer marshals to the dispatcher.
        /// </summary>
        private Timer _timer = new Timer(30.0);
        private int _stride;
        private Typeface _typeface = new Typeface("微软雅黑");
        /// <summary>
        /// Text effect in CreateBulletBitmap: 1 draws a drop shadow, 2 a four-way outline, anything
        /// else plain text.
        /// </summary>
        private int _fontStype = 2;
        private Random _rnd = new Random();
        private uint _userTimer;
        private uint _drawCount;

        public BulletCtrl()
        {
            try
            {
                this.InitializeComponent();
                base.DataContext = BulletViewModel.Instance();
                this.trans = new TranslateTransform();
                this.trans.X = 0.0;
                this.trans.Y = 0.0;
                // Stop only clears the view model's receive flag; both clear events empty bullets
                // and row edges at once.
                Messenger.Default.Register<ZenterixLiveEventType>(this, typeof(ZenterixLiveEventType), delegate (ZenterixLiveEventType obj) {
                    if (obj == ZenterixLiveEventType.Room_CallBak_Cmd_Stop_Recv_Message)
                    {
                        BulletViewModel.Instance().bRecvFlag = false;
                    }
                    else if ((obj == ZenterixLiveEventType.Room_CallBak_Cmd_Clear_Message) || (obj == ZenterixLiveEventType.Room_CallBak_Cmd_Wait_Clear_Message))
                    {
                        this.Clear();
                    }
                });
                // Row pitch is one glyph's baseline plus a third plus 10 pixels: a 27-pixel
                // baseline gives 27 + 9 + 10 = 46.
                FormattedText text = new FormattedText("呵", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, this._typeface, 25.0, Brushes.White);
                this._bulletRowHeight = text.Baseline + (text.Baseline / 3.0) + 10.0;
                // Only wired here; visibility changes start and stop it.
                this._timer.Elapsed += new ElapsedEventHandler(this.OnTimer);
                this._timer.AutoReset = true;
                BulletViewModel.Instance().BulletCtrl = this;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Row edges are zeroed rather than removed so row indices stay valid.
        /// </summary>
        private void Clear()
        {
            this._bulletOwnDrawInfoList.Clear();
            for (int i = 0; i < this._rowByMarRightList.Count; i++)
            {
                this._rowByMarRightList[i] = 0.0;
            }
            base.InvalidateVisual();
        }

        /// <summary>
        /// Records the tick count at most once per _refTimeTick milliseconds.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            try
            {
                uint tickCount = Win32.GetTickCount();
                if ((tickCount - this._lastTime) <= this._refTimeTick)
                {
                    return;
                }
                this._lastTime = tickCount;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rows fit into the canvas height minus 40: Full uses all of it, Half half plus one row,
        /// other modes a quarter plus one. Height 640 and pitch 46 give 600/46 = 13, 300/46 + 1 = 7
        /// and 150/46 + 1 = 4.
        /// </summary>
        public void CheckRowLine()
        {
            try
            {
                int num = this._maxRow;
                if (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Full)
                {
                    num = (int) ((this.cv.ActualHeight - 40.0) / this._bulletRowHeight);
                    this._cBulletSpace = 150;
                }
                else if (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Full_EX)
                {
                    num = (int) ((this.cv.ActualHeight - 40.0) / this._bulletRowHeight);
                    this._cBulletSpace = 30;
                }
                else if (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Half)
                {
                    num = ((int) (((this.cv.ActualHeight - 40.0) / 2.0) / this._bulletRowHeight)) + 1;
                    this._cBulletSpace = 120;
                }
                else
                {
                    num = ((int) (((this.cv.ActualHeight - 40.0) / 4.0) / this._bulletRowHeight)) + 1;
                    this._cBulletSpace = 60;
                }
                if (num < 1)
                {
                    num = 1;
                }
                // The row list only grows; FindFreeRow caps its scan at _maxRow. Speed and
                // interval are retuned only when the row count changes.
                if ((num != this._maxRow) || (this._rowByMarRightList.Count < num))
                {
                    this._maxRow = num;
                    while (this._rowByMarRightList.Count < this._maxRow)
                    {
                        this._rowByMarRightList.Add(0.0);
                    }
                    this.SetRefreshTimeAndMoveStep();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rasterises one bullet: text goes into a DrawingVisual, through RenderTargetBitmap into a
        /// byte array, then into a WriteableBitmap. fontColor is read as 0xRRGGBB with alpha from
        /// alphaVal. If a step throws, whatever was allocated, possibly null, is returned.
        /// </summary>
        private WriteableBitmap CreateBulletBitmap(FormattedText textFormatted, uint fontColor, int alphaVal, bool drawFrame)
        {
            WriteableBitmap bitmap = null;
            try
            {
                DrawingContext drawingContext;
                // Text origin sits at (2,2) with 3 extra pixels each way so outlines fit. Width
                // 200 and baseline 27 give 204 × 40.
                Rect srcRect = new Rect(2.0, 2.0, (((int)textFormatted.WidthIncludingTrailingWhitespace) + 1) + 3, (((int)(textFormatted.Baseline + (textFormatted.Baseline / 3.0))) + 1) + 3);
                bitmap = new WriteableBitmap((int) srcRect.Width, (int) srcRect.Height, 96.0, 96.0, PixelFormats.Pbgra32, null);
                byte[] array = new byte[((int) srcRect.Width) * ((int) srcRect.Height) * 4];
                DrawingVisual drawingVisual = new DrawingVisual();
                drawingContext = drawingVisual.RenderOpen();
                Point p = srcRect.TopLeft;
                if (drawFrame)
                {
                    Rect frameRect = new Rect(0.0, 0.0, (((int)textFormatted.WidthIncludingTrailingWhitespace) + 1) + 3, (((int)(textFormatted.Baseline + (textFormatted.Baseline / 3.0))) + 1) + 3);
                    Pen pen = new Pen(new SolidColorBrush(Color.FromArgb((byte) alphaVal, 0xff, 0xff, 0xff)), 2.0);
                    drawingContext.DrawLine(pen, frameRect.TopLeft, frameRect.TopRight);
                    drawingContext.DrawLine(pen, frameRect.TopLeft, frameRect.BottomLeft);
                    drawingContext.DrawLine(pen, frameRect.TopRight, frameRect.BottomRight);
                    drawingContext.DrawLine(pen, frameRect.BottomLeft, frameRect.BottomRight);
                }
                SolidColorBrush foregroundBrush = new SolidColorBrush(Color.FromArgb((byte) alphaVal, 0x20, 0x20, 0x20));
                // Red, green and blue come from bits 16–23, 8–15 and 0–7; the top byte is ignored.
                SolidColorBrush fontBrush = new SolidColorBrush(Color.FromArgb((byte) alphaVal, (byte) ((fontColor >> 0x10) & 0xff), (byte) ((fontColor >> 8) & 0xff), (byte) (fontColor & 0xff)));
                switch (this._fontStype)
                {
                    case 1:
                    {
                        Point shadowPoint = srcRect.TopLeft;
                        // Dark copy at (4,4), under the coloured text.
                        shadowPoint.Offset(2.0, 2.0);
                        textFormatted.SetForegroundBrush(foregroundBrush);
                        drawingContext.DrawText(textFormatted, shadowPoint);
                        textFormatted.SetForegroundBrush(fontBrush);
                        break;
                    }
                    case 2:
                    {
                        // Offsets accumulate, placing dark copies at (3,2), (1,2), (2,3) and (2,1)
                        // around the origin.
                        Point outlinePoint = srcRect.TopLeft;
                        textFormatted.SetForegroundBrush(foregroundBrush);
                        outlinePoint.Offset(1.0, 0.0);
                        drawingContext.DrawText(textFormatted, outlinePoint);
                        outlinePoint.Offset(-2.0, 0.0);
                        drawingContext.DrawText(textFormatted, outlinePoint);
                        outlinePoint.Offset(1.0, 1.0);
                        drawingContext.DrawText(textFormatted, outlinePoint);
                        outlinePoint.Offset(0.0, -2.0);
                        drawingContext.DrawText(textFormatted, outlinePoint);
                        // The brush must be restored because the same FormattedText is drawn again
                        // below in colour.
                        textFormatted.SetForegroundBrush(fontBrush);
                        break;
                    }
                }
                drawingContext.DrawText(textFormatted, p);
                drawingContext.Close();
                drawingContext = null;
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int) srcRect.Width, (int) srcRect.Height, 96.0, 96.0, PixelFormats.Pbgra32);
                renderBitmap.Render(drawingVisual);
                // Bytes per row; for 32-bit pixels this is width × 4, matching the array.
                this._stride = ((renderBitmap.PixelWidth * renderBitmap.Format.BitsPerPixel) + 7) / 8;
                renderBitmap.CopyPixels(array, this._stride, 0);
                renderBitmap.Freeze();
                bitmap.Lock();
                Int32Rect dirtyRect = new Int32Rect(0, 0, (int) srcRect.Width, (int) srcRect.Height);
                bitmap.WritePixels(dirtyRect, array, this._stride, 0);
                bitmap.AddDirtyRect(dirtyRect);
                bitmap.Unlock();
            }
            catch (Exception)
            {
            }
            return bitmap;
        }

        /// <summary>
        /// Draws bullets overlapping the canvas horizontally whose bottom is above the canvas
        /// bottom. Each bitmap is built on first draw and cached in TextBitmap slot 0, opaque, and
        /// framed for own messages. Images are drawn at bitmap size, slightly larger than ShowRect.
        /// </summary>
        private void DrawBulletBitmapCache(DrawingContext dc)
        {
            try
            {
                for (int j = 0; j < this._bulletOwnDrawInfoList.Count; j++)
                {
                    Rect showRect = this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).ShowRect;
                    if (((showRect.Left < this.cv.ActualWidth) && (showRect.Right > 0.0)) && (showRect.Bottom < this.cv.ActualHeight))
                    {
                        int bitmapIndex = 0;
                        int alphaVal = 0xff;
                        if (this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextBitmap[bitmapIndex] == null)
                        {
                            this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextBitmap[bitmapIndex] = this.CreateBulletBitmap(this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextFormatted, this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).FontColor, alphaVal, this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).IsOwner);
                        }
                        dc.DrawImage(this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextBitmap[bitmapIndex], new Rect(showRect.Left, showRect.Top, (int)this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextBitmap[bitmapIndex].Width, (int)this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(j).TextBitmap[bitmapIndex].Height));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void ShowDebugInfo(DrawingContext dc)
        {
            FormattedText text = new FormattedText(((double) this._userTimer).ToString(), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, this._typeface, 12.0, Brushes.Red);
            Rect rect = new Rect(0.0, 0.0, ((int)text.WidthIncludingTrailingWhitespace) + 1, (int)(text.Baseline + (text.Baseline / 3.0)));
            dc.DrawText(text, rect.TopLeft);
        }

        /// <summary>
        /// Returns row 0 if its edge leaves _cBulletSpace before the right side; otherwise the
        /// first later row that does, else the row with the smallest edge. With width 1000 and gap
        /// 150 the limit is 850: edges [900, 870, 800] give 2 and [900, 870, 880] give 1. An empty
        /// list throws and 0 is returned.
        /// </summary>
        public int FindFreeRow()
        {
            int result = 0;
            try
            {
                int bestRow = 0;
                int minRight = (int) this._rowByMarRightList[0];
                if (minRight <= ((int) (this.cv.ActualWidth - this._cBulletSpace)))
                {
                    return 0;
                }
                for (int i = 1; i < ((this._rowByMarRightList.Count < this._maxRow) ? this._rowByMarRightList.Count : this._maxRow); i++)
                {
                    int right = (int) this._rowByMarRightList[i];
                    if (right <= ((int) (this.cv.ActualWidth - this._cBulletSpace)))
                    {
                        bestRow = i;
                        break;
                    }
                    if (right < minRight)
                    {
                        minRight = right;
                        bestRow = i;
                    }
                }
                result = bestRow;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Draws at current positions, then RefreshBullet moves them, so any InvalidateVisual, not
        /// just the timer's, steps the animation once.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            try
            {
                this._drawCount++;
                // _userTimer sums millisecond deltas over ten renders.
                if ((this._drawCount % 10) == 0)
                {
                    this._userTimer = 0;
                }
                uint millisecond = (uint) DateTime.Now.Millisecond;
                base.OnRender(dc);
                // Other modes push no opacity.
                switch (BulletViewModel.Instance().TransparentMode)
                {
                    case BulletTransparentMode.Alpha_Low:
                        dc.PushOpacity(0.95);
                        break;

                    case BulletTransparentMode.Alpha_Mid:
                        dc.PushOpacity(0.75);
                        break;

                    case BulletTransparentMode.Alpha_Hig:
                        dc.PushOpacity(0.55);
                        break;
                }
                this.DrawBulletBitmapCache(dc);
                this._userTimer += ((uint) DateTime.Now.Millisecond) - millisecond;
                this.RefreshBullet();
            }
            catch (Exception)
            {
            }
        }

        public void OnTimer(object source, ElapsedEventArgs e)
        {
            try
            {
                // Visuals may only be touched on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() => base.InvalidateVisual()));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves each bullet by _moveX minus RandSpeed (-4 and 1 give -5) and keeps those with
        /// right edge above 0. Row edges are rebuilt from kept bullets, so emptied rows return to
        /// 0, and _maxShowRow becomes the highest occupied row.
        /// </summary>
        public void RefreshBullet()
        {
            try
            {
                int i;
                List<BulletOwnDrawInfo> remainList = new List<BulletOwnDrawInfo>();
                List<double> rowRightList = new List<double>();
                this._maxShowRow = 1;
                i = 0;
                // Zero-filled list the same length as the current row list.
                while (i < this._rowByMarRightList.Count)
                {
                    rowRightList.Insert(0, 0.0);
                    i++;
                }
                i = 0;
                while (i < this._bulletOwnDrawInfoList.Count)
                {
                    this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(i).ShowRect.Offset(this._moveX - this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(i).RandSpeed, 0.0);
                    double right = this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(i).ShowRect.Right;
                    int curRowIndex = this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(i).CurRowIndex;
                    if (right > 0.0)
                    {
                        remainList.Add(this._bulletOwnDrawInfoList.ElementAt<BulletOwnDrawInfo>(i));
                        if (rowRightList[curRowIndex] < right)
                        {
                            rowRightList[curRowIndex] = right;
                        }
                        if (curRowIndex > this._maxShowRow)
                        {
                            this._maxShowRow = curRowIndex;
                        }
                    }
                    i++;
                }
                this._bulletOwnDrawInfoList.Clear();
                this._rowByMarRightList.Clear();
                this._bulletOwnDrawInfoList = remainList;
                this._rowByMarRightList = rowRightList;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Estimates drawn area as occupied rows (highest + 1, capped at _maxRow) × row pitch ×
        /// width. Each skip level adds a pixel of step and 10 ms of interval.
        /// </summary>
        public void SetRefreshTimeAndMoveStep()
        {
            int skipLevel = 0;
            if (this._skipFpsLevel > 0)
            {
                int pixelCount = ((this._maxShowRow + 1) > this._maxRow ? this._maxRow : (this._maxShowRow + 1)) * ((int) this._bulletRowHeight) * this._crtlWidth;
                // 12 rows × 46 × 1920 = 1,059,840 exceeds 0xf8100, giving level 1.
                if ((pixelCount >= 0x1baf80) && (this._skipFpsLevel >= 2))
                {
                    skipLevel = 2;
                }
                else if ((pixelCount > 0xf8100) && (this._skipFpsLevel >= 1))
                {
                    skipLevel = 1;
                }
                else
                {
                    skipLevel = 0;
                }
            }
            // Width 1920 at level 1: -(3 + 1) - 1920/1200 = -5.
            this._moveX = -(3 + skipLevel) - (this._crtlWidth / 0x4b0);
            if (this._timer.Interval != (this._refreshTime + (skipLevel * 10)))
            {
                this._timer.Interval = this._refreshTime + (skipLevel * 10);
            }
        }

        /// <summary>
        /// Shown: subscribe, start the timer, redraw. Hidden: stop, unsubscribe and clear, so
        /// nothing accumulates off-screen.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (bool.Parse(e.NewValue.ToString()))
                {
                    CenterUtility.ClientNet.EventWSMsgPush += new EventHandler<WSPushMessage>(this.BulletView_EventTalk);
                    this._timer.Start();
                    base.InvalidateVisual();
                }
                else
                {
                    this._timer.Stop();
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler.
                    CenterUtility.ClientNet.EventWSMsgPush -= new EventHandler<WSPushMessage>(this.BulletView_EventTalk);
                    this.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                this._crtlWidth = (int) this.cv.ActualWidth;
                this._crtlHeight = (int) this.cv.ActualHeight;
                this.CheckRowLine();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only messages with the matching iUri are decoded as a MessageNotice, and only show modes
        /// 0 and 2 are shown. Bullet creation runs on the UI thread alongside rendering and
        /// movement.
        /// </summary>
        private void BulletView_EventTalk(object sender, WSPushMessage e)
        {
            try
            {
                if (e == null)
                {
                    return;
                }
                if (e.iUri == 0x578L)
                {
                    JceInputStream stream = new JceInputStream(e.sMsg.ToArray<byte>());
                    MessageNotice pack = new MessageNotice();
                    pack.ReadFrom(stream);
                    if ((pack.iShowMode != 0) && (pack.iShowMode != 2))
                    {
                        return;
                    }
                    DispatcherHelper.CheckBeginInvokeOnUI(() => {
                        try
                        {
                            BulletOwnDrawInfo item = new BulletOwnDrawInfo();
                            item.Uid = pack.tUserInfo.lUid;
                            item.IsOwner = CenterUtility.lUid == item.Uid;
                            item.Content = YYEmojiSource.Instance().formatSkTextUseEmojiTag(pack.sContent);
                            item.FontColor = (uint) pack.tBulletFormat.iFontColor;
                            item.TextFormatted = new FormattedText(item.Content, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, this._typeface, 25.0, Brushes.White);
                            item.CurRowIndex = this.FindFreeRow();
                            if (BulletViewModel.Instance().ViewMode == BulletViewMode.Mode_Full_EX)
                            {
                                // RandSpeed is 1 (one extra pixel per frame) half the time here
                                // and one time in five otherwise.
                                item.RandSpeed = (this._rnd.Next(0, 2) != 0) ? 0 : 1;
                            }
                            else
                            {
                                item.RandSpeed = (this._rnd.Next(0, 5) != 0) ? 0 : 1;
                            }
                            int curX = (int) this._rowByMarRightList[item.CurRowIndex];
                            bool bWhite = (((item.FontColor >> 0x10) & 0xff) == 0xff) && (((item.FontColor >> 8) & 0xff) == 0xff) && ((item.FontColor & 0xff) == 0xff);
                            // On a row backed up past 1.5 widths, white bullets from others are
                            // dropped; own or coloured ones still queue.
                            if ((curX >= (this.cv.ActualWidth * 1.5)) && (!item.IsOwner && bWhite))
                            {
                                return;
                            }
                            // Width 1000, gap 150: edge 900 starts at 1050, edge 400 at 1000.
                            if (curX >= (this.cv.ActualWidth - this._cBulletSpace))
                            {
                                curX += this._cBulletSpace;
                            }
                            else
                            {
                                curX = (int) this.cv.ActualWidth;
                            }
                            item.ShowRect = new Rect(curX, 20.0 + (item.CurRowIndex * this._bulletRowHeight), ((int)item.TextFormatted.WidthIncludingTrailingWhitespace) + 1, item.TextFormatted.Baseline + (item.TextFormatted.Baseline / 3.0));
                            // Records the edge now so later messages see this row as taken before
                            // RefreshBullet.
                            this._rowByMarRightList[item.CurRowIndex] = item.ShowRect.Right;
                            this._bulletOwnDrawInfoList.Add(item);
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
