/*
 * Shows one bullet's text in a bordered block; SetText sets the text and draws a 1-pixel border
 * only for the user's own messages.
 */
namespace DaldeVio.Audience.SubLiveRoom.RoomBullet
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public partial class BulletItemCtrl : UserControl
    {
        /// <summary>
        /// Fixed thickness values reused by each SetText call.
        /// </summary>
        private Thickness NoneThick = new Thickness(0.0);
        private Thickness SelfThick = new Thickness(1.0);

        public BulletItemCtrl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns an empty string if reading the text block throws.
        /// </summary>
        public string GetText()
        {
            try
            {
                return this.tx.Text;
            }
            catch (Exception)
            {
            }
            return "";
        }

        public void SetText(string s, bool self)
        {
            try
            {
                this.tx.Text = s;
                if (self)
                {
                    this.border.BorderThickness = this.SelfThick;
                }
                else
                {
                    this.border.BorderThickness = this.NoneThick;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
