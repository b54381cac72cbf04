using System;
using System.Windows;
using System.Windows.Controls;
using DaldeVio;

namespace ZenterixPackage.Views
{
    /// <summary>
    /// The tool bar's package (背包): once the user is logged in (IsFuncLogin), a click lists the
    /// items of the user's card package (getUserCardPackage).
    /// </summary>
    public partial class PackageCtrl : UserControl
    {
        public Func<bool> IsFuncLogin { get; set; }

        public PackageCtrl()
        {
            InitializeComponent();
        }

        private async void PackageBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsFuncLogin != null && !IsFuncLogin())
                    return;
                ZENTERIX.GetUserCardPackageReq req = new ZENTERIX.GetUserCardPackageReq();
                req.tId = CenterUtility.ClientNet.UserId;
                req.eSource = 1;
                var rsp = await CenterUtility.ClientNet.ReqDataAsync<ZENTERIX.GetUserCardPackageReq, ZENTERIX.GetUserCardPackageResp>(req, "getUserCardPackage", true, "liveui");
                itemsCtrl.ItemsSource = rsp?.vUserCardItemCountLists;
                PackagePop.IsOpen = true;
            }
            catch { }
        }
    }
}
