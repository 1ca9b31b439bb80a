/*
 * Chains IDataFilter<T> stages. Apply passes the value through DataFilterList in list order, each
 * stage taking the previous stage's output, and stores the final result in Data. With an empty
 * list the input comes back unchanged. Stage order matters, because each filter keeps its own
 * history.
 */
using System.Collections.Generic;
using System.Numerics;

namespace Garnoria.Data.Filtering
{
    public class DataFilterSet<T>
    {
        public T Data { get; private set; }
        public List<IDataFilter<T>> DataFilterList { get; internal set; }


        public DataFilterSet()
        {
            Data = default;

            DataFilterList = new List<IDataFilter<T>>();
        }

        public T Apply(T data)
        {
            for (int i = 0; i < DataFilterList.Count; i++)
            {
                data = DataFilterList[i].Apply(data);
            }

            this.Data = data;

            return Data;
        }

        /// <summary>
        /// Read-only index into the stage list; an out-of-range index throws the List exception.
        /// </summary>
        public IDataFilter<T> this[int i]
        { get
            {
                return DataFilterList[i];
                }
        }

    }

}
