/*
 * Abstract base for a named, activatable model that owns a list of components and notifies
 * StateChanged subscribers without waiting for them.
 */
using System;
using System.Collections.Generic;

namespace Garnoria.Data
{
    public abstract class DataModel : IDataModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Only this assembly can replace the list, but any caller can still add or remove
        /// components.
        /// </summary>
        public List<IDataComponent> DataComponentList { get; internal set; }

        public DataModel(Guid id, string name, bool isActive)
        {
            Id = id;
            Name = name;
            IsActive = isActive;

            DataComponentList = new List<IDataComponent>();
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
