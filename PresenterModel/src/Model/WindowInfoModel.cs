/*
 * Plain holder pairing a 64-bit HWnd value with display text; without change notification, edits
 * after binding do not reach the UI.
 */
using System;

namespace PresenterModel.Model
{
    public class WindowInfoModel
    {
        private Int64 _hWnd = 0;
        public Int64  HWnd
        {
            get { return _hWnd; }
            set { _hWnd = value; }
        }

        private string _displayString="";
        public string DisplayString
        {
            get { return _displayString; }
            set { _displayString = value; }
        }

    }
}
