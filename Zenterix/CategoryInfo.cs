/*
 * Pairs a category name with a bindable collection of GameFixInfo entries.
 */
using ZENTERIX;
using System.Collections.ObjectModel;

namespace Zenterix
{
    public  class CategoryInfo
    {
        public string CategoryName { get; set; }

        public ObservableCollection<GameFixInfo> vGameFixInfo { get; set; }
    }
}
