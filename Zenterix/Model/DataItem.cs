/*
 * Holds a title that only the constructor sets.
 */
namespace Zenterix.Model
{
    public class DataItem
    {
        public string Title { get; private set; }

        public DataItem(string title)
        {
            Title = title;
        }
    }
}
