using System;

namespace Zenterix.Model
{
    /// <summary>
    /// The MVVM Light template's data source that MainViewModel reads its welcome title from.
    /// </summary>
    public interface IDataService
    {
        void GetData(Action<DataItem, Exception> callback);
    }
}
