/*
 * Bindable description of one panel product: a name, pixel width and height, a rotation held as an
 * index into Constants.RotationArray together with its display string, and a checked flag with its
 * icon string. Every setter raises a change notification. The copy constructor rebuilds the two
 * derived strings from the copied index and flag.
 */
namespace SoldeTia
{
    namespace LedConnect
    {
        public class CProductModel : ModelBase
        {
            private string m_strProductName;
            private int m_nWidth;
            private int m_nHeight;
            private int m_nRotationIndex;
            private string m_strRotationValue;
            private bool m_isChecked;
            private string m_isCheckIcon;

            public string ProductName
            {
                get { return m_strProductName; }
                set { m_strProductName = value; OnPropertyChanged("ProductName"); }
            }

            public int Width { get { return m_nWidth; } set { m_nWidth = value; OnPropertyChanged("Width"); } }
            public int Height { get { return m_nHeight; } set { m_nHeight = value; OnPropertyChanged("Height"); } }

            /// <summary>
            /// Setting the index also sets RotationValue from Constants.RotationArray, so the value
            /// must be a valid position in that array. The two properties stay in step only when
            /// the index is set through here.
            /// </summary>
            public int RotationIndex
            {
                get { return m_nRotationIndex; }
                set { m_nRotationIndex = value; RotationValue = Constants.RotationArray[m_nRotationIndex]; OnPropertyChanged("RotationIndex"); }
            }

            public string RotationValue
            {
                get { return m_strRotationValue; }
                set { m_strRotationValue = value; OnPropertyChanged("RotationValue"); }
            }

            public bool IsChecked
            {
                get { return m_isChecked; }
                set { m_isChecked = value; OnPropertyChanged("IsChecked"); }
            }

            public string IsCheckIcon
            {
                get { return m_isCheckIcon; }
                set { m_isCheckIcon = value; OnPropertyChanged("IsCheckIcon"); }
            }

            /// <summary>
            /// m_nRotationIndex keeps its default of 0, so RotationValue starts as the first entry
            /// of Constants.RotationArray.
            /// </summary>
            public CProductModel()
            {
                m_strProductName = "P4";
                m_nHeight = 32;
                m_nWidth = 32;

                m_strRotationValue = Constants.RotationArray[m_nRotationIndex];
                IsChecked = true;
                m_isCheckIcon = "\ue68b";
            }

            /// <summary>
            /// RotationValue is looked up again from the copied index rather than copied, and the
            /// icon is chosen from the copied IsChecked.
            /// </summary>
            public CProductModel(CProductModel product)
            {
                m_strProductName = product.ProductName;
                m_nWidth = product.Width;
                m_nHeight = product.Height;
                m_nRotationIndex = product.RotationIndex;
                m_strRotationValue = Constants.RotationArray[m_nRotationIndex];
                IsChecked = product.IsChecked;

                m_isCheckIcon = IsChecked ? "\ue62a" : "\ue68b";
            }
        }
    }
}
