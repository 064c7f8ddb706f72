/*
 * The tool's user settings: the test window's position and size and the grid and cell test
 * values. FrmTestTool reads them when it opens and saves them when it closes.
 */
using System.Configuration;
using System.Drawing;

namespace BelreDor.BLL.Test
{
    /// <summary>
    /// Typed wrapper over ApplicationSettingsBase. Each property is a user-scoped setting whose
    /// value lives in the base class's store and is reached through the string indexer. Assigning a
    /// property changes only the in-memory value until Save is called on the instance.
    /// </summary>
    internal sealed class MainSetting : ApplicationSettingsBase
    {
        /// <summary>
        /// Created once, when the class is first used. Synchronized marks the settings object as
        /// thread-safe, and every caller shares it through Default.
        /// </summary>
        private static MainSetting defaultInstance = (MainSetting)Synchronized(new MainSetting());

        public static MainSetting Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Until a saved user value exists, the getter returns the DefaultSettingValue text
        /// converted to the property's type, here 0. The setting's name is the property name.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int X
        {
            // The indexer key must match the property name exactly, because the base class builds
            // its list of settings from the properties; renaming only one side breaks the lookup.
            // The cast unboxes, so the stored value must be an int.
            get { return (int)this["X"]; }
            set { this["X"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int Y
        {
            get { return (int)this["Y"]; }
            set { this["Y"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("256")]
        public int Width
        {
            get { return (int)this["Width"]; }
            set { this["Width"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("256")]
        public int Height
        {
            get { return (int)this["Height"]; }
            set { this["Height"] = value; }
        }

        /// <summary>
        /// Colour defaults are strings such as "White" that the Color type converter turns into a
        /// Color, so any new default must be a form that converter accepts.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("White")]
        public Color Gird_ForeColor
        {
            get { return (Color)this["Gird_ForeColor"]; }
            set { this["Gird_ForeColor"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Black")]
        public Color Gird_BlackColor
        {
            get { return (Color)this["Gird_BlackColor"]; }
            set { this["Gird_BlackColor"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("500")]
        public int Gird_Speed
        {
            get { return (int)this["Gird_Speed"]; }
            set { this["Gird_Speed"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("16")]
        public int Gird_Scale
        {
            get { return (int)this["Gird_Scale"]; }
            set { this["Gird_Scale"] = value; }
        }

        /// <summary>
        /// EGrid flags as an int (2 = vertical lines).
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2")]
        public int Gird_Type
        {
            get { return (int)this["Gird_Type"]; }
            set { this["Gird_Type"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Red")]
        public Color Unit_ForeColor
        {
            get { return (Color)this["Unit_ForeColor"]; }
            set { this["Unit_ForeColor"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("Black")]
        public Color Unit_BlackColor
        {
            get { return (Color)this["Unit_BlackColor"]; }
            set { this["Unit_BlackColor"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("8")]
        public int Unit_CNum
        {
            get { return (int)this["Unit_CNum"]; }
            set { this["Unit_CNum"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("8")]
        public int Unit_RNum
        {
            get { return (int)this["Unit_RNum"]; }
            set { this["Unit_RNum"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("32")]
        public int Unit_Width
        {
            get { return (int)this["Unit_Width"]; }
            set { this["Unit_Width"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("32")]
        public int Unit_Height
        {
            get { return (int)this["Unit_Height"]; }
            set { this["Unit_Height"] = value; }
        }
    }
}
