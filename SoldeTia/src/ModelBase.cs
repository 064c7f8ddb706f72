/*
 * Base class for models that tell bound listeners a property changed; subclasses call
 * OnPropertyChanged with the property's name.
 */
using System.ComponentModel;

namespace SoldeTia
{
    /// <summary>
    /// 模型基类：属性变化通知（可被XmlSerializer序列化，不含公开可写属性）
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性已发生变化
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is copied to a local so the null check and the call use the same delegate,
            // even if the last handler unsubscribes between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
