using System;
using Zenterix.Model;

namespace Zenterix.Design
{
    /// <summary>
    /// The data source the designer gets (ViewModelLocator registers it in design mode).
    /// </summary>
    public class DesignDataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            var item = new DataItem("Welcome to MVVM Light [design]");
            callback(item, null);
        }
    }
}
