/*
 * Base class implementing INotifyPropertyChanged. It raises PropertyChanged by name or from a
 * property lambda, and Set stores a field, then notifies using the caller's member name.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace System
{
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Only a direct member access such as () => Name works; any other body makes the cast
            // yield null and the next line throw.
            var memberExpression = propertyExpression.Body as MemberExpression;
            string memberName = memberExpression.Member.Name;
            OnPropertyChanged(memberName);
        }

        /// <summary>Sets a property's field and raises PropertyChanged for it.</summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Raises the event even when the new value equals the old one.
            field = value;
            OnPropertyChanged(propertyName);
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;
    }
}
