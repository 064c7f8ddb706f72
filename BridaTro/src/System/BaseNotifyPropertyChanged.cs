/*
 * Raises PropertyChanged for subclasses, either from a property name string or from a lambda such
 * as () => Count, whose member name is read from the expression. With no subscribers, nothing is
 * raised.
 */
using System.Linq.Expressions;
using System.Windows.Threading;

namespace System
{
    /// <summary>
    /// INotifyPropertyChanged派生类
    /// </summary>
    public class BaseNotifyPropertyChanged : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 通知属性已发生变化
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 通知属性已发生变化
        /// </summary>
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The lambda must be a direct member access; any other body makes this cast yield
            // null.
            var body = propertyExpression.Body as MemberExpression;
            var fieldName = body.Member.Name;
            OnPropertyChanged(fieldName);
        }


        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }

}
