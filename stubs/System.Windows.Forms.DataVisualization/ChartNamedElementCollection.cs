// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Collections.ObjectModel;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A list of chart elements that are also found by name; every change asks the owning chart
    /// to paint again.
    /// </summary>
    public abstract class ChartNamedElementCollection<T> : Collection<T> where T : class
    {
        internal Chart Owner;

        internal ChartNamedElementCollection(Chart owner)
        {
            Owner = owner;
        }

        protected abstract string NameOf(T item);

        protected abstract void SetName(T item, string name);

        /// <summary>
        /// The first part of the names given to elements added without one ("Series" gives Series1, Series2, ...)
        /// </summary>
        protected abstract string Prefix { get; }

        protected virtual void Attach(T item)
        {
        }

        void NameIfNeeded(T item)
        {
            if (!string.IsNullOrEmpty(NameOf(item)))
                return;
            int n = 1;
            while (FindByName(Prefix + n) != null)
                n++;
            SetName(item, Prefix + n);
        }

        public T this[string name]
        {
            get
            {
                T item = FindByName(name);
                if (item == null)
                    throw new ArgumentException(string.Format("A chart element with the name '{0}' could not be found in the '{1}'.", name, GetType().Name));
                return item;
            }
        }

        public T FindByName(string name)
        {
            foreach (T item in this)
                if (NameOf(item) == name)
                    return item;
            return null;
        }

        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (NameOf(this[i]) == name)
                    return i;
            return -1;
        }

        protected override void InsertItem(int index, T item)
        {
            NameIfNeeded(item);
            if (FindByName(NameOf(item)) != null)
                throw new ArgumentException(string.Format("A chart element with the name '{0}' already exists in the '{1}'.", NameOf(item), GetType().Name));
            base.InsertItem(index, item);
            Attach(item);
            Changed();
        }

        protected override void SetItem(int index, T item)
        {
            NameIfNeeded(item);
            base.SetItem(index, item);
            Attach(item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        internal void Changed()
        {
            if (Owner != null)
                Owner.Redraw();
        }
    }
}
