/*
 * Shows chat text as bullets scrolling across a canvas split into horizontal lanes. Messages from
 * the WebSocket talk event are queued on the UI thread; if the same text is still on screen, they
 * enlarge that bullet instead. A per-frame rendering handler moves the whole canvas left through
 * one shared offset. Every tenth frame it places queued text into lanes with room and removes each
 * lane's oldest bullet once it has left the screen. The handlers are attached only while the
 * control is visible; hiding it detaches them and empties the queue, the lanes and the canvas.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.ComponentModel;
using WpfNetService;

namespace Zenterix.Views
{
    /// <summary>
    /// BulletView.xaml 的交互逻辑
    /// </summary>
    public partial class BulletView : UserControl
    {
        public enum BulletViewMode
        {
            Mode_Full,
            Mode_Half,
            Mode_Top,
        }

        #region 指标尺寸

        /// <summary>
        /// Lane height, used only to work out the lane count from the canvas height.
        /// </summary>
        private const int cBullentHeight = 60;
        /// <summary>
        /// Top offset of the first lane, and also the child count above which EnterBullet merges
        /// several queued texts into one bullet.
        /// </summary>
        private const int cMargin = 20;
        private const int cMaxTransformX = 100000;
        /// <summary>
        /// Both the vertical step between lanes and the minimum horizontal gap a lane needs before
        /// it takes another bullet.
        /// </summary>
        private const int cDistance = 60;
        /// <summary>
        /// Pixels the canvas moves per frame while 30 or fewer bullets are on it.
        /// </summary>
        private const double cDefautSpeed = 2.5;
        #endregion

        #region 指标
        /// <summary>
        /// The canvas moves on frames where the counter is a multiple of iVerticalHold; with a
        /// value of 1 that is every frame.
        /// </summary>
        int iVerticalHold = 1;
        int iVerticalAssist = 0;
        /// <summary>
        /// Total leftward offset of the canvas. Bullets are placed at Canvas.Left = width -
        /// dTransformX so they start at the right edge whatever value this has reached, and every
        /// on-screen test adds it back.
        /// </summary>
        double dTransformX;
        double dSpeed = cDefautSpeed;
        /// <summary>
        /// Refreshed every tenth frame; the canvas stops moving while it has no children.
        /// </summary>
        bool bHasBullet = false;
        /// <summary>
        /// The constructor accepts the saved value only if it is strictly between 0 and 1, and new
        /// bullets apply it only when it is below 1.
        /// </summary>
        double dTransparency = 1.0;
        #endregion
        #region 属性
        public BulletViewMode BulletMode { set; get; }
        #endregion
        #region 字段
        public Queue<string> QueueBullets = new Queue<string>();
        /// <summary>
        /// One list per lane, oldest bullet first: EnterBullet appends to the end and OutBullet
        /// removes from the front.
        /// </summary>
        List<List<BulletItemCtrl>> RowList = new List<List<BulletItemCtrl>>();
        
        /// <summary>
        /// Maps displayed text to its bullet so a repeat can enlarge it; for a merged bullet the
        /// key is its first text.
        /// </summary>
        Dictionary<string,BulletItemCtrl> DictTextBlock = new Dictionary<string, BulletItemCtrl>();
        #endregion
        #region 构造函数
        public BulletView()
        {
            InitializeComponent();
            Properties.Settings.Default.PropertyChanged += Default_PropertyChanged;
            var t = Properties.Settings.Default.BarrageTransparency;
            if (t > 0 && t < 1)
            {
                dTransparency = t;
            }
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName == "BarrageTransparency")
            {
                dTransparency = Properties.Settings.Default.BarrageTransparency;
            }
        }

        #endregion
        #region 控件事件
        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // When shown, subscribes to talk messages and frames. When hidden, detaches both and
            // drops all queued and displayed bullets, keeping the now-empty lanes.
            if (bool.Parse(e.NewValue.ToString()))
            {
                WebSocketService.Instance().EventTalk += BulletView_EventTalk;
                CompositionTarget.Rendering += CompositionTarget_Rendering;
            }
            else
            {
                CompositionTarget.Rendering -= CompositionTarget_Rendering;
                WebSocketService.Instance().EventTalk -= BulletView_EventTalk;
                DictTextBlock.Clear();
                QueueBullets.Clear();

                foreach (var item in RowList)
                {
                    item.Clear();
                }
                cv.Children.Clear();
            }
        }
        
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Lane count is (height - 40) / 60 truncated: a 400-pixel canvas gives 360 / 60 = 6
            // lanes, and 300 pixels gives 4.
            int iNewCount = (int)((cv.ActualHeight - 40) / cBullentHeight);//防止初始时高度为NAN

            if (iNewCount == RowList.Count)
            {
                return;
            }
            else if (iNewCount > RowList.Count)//创建
            {
                int tempCount = iNewCount - RowList.Count;
                for (int i = 0; i < tempCount; i++)
                {
                    List<BulletItemCtrl> l = new List<BulletItemCtrl>();
                    RowList.Add(l);
                }
                return;
            }

            //删除
            int iRemove = RowList.Count - iNewCount;
            // Shrinking removes the trailing lanes, first taking their bullets off the canvas.
            int iRemoveIndex = RowList.Count - iRemove;
            for (int i = iRemoveIndex; i < RowList.Count; i++)
            {
                for (int j = 0; j < RowList.ElementAt(i).Count; j++)
                {
                   var b = RowList.ElementAt(i).ElementAt(j);
                   if (b != null)
                   {
                       cv.Children.Remove(b);
                   }
                }
            }
            RowList.RemoveRange(iRemoveIndex,iRemove);
        }
        #endregion
        #region 基础
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            // Speed rises with crowding and uses integer division: 31 bullets give 2.5 + 1 + 0.1 =
            // 3.6, and 65 give 2.5 + 2 + 0.1 = 4.6.
            if (cv.Children.Count > 30)
            {
                dSpeed = cDefautSpeed + cv.Children.Count/30+0.1;
            }
            else
            {
                dSpeed = cDefautSpeed;
            }
            
            if (++iVerticalAssist % iVerticalHold == 0 && bHasBullet)
            {
                dTransformX -= dSpeed;

                TranslateTransform t = new TranslateTransform
                {
                    X = dTransformX,
                    Y = 0,
                };

                // A new transform on each moving frame shifts the whole canvas, so scrolling never
                // touches the individual bullets.
                cv.RenderTransform = t;
            }
            // Counter values 1, 11, 21 and so on give one enter-and-remove pass every ten frames;
            // wrapping to 0 at 1000 keeps the same cycle.
            if (iVerticalAssist % 10 == 1)
            {
                EnterBullet();
                OutBullet();
                
                //有弹幕时才移动
                bHasBullet = cv.Children.Count > 0;
            }
            if (iVerticalAssist>= 1000)
            {
                iVerticalAssist = 0;
            }
        }
        
        /// <summary>
        /// 出屏幕
        /// </summary>
        private void OutBullet()
        {
            foreach (var item in RowList)
            {
                if (item.Count == 0)
                {
                    continue;
                }
                var temp = item.First();
           
                // Only the oldest bullet in each lane is checked, and it goes once its right edge,
                // shifted by the offset, is left of 0. At most one bullet per lane leaves per
                // pass.
                if (Canvas.GetLeft(temp) + temp.ActualWidth + dTransformX <  0)//判断条件会影响效率
                {
                    // Dictionary entries pointing at this bullet are removed with it, so a later
                    // repeat of its text is queued again.
                    foreach (var k in DictTextBlock.Where(p => p.Value == temp).Select(p => p.Key).ToList())
                    {
                        DictTextBlock.Remove(k);
                    }
                    item.Remove(item.First());
                    cv.Children.Remove(temp);
                }
            }

        }

        /// <summary>
        /// 进屏幕
        /// </summary>
        private void EnterBullet()
        {
            if (QueueBullets.Count > 0)
            {
                int sizeM = 0;
                // Lanes are tried top to bottom, with sizeM as the lane index. Each lane takes at
                // most one bullet per pass, and the method returns once the queue is empty.
                foreach (var item in RowList)
                {
                    if (QueueBullets.Count <= 0)
                    {
                        return;
                    }

                    bool bPermission = false;
                    if (item.Count == 0)
                    {
                        bPermission = true;
                    }
                    else
                    {
                        var temp = item.Last();
                        // A non-empty lane accepts a new bullet only when its newest bullet's
                        // right edge plus a 60-pixel gap lies inside the canvas width.
                        if (Canvas.GetLeft(temp) + dTransformX + temp.ActualWidth + cDistance < cv.ActualWidth)
                        {
                            bPermission = true;
                        }
                    }
                    if (bPermission)
                    {
                        ///有权限作画
                        
                        string sdequeue = QueueBullets.Dequeue();
                        string mKey = sdequeue;
                        // A crowded canvas packs more texts into each bullet: above 20 children
                        // one more queued text is appended, and above 30 a second one. With 25
                        // children and queue a, b, c, the bullet shows ab and is keyed a.
                        if (cv.Children.Count > cMargin)
                        {
                            if (QueueBullets.Count > 0)
                            {
                                sdequeue += QueueBullets.Dequeue();
                            }
                            if (cv.Children.Count > 30 && QueueBullets.Count > 0)
                            {
                                sdequeue += QueueBullets.Dequeue();
                            }

                        }

                        BulletItemCtrl bullet = new BulletItemCtrl();
                        bullet.SetText(sdequeue);
                        if (dTransparency<1)
                        {
                            bullet.Opacity = dTransparency;
                        }
                        ////自带缩放功能
                        ScaleTransform st = new ScaleTransform()
                        {
                            ScaleX = 1,
                            ScaleY = 1,
                            CenterX = 0,
                            CenterY = 0
                        };
                        // The unit scale transform and Tag 1.0 give the repeat handler its
                        // starting scale.
                        bullet.RenderTransform = st;
                        //自定义一个标记，存储缩放大小
                        bullet.Tag = 1.0d;

                        ///垂直计算位置
                        Canvas.SetLeft(bullet, cv.ActualWidth-dTransformX);
                        // For example, lane 2 gets a top of 2 * 60 + 20 = 140.
                        double sizeH = sizeM * cDistance + cMargin;
                        Canvas.SetTop(bullet, sizeH);

                        item.Add(bullet);
                        cv.Children.Add(bullet);

                        if (!DictTextBlock.ContainsKey(mKey))
                        {
                            DictTextBlock.Add(mKey, bullet);
                        }
                        // Once more than 100 texts are queued, one extra is dropped from the front
                        // for each bullet placed.
                        if (QueueBullets.Count > 100)
                        {
                            QueueBullets.Dequeue();
                        }
                    }
                    ////下一个行
                    sizeM++;
                }
            }
        }

        #endregion

        /// <summary>
        /// 弹幕到来
        /// </summary>
        void BulletView_EventTalk(object sender,object e)
        {
            ZENTERIX.MessageNotice msg = e as ZENTERIX.MessageNotice;
            if (msg == null)
            {
                return;
            }

            //显示弹幕;
            // The event can arrive on another thread, so the queue and the bullets are touched
            // through the UI dispatcher.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Texts over 30 characters, or arriving while 200 are already queued, are dropped.
                if (msg.sContent.Length <= 30 && QueueBullets.Count < 200)
                {
                    // Repeated text still on screen enlarges that bullet instead of queuing a copy.
                    if (DictTextBlock.ContainsKey(msg.sContent))
                    {
                        try
                        {
                            // EnterBullet sets Tag to 1.0; a null Tag is reset to 1.0 and also
                            // raises the bullet to z-index 1.
                            if (DictTextBlock[msg.sContent].Tag == null)
                            {
                                double t = 1.0d;
                                DictTextBlock[msg.sContent].Tag = t;

                                Panel.SetZIndex(DictTextBlock[msg.sContent],1);
                            }
                            double d = (double)(DictTextBlock[msg.sContent].Tag);

                            if (d == 0)
                            {
                                d = 1;
                            }

                            // Each repeat grows the scale by a step that shrinks as the scale
                            // rises: 1.0 becomes 1.1, then 1.21; past 2, 3 and 4 the step falls to
                            // 6%, 3% and 1% per repeat.
                            if (d < 2)
                            {
                                d = d * 1.1;
                            }
                            else if (d < 3)
                            {
                                d = d * 1.06;
                            }
                            else if (d < 4)
                            {
                                d = d * 1.03;
                            }
                            else
                            {
                                d = d * 1.01;
                            }
                            DictTextBlock[msg.sContent].Tag = d;
                            ///g格式差点横向不居中
                            double x = Canvas.GetLeft(DictTextBlock[msg.sContent]);
                            ///改变坐标
                            Canvas.SetLeft(DictTextBlock[msg.sContent], x + 2);
                            //改变缩放
                            ScaleTransform st = new ScaleTransform()
                            {
                                ScaleX = d,
                                ScaleY = d,
                                CenterX = DictTextBlock[msg.sContent].ActualWidth / 2,
                                CenterY = DictTextBlock[msg.sContent].ActualHeight / 2
                            };
                            // Scaling is centred on the bullet's middle. Any failure, such as a
                            // Tag that is not a double, is ignored.
                            DictTextBlock[msg.sContent].RenderTransform = st;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        QueueBullets.Enqueue(msg.sContent);
                    }
                }
            });
        }
    }
}
