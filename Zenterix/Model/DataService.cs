using System;

namespace Zenterix.Model
{
    /// <summary>
    /// Returns a fixed item synchronously with no error, so callers get the callback before GetData
    /// returns.
    /// </summary>
    public class DataService : IDataService
    {
        public void GetData(Action<DataItem, Exception> callback)
        {
            // Use this to connect to the actual data service

            var item = new DataItem("Welcome to MVVM Light");
            callback(item, null);
        }
    }
}
