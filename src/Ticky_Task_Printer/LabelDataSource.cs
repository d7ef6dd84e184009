using System.Collections.Generic;

namespace Ticky_Task_Printer
{
    /// <summary>
    /// The label's data source: one record holding the given value.
    /// </summary>
    public class LabelDataSource<T> : List<T>
    {
        public LabelDataSource(T value)
        {
            Add(value);
        }
    }
}
