using System;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using DaldeVio.ViewModel;

namespace DaldeVio
{
    /// <summary>
    /// The content window that MainWindow owns and places over its content row. It holds the mode page
    /// (AudiencePage at start) and switches it on NavToPage(type, "ModePage"); each page is created once.
    /// </summary>
    public partial class ContentWindow : Window
    {
        private readonly Dictionary<Type, object> pages = new Dictionary<Type, object>();

        public ContentWindow()
        {
            InitializeComponent();
            MainViewModel.Instance().ContentWin = this;
            Messenger.Default.Register<Type>(this, "ModePage", ShowPage);
            ShowPage(typeof(Audience.AudiencePage));
        }

        private void ShowPage(Type type)
        {
            try
            {
                if (type == null)
                    return;
                object page;
                if (!pages.TryGetValue(type, out page))
                {
                    page = Activator.CreateInstance(type);
                    pages[type] = page;
                }
                contentFrame.Navigate(page);
            }
            catch { }
        }
    }
}
