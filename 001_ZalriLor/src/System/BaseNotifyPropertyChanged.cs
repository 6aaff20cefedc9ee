using System.ComponentModel;
using System.Linq.Expressions;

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
            var memberExpression = propertyExpression.Body as MemberExpression;
            string memberName = memberExpression.Member.Name;
            OnPropertyChanged(memberName);
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;
    }
}
