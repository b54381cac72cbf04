/*
 * Plain index-and-text holder for a list entry; it raises no change notifications, so later edits
 * do not refresh bindings.
 */
using System;

namespace PresenterModel.Model
{
    public class MobileInfoModel
    {
        private int _index = 0;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        private string _displayString = "";
        public string DisplayString
        {
            get { return _displayString; }
            set { _displayString = value; }
        }

    }
}
