/*
 * Abstract base for a named, activatable component that owns a list of data objects and notifies
 * StateChanged subscribers without waiting for them.
 */
using System;
using System.Collections.Generic;

namespace Garnoria.Data
{
    public abstract class DataComponent : IDataComponent
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public List<IDataObject> DataObjectList { get; internal set; }

        public DataComponent(Guid id, string name, bool isActive)
        {
            Id = id;
            Name = name;
            IsActive = isActive;

            // The list starts empty rather than null, so objects can be added right away.
            DataObjectList = new List<IDataObject>();
        }

        public event EventHandler StateChanged;

        public void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                foreach (EventHandler del in StateChanged.GetInvocationList())
                    del?.BeginInvoke(this, e, null, null);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
