/*
 * Turns a DataSetObserver into a plain callback: each OnChanged notification runs the action given
 * at construction.
 */
using Android.Database;
using System;

namespace Telmezo.Droid
{
    public class NotificatingDataSetObserver : DataSetObserver
    {
        readonly Action _onChanged;

        public NotificatingDataSetObserver(Action onChanged)
        {
            _onChanged = onChanged;
        }

        public override void OnChanged()
        {
            _onChanged();
        }
    }
}
