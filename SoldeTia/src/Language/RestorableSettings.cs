/*
 * Keeps a saved copy and a pending copy of a settings object. Callers edit CurrentSettings;
 * ApplyChanges copies pending into saved and RevertChanges copies saved into pending, and each
 * returns whether its target changed.
 */
using SoldeTia.Flags;

namespace SoldeTia.Language
{
    /// <summary>
    /// 用于保存旧的和新的ISettingsInfo，并创建
    /// 将一个复制到另一个。
    /// </summary>
    public class RestorableSettings<T> where T : ISettingsInfo, new()
    {
        private T _originalSettings;
        private T _changedSettings;

        public RestorableSettings()
        {
            _originalSettings = new T();
            _changedSettings = new T();
            // Starts the pending copy from the saved one through SetValues.
            RevertChanges();
        }

        /// <summary>
        /// 获取与保存状态不同的当前状态
        /// 使用ApplyChanges（）进行更改
        /// </summary>
        public T CurrentSettings
        {
            get { return _changedSettings; }
        }

        /// <summary>
        /// 获取最后保存的状态
        /// </summary>
        public T SavedSettings
        {
            get { return _originalSettings; }
        }

        /// <summary>
        /// 确定当前设置是否
        /// 不为上次保存的
        /// </summary>
        public bool AreChangesPending()
        {
            return (!_originalSettings.IsEqualTo(_changedSettings));
        }

        /// <summary>
        /// 将pendingsettings的值复制到saved settings
        /// </summary>
        public bool ApplyChanges()
        {
            // The two objects are never swapped or shared. Only values move between them through
            // SetValues, so the saved copy changes only here or through code that edits
            // SavedSettings directly.
            return _originalSettings.SetValues(_changedSettings);
        }

        /// <summary>
        /// 将pendingsettings的值设置为与savedsettings相等
        /// </summary>
        public bool RevertChanges()
        {
            return _changedSettings.SetValues(_originalSettings);
        }
    }
}
