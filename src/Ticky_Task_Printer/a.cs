using System.Collections.Generic;

namespace Ticky_Task_Printer
{
    /// <summary>
    /// The label's data source: one record holding the given value.
    /// </summary>
    public class a<T> : List<T>
    {
        public a(T value)
        {
            Add(value);
        }
    }
}
