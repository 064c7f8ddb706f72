/*
 * Holds an editable list of products with one selected entry and exposes commands to select, add
 * and delete products. SelectProduct is a separate CProductModel built from the selected entry,
 * not the entry itself. The add command creates the new entry from SelectProduct and swaps its
 * width and height for rotations 1 and 3. The copy constructor rebuilds the list from another view
 * model and re-derives the selection from the checked item. DeleteEnable tracks whether more than
 * one product remains, and deletion refuses to go below one.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using SoldeTia.LedConnect;

namespace ObnoVan.LedConnect
{
    public class ProductViewModel : ViewModelBase
    {
        public ProductViewModel()
        {
            // SelectProduct stays null here, and ExecuteAddProduct dereferences it, so it must be
            // assigned before adding.
            m_listProductModel = new ObservableCollection<CProductModel>();
            SelectItemChanged = new RelayCommand(ExecuteSelectItemChanged);
            AddProduct = new RelayCommand(ExecuteAddProduct);
            DeleteProduct = new RelayCommand(ExecuteDeleteProduct);
        }

        public ProductViewModel(ProductViewModel vm)
        {
            // Each entry of vm gets its own new CProductModel, so adding or removing items here
            // leaves vm's list unchanged.
            List<CProductModel> list = new List<CProductModel>();
            for (int i = 0; i < vm.ListProductModel.Count; i++)
            {
                list.Add(new CProductModel(vm.ListProductModel[i]));
            }
            ListProductModel = new ObservableCollection<CProductModel>(list);
            // This index is only a fallback; InitSelectProduct replaces it with the first checked
            // item when one exists.
            SelectIndex = vm.SelectIndex;
            InitSelectProduct();
            if (list.Count > 1)
            {
                DeleteEnable = true;
            }
            else
            {
                DeleteEnable = false;
            }
            SelectItemChanged = new RelayCommand(ExecuteSelectItemChanged);
            AddProduct = new RelayCommand(ExecuteAddProduct);
            DeleteProduct = new RelayCommand(ExecuteDeleteProduct);
        }

        private void InitSelectProduct()
        {
            // The first checked item wins, and the field is written directly, so no SelectIndex
            // change notification is raised. With no checked item and an out-of-range index,
            // SelectProduct becomes a blank CProductModel.
            for (int i = 0; i < m_listProductModel.Count;i++ )
            {
                if(m_listProductModel[i].IsChecked)
                {
                    m_nSelectIndex = i;
                    break;
                }
            }

            if (m_listProductModel != null && m_nSelectIndex >= 0 && m_nSelectIndex < m_listProductModel.Count)
            {
                SelectProduct = new CProductModel(m_listProductModel[m_nSelectIndex]);
            }
            else
            {
                SelectProduct = new CProductModel();
            }
        }
        #region 属性
        private ObservableCollection<CProductModel> m_listProductModel;
        public ObservableCollection<CProductModel> ListProductModel
        {
            get { return m_listProductModel; }
            // Raises no change notification, so bound views are not told when the collection
            // object is replaced.
            set
            {
                m_listProductModel = value;
            }
        }

        private CProductModel m_cSelectProduct;
        public CProductModel SelectProduct
        {
            get { return m_cSelectProduct; }
            set
            {
                m_cSelectProduct = value;
                OnPropertyChanged("SelectProduct");
            }
        }

        private int m_nSelectIndex;
        public int SelectIndex
        {
            get { return m_nSelectIndex; }
            set
            {
                m_nSelectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }

        private bool m_bDeleteEnable;
        public bool DeleteEnable
        {
            get { return m_bDeleteEnable; }
            set
            {
                m_bDeleteEnable = value;
                OnPropertyChanged("DeleteEnable");
            }
        }
        #endregion

        [XmlIgnore]
        public RelayCommand SelectItemChanged { get; private set; }
        [XmlIgnore]
        public RelayCommand AddProduct { get; private set; }
        [XmlIgnore]
        public RelayCommand DeleteProduct { get; private set; }

        private void ExecuteSelectItemChanged()
        {
            // Out-of-range indexes, such as the -1 set during deletion, leave everything
            // unchanged. Otherwise exactly the selected item is checked and gets one icon string,
            // and every other item gets the other.
            if (m_nSelectIndex >= 0 && m_nSelectIndex < m_listProductModel.Count)
            {
                SelectProduct = new CProductModel(m_listProductModel[m_nSelectIndex]);
                for (int i = 0;i < m_listProductModel.Count;i ++)
                {
                    if(i == m_nSelectIndex)
                    {
                        m_listProductModel[i].IsChecked = true;
                        m_listProductModel[i].IsCheckIcon = "\uE62A";
                    }
                    else
                    {
                        m_listProductModel[i].IsChecked = false;
                        m_listProductModel[i].IsCheckIcon = "\uE68B";
                    }
                }
            }
        }

        private void ExecuteAddProduct()
        {
            CProductModel pProduct = new CProductModel(SelectProduct);
            // Rotations 1 and 3 swap dimensions: a 1920×1080 SelectProduct with RotationIndex 1 is
            // stored as 1080×1920.
            if (SelectProduct.RotationIndex == 1 || SelectProduct.RotationIndex == 3)
            {
                pProduct.Width = SelectProduct.Height;
                pProduct.Height = SelectProduct.Width;
            }
            
            for(int i = 0;i < ListProductModel.Count;i++)
            {
                // Names are compared with ==, so the match is exact and case-sensitive; a
                // duplicate sends the NameRepeat text on the AddProduct message token and adds
                // nothing.
                if(pProduct.ProductName == ListProductModel[i].ProductName)
                {
                    String strMessage = MainViewModel.GetTextValue("NameRepeat");
                    Messenger.Default.Send<Object>(strMessage, "AddProduct");
                    return;
                }
            }
            
            // The new entry is checked, but other entries keep their IsChecked flags here;
            // SelectIndex moves to it as the last position.
            pProduct.IsChecked = true;
            ListProductModel.Add(pProduct);
            SelectIndex = ListProductModel.Count - 1;
            if (ListProductModel.Count > 1)
            {
                DeleteEnable = true;
            }
            else
            {
                DeleteEnable = false;
            }
        }

        private void ExecuteDeleteProduct()
        {
            // Any exception, such as RemoveAt with a SelectIndex of -1, is swallowed, which can
            // leave SelectIndex at -1.
            try
            {
                // Stopping at one item keeps at least one product in the list.
                if (m_listProductModel.Count <= 1)
                {
                    return;
                }
                int nIndex = SelectIndex;
                // The index is parked at -1 during removal, so anything reading SelectIndex
                // meanwhile sees an out-of-range value, which ExecuteSelectItemChanged ignores.
                SelectIndex = -1;
                ListProductModel.RemoveAt(nIndex);
                if (ListProductModel.Count <= 1)
                {
                    DeleteEnable = false;
                }
                else
                {
                    DeleteEnable = true;
                }
                // Selection returns to the first item; e.g. deleting index 2 of 3 leaves 2 items,
                // DeleteEnable true and SelectIndex 0.
                SelectIndex = 0;
            }
            catch { }
        }
    }
}
