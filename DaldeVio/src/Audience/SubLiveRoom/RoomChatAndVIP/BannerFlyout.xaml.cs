/*
 * Shows a prop-gift banner that slides in, plays a frame-by-frame image sequence, fades out its
 * text and then plays a leaving sequence. Four storyboards are built up front, and the effect type
 * picks one of them. Requests come in through the static InsertAnim, which hands each one to the
 * first idle instance in lsFlayout or, when every instance is busy, queues it in vBannerItems.
 * When an instance's storyboard completes, that instance marks itself idle, collapses and plays
 * the oldest queued request. Both static lists are guarded by locking vBannerItems, and InsertAnim
 * marshals StartAnim onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using RenriTro.Converter;

namespace DaldeVio.Audience.SubLiveRoom.RoomChatAndVIP
{
    /// <summary>
    /// BannerFlyout.xaml 的交互逻辑
    /// </summary>
    public partial class BannerFlyout :Grid
    {
        /// <summary>
        /// Holds pending requests in arrival order. It is also the lock object for both static
        /// lists, so InsertAnim and Banner_Completed touch lsFlayout and each instance's bReadyOk
        /// only while holding it.
        /// </summary>
        private static List<BannerItem> vBannerItems = new List<BannerItem>();
        /// <summary>
        /// Holds every constructed banner in construction order. InsertAnim scans it from the
        /// front, so when several instances are idle the earlier one is preferred.
        /// </summary>
        public static List<BannerFlyout> lsFlayout = new List<BannerFlyout>();
              
        /// <summary>
        /// One queued request, keeping the StartAnim arguments until an instance becomes idle.
        /// </summary>
        private class BannerItem
        {
            public int iEffectType { get; set; }
            public int iPropId { get; set; }
            public int iPropCount { get; set; }
            public string sNick { get; set; }
        }
        /// <summary>
        /// Storyboards for effect types 0 to 3, in order. Each is built once in _init and replayed
        /// by StartAnim.
        /// </summary>
        private Storyboard sbBanner1;
        private Storyboard sbBanner2;
        private Storyboard sbBanner3;
        private Storyboard sbBanner4;
        /// <summary>
        /// True while the instance is free to take a request. It starts true, so a new banner can
        /// be claimed at once; InsertAnim clears it before dispatching, and Banner_Completed sets
        /// it again.
        /// </summary>
        private bool bReadyOk = true;
        public BannerFlyout()
        {
            this.InitializeComponent();
            _init();
            // The add happens under the same lock that InsertAnim holds while enumerating
            // lsFlayout, so the list cannot change during a scan.
            lock (vBannerItems) lsFlayout.Add(this);
        }
        /// <summary>
        /// Builds all four storyboards: a shared fly-in, then a per-level stay sequence whose
        /// length decides when the text fades, then a leave sequence that starts at that same
        /// moment. Any exception is swallowed, which leaves whatever children were already added.
        /// </summary>
        private void _init()
        {
            try
            {
                sbBanner1 = new Storyboard();
                sbBanner2 = new Storyboard();
                sbBanner3 = new Storyboard();
                sbBanner4 = new Storyboard();

                // Running totals of stay time in ms for each storyboard, adding 90 per stay frame.
                // Each total becomes the start of that storyboard's text fade-out and the offset
                // for its leave frames.
                int iAt1 = 0; int iAt2 = 0; int iAt3 = 0; int iAt4 = 0;
                //设置飞入
                DoubleAnimation dbAn = new DoubleAnimation();
                // The same three intro animations go into all four storyboards: animGrid slides
                // from Left 310 to 0 in 0.4 s while fading in over 0.7 s, and infoLayout fades in
                // over 0.5 s.
                dbAn.From = 310.0;
                dbAn.To = 0.0;
                dbAn.Duration = new Duration(TimeSpan.FromSeconds(0.4));
                Storyboard.SetTargetProperty(dbAn, new PropertyPath(Canvas.LeftProperty));
                Storyboard.SetTarget(dbAn, animGrid);
                sbBanner1.Children.Add(dbAn);
                sbBanner2.Children.Add(dbAn);
                sbBanner3.Children.Add(dbAn);
                sbBanner4.Children.Add(dbAn);

                DoubleAnimation dbAn11 = new DoubleAnimation();
                dbAn11.From = 0;
                dbAn11.To = 1;
                dbAn11.Duration = new Duration(TimeSpan.FromSeconds(0.7));
                Storyboard.SetTargetProperty(dbAn11, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn11, animGrid);
                sbBanner1.Children.Add(dbAn11);
                sbBanner2.Children.Add(dbAn11);
                sbBanner3.Children.Add(dbAn11);
                sbBanner4.Children.Add(dbAn11);


                DoubleAnimation dbAn0 = new DoubleAnimation();
                dbAn0.From = 0;
                dbAn0.To = 1;
                dbAn0.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                Storyboard.SetTargetProperty(dbAn0, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn0, infoLayout);
                sbBanner1.Children.Add(dbAn0);
                sbBanner2.Children.Add(dbAn0);
                sbBanner3.Children.Add(dbAn0);
                sbBanner4.Children.Add(dbAn0);

                // Level 1 stay has 21 frames at i*90 ms. Because j = i/2, each of images 0 to 10
                // is shown for two frames (180 ms), and iAt1 ends at 21*90 = 1890 ms.
                for (int i = 0; i <= 20; i++)//播放效果
                {
                    int j = i / 2;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/1/stay/" + j.ToString() + ".png";
                     ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    // Each frame is its own one-key animation on animLayout.Source, so the image
                    // switches at i*90 ms from the storyboard's start.
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner1.Children.Add(o);
                    iAt1 += 90;
                }

                // Level 2 stay has 39 frames covering images 0 to 19, which gives iAt2 = 3510 ms.
                for (int i = 0; i <= 38; i++)//播放效果
                {
                    int j = i / 2;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/2/stay/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner2.Children.Add(o);
                    iAt2 += 90;
                }

                // Level 3 uses the same counts as level 2, so iAt3 is also 3510 ms.
                for (int i = 0; i <= 38; i++)//播放效果
                {
                    int j = i / 2;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/3/stay/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner3.Children.Add(o);
                    iAt3 += 90;
                }

                // Level 4 stay has 49 frames covering images 0 to 24, which gives iAt4 = 4410 ms.
                for (int i = 0; i <= 48; i++)//播放效果
                {
                    int j = i / 2;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/4/stay/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner4.Children.Add(o);

                    iAt4 += 90;
                }

                // infoLayout fades out over 0.3 s, starting when the stay frames end (at 1890 ms
                // for level 1), so the text disappears as the leave sequence begins.
                DoubleAnimation dbAn1 = new DoubleAnimation();
                dbAn1.From = 1;
                dbAn1.To = 0;
                dbAn1.BeginTime = TimeSpan.FromMilliseconds(iAt1);
                dbAn1.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTargetProperty(dbAn1, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn1, infoLayout);
                sbBanner1.Children.Add(dbAn1);


                DoubleAnimation dbAn2 = new DoubleAnimation();
                dbAn2.From = 1;
                dbAn2.To = 0;
                dbAn2.BeginTime = TimeSpan.FromMilliseconds(iAt2);
                dbAn2.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTargetProperty(dbAn2, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn2, infoLayout);
                sbBanner2.Children.Add(dbAn2);

                DoubleAnimation dbAn3 = new DoubleAnimation();
                dbAn3.From = 1;
                dbAn3.To = 0;
                dbAn3.BeginTime = TimeSpan.FromMilliseconds(iAt3);
                dbAn3.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTargetProperty(dbAn3, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn3, infoLayout);
                sbBanner3.Children.Add(dbAn3);

                DoubleAnimation dbAn4 = new DoubleAnimation();
                dbAn4.From = 1;
                dbAn4.To = 0;
                dbAn4.BeginTime = TimeSpan.FromMilliseconds(iAt4);
                dbAn4.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTargetProperty(dbAn4, new PropertyPath("Opacity"));
                Storyboard.SetTarget(dbAn4, infoLayout);
                sbBanner4.Children.Add(dbAn4);

                // Leave frames show each image once, 90 ms apart, offset by the stay time. Level
                // 1's 16 frames run from 1890 to 1890 + 15*90 = 3240 ms, later than the fade's end
                // at 2190 ms, so the last frame marks the end of the storyboard.
                for (int j = 0; j <= 15; j++)//播放效果
                {
                    int i = j;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/1/leave/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(iAt1+ i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner1.Children.Add(o);
                }

                // Level 2 has 25 leave frames; the last one falls at 3510 + 24*90 = 5670 ms.
                for (int j = 0; j <= 24; j++)//播放效果
                {
                    int i = j;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/2/leave/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(iAt2 + i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner2.Children.Add(o);
                }

                // Level 3 has the same 25 frames, also ending at 5670 ms.
                for (int j = 0; j <= 24; j++)//播放效果
                {
                    int i = j;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/3/leave/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(iAt3 + i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner3.Children.Add(o);
                }

                // Level 4 has 20 leave frames; the last one falls at 4410 + 19*90 = 6120 ms.
                for (int j = 0; j <= 19; j++)//播放效果
                {
                    int i = j;
                    string sUri = "pack://application:,,,/../Resources/images/propbanner/bannerlevel/4/leave/" + j.ToString() + ".png";
                    ObjectAnimationUsingKeyFrames o = new ObjectAnimationUsingKeyFrames();
                    BitmapImage bmpi = new BitmapImage(new Uri(sUri));
                    DiscreteObjectKeyFrame linearFrame = new DiscreteObjectKeyFrame();
                    linearFrame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromMilliseconds(iAt4 + i * 90));
                    linearFrame.Value = bmpi;
                    o.KeyFrames.Add(linearFrame);

                    Storyboard.SetTargetProperty(o, new PropertyPath("Source"));
                    Storyboard.SetTarget(o, animLayout);
                    sbBanner4.Children.Add(o);
                }

                // All four storyboards share one handler, and that handler is what frees the
                // instance and drains the queue.
                sbBanner1.Completed += Banner_Completed;
                sbBanner2.Completed += Banner_Completed;
                sbBanner3.Completed += Banner_Completed;
                sbBanner4.Completed += Banner_Completed;
            }
            catch
            { }
        }
        /// <summary>
        /// Raised on the UI thread when a storyboard ends. Under the lock it marks the instance
        /// idle and hides it; if requests are waiting, it plays the oldest one right here.
        /// StartAnim clears bReadyOk again before the lock is released, so InsertAnim cannot claim
        /// the instance in between.
        /// </summary>
        private void Banner_Completed(object sender, EventArgs e)
        {
            try
            {
                lock (vBannerItems)
                {
                bReadyOk = true;            
                this.Visibility = Visibility.Collapsed;
                if (vBannerItems.Count > 0)
                {
                    // ElementAt(0) followed by RemoveAt(0) takes the head of the list, so queued
                    // requests play first in, first out.
                    BannerItem item = vBannerItems.ElementAt(0);
                    vBannerItems.RemoveAt(0);
                    StartAnim(item.iEffectType, item.iPropId, item.iPropCount, item.sNick);
                }                         
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Fills in the nick, count and prop icon, shows the banner and begins the storyboard for
        /// the effect type. bReadyOk is cleared first, so the instance counts as busy even when
        /// this is called directly.
        /// </summary>
        public void StartAnim(int iEffectType, int iPropId, int iPropCount,string sNick)
        {
            try
            {
                bReadyOk = false;
                // The prop id goes through the PropToBmp converter; a result that is not a
                // BitmapImage becomes null, so the icon shows nothing.
                BitmapImage propbmp = new PropToBmp().Convert(iPropId, null, null, null) as BitmapImage;
                this.txNick.Text = sNick;
                this.txCount.Text = iPropCount.ToString();
                propIcon.Source = propbmp;
                this.Visibility = Visibility.Visible;

                // Values 0 to 3 select sbBanner1 to sbBanner4; any other value begins no
                // storyboard.
                switch (iEffectType)
                {
                    case 0:
                        sbBanner1.Begin();
                        break;
                    case 1:
                        sbBanner2.Begin();
                        break;
                    case 2:
                        sbBanner3.Begin();
                        break;
                    case 3:
                        sbBanner4.Begin();
                        break;
                    default:
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Can be called off the UI thread, because the StartAnim call is dispatched through
        /// DispatcherHelper. Under the lock it claims the first idle instance and returns, clearing
        /// bReadyOk before the dispatch so a second call cannot pick the same instance. When no
        /// instance is idle, the request is appended to vBannerItems for Banner_Completed to pick
        /// up.
        /// </summary>
        public static void InsertAnim(int iEffectType, int iPropId, int iPropCount,string sNick)
        {
            try
            {
                lock (vBannerItems)
                {
                foreach (var flayout in lsFlayout)
                {
                    if (flayout.bReadyOk)
                    {
                        flayout.bReadyOk = false;
                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            flayout.StartAnim(iEffectType, iPropId, iPropCount, sNick);
                        });
                        return;
                    }
                }
                
                
                BannerItem pitem = new BannerItem();
                pitem.iEffectType = iEffectType;
                pitem.iPropId = iPropId;
                pitem.iPropCount = iPropCount;
                pitem.sNick = sNick;
                vBannerItems.Add(pitem);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Drops only the pending requests. Banners already playing finish normally and then
        /// collapse, since they find the queue empty.
        /// </summary>
        public static void Clear()
        {
            try
            {               
                lock (vBannerItems) vBannerItems.Clear();
            }
            catch
            { }
        }       
    }
}
