/*
 * Holds bindable model data for the multi-function feature: timed power entries, per-card and
 * overall power switch states, and a per-device container tying them together. Each property
 * setter stores its value, then calls OnPropertyChanged from ModelBase with the property's name.
 * Some setters also update a linked display property, so changing a date, time, control type or
 * power state raises notifications for its text form as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using SoldeTia.Language;

namespace SoldeTia.MultiFunction
{
    /// <summary>
    /// One scheduled power entry: a start date and time, a control type shown through a localized
    /// label, a power index and an on/off state with its text.
    /// </summary>
    public class CAutoPowerModel : ModelBase
    {
        private int m_nIndex;
        private DateTime m_dtStart;
        private string m_strStartTime;
        private string m_strShowTime;
        private int m_nControlType;
        private string m_strControlType;
        private int m_nPowerIndex;
        private bool m_bPowerState;
        private string m_strPowerState;
        /// <summary>
        /// Localized labels indexed by ControlType; only two entries are added, so the valid types
        /// are 0 and 1.
        /// </summary>
        List<string> listType;

        public int Index {
            get { return m_nIndex; }
            set { 
                m_nIndex = value; 
                OnPropertyChanged("Index"); 
            }
        }

        public DateTime StartDate {
            get { return m_dtStart; }
            set {
                m_dtStart = value;
                // Rebuilds the display text as date plus time; "/" in the format is the culture's
                // date separator, so the text can differ between cultures.
                ShowTime = m_dtStart.ToString("yyyy/MM/dd") + " " + m_strStartTime;
                OnPropertyChanged("StartDate"); 
            }
        }

        public string StartTime
        {
            get { return m_strStartTime; }
            set
            {
                m_strStartTime = value;
                // Mirrors StartDate's setter, so whichever of the two changes, ShowTime stays date
                // + " " + time.
                ShowTime = m_dtStart.ToString("yyyy/MM/dd") + " " + m_strStartTime;
                OnPropertyChanged("StartTime");
            }
        }

        public string ShowTime
        {
            get { return m_strShowTime; }
            set
            {
                m_strShowTime = value;
                OnPropertyChanged("ShowTime");
            }
        }

        public int ControlType {
            get { return m_nControlType; }
            set { 
                m_nControlType = value;
                // A ControlType other than 0 or 1 makes this list lookup throw
                // ArgumentOutOfRangeException.
                ShowControlType = listType[m_nControlType];
                OnPropertyChanged("ControlType"); 
            }
        }

        public string ShowControlType
        {
            get { return m_strControlType; }
            set
            {
                m_strControlType = value;
                OnPropertyChanged("ShowControlType");
            }
        }

        public int PowerIndex {
            get { return m_nPowerIndex; }
            set { 
                m_nPowerIndex = value;
                OnPropertyChanged("PowerIndex");
            }
        }

        public bool PowerState {
            get { return m_bPowerState; }
            set
            {
                m_bPowerState = value;
                // strPowerState is filled only through this setter; the constructor leaves it null
                // until PowerState is first assigned.
                if (m_bPowerState) {
                    strPowerState = "ON";
                } else {
                    strPowerState = "OFF";
                }
                OnPropertyChanged("PowerState");
            }
        }

        public string strPowerState {
            get { return m_strPowerState; }
            set
            {
                m_strPowerState = value;
                OnPropertyChanged("strPowerState");
            }
        }

        /// <summary>
        /// Defaults to control type 0, power index 1, today's date at midnight and the current time
        /// as "HH:mm".
        /// </summary>
        public CAutoPowerModel()
        {
            UILanguageDefn UI = new UILanguageDefn();
            listType = new List<string>();
            listType.Add(UI.GetTextValue("OnlyOneControl"));
            listType.Add(UI.GetTextValue("CycleControl"));
            PowerIndex = 1;
            // Assigned to the field directly, so no change notification is raised for the initial
            // label.
            m_strControlType = listType[m_nControlType];
            m_dtStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            m_strStartTime = DateTime.Now.ToString("HH:mm");
            m_strShowTime = m_dtStart.ToString("yyyy/MM/dd") + " " + m_strStartTime;
        }

        /// <summary>
        /// Copies fields directly, so no change notifications fire, and the label text comes from
        /// the source; listType is rebuilt from the current language for later ControlType changes.
        /// </summary>
        public CAutoPowerModel(CAutoPowerModel model)
        {
            UILanguageDefn UI = new UILanguageDefn();
            listType = new List<string>();
            listType.Add(UI.GetTextValue("OnlyOneControl"));
            listType.Add(UI.GetTextValue("CycleControl"));
            m_nIndex = model.m_nIndex;
            m_dtStart = model.m_dtStart;
            m_strStartTime = model.m_strStartTime;
            m_strShowTime = model.m_strShowTime;
            m_nControlType = model.m_nControlType;
            m_strControlType = model.m_strControlType;
            m_nPowerIndex = model.m_nPowerIndex;
            m_bPowerState = model.m_bPowerState;
            m_strPowerState = model.m_strPowerState;
        }
    }

    /// <summary>
    /// Per-card switch state: a name, icon, index and six power flags, plus a collection of child
    /// models of the same type that allows a nested list.
    /// </summary>
    public class CMultiControCardlModel : ModelBase
    {
        private string _Text;
        private bool m_bPower1;
        private bool m_bPower2;
        private bool m_bPower3;
        private bool m_bPower4;
        private bool m_bPower5;
        private bool m_bPower6;
        private ObservableCollection<CMultiControCardlModel> m_listMultiFunctionModel;

        /// <summary>
        /// CardIcon and Index are plain auto-properties and raise no change notification.
        /// </summary>
        public string CardIcon { get; set; }

        public string CardName
        {
            get { return _Text; }
            set
            {
                _Text = value;
                OnPropertyChanged("CardName");
            }
        }

        public int Index { get; set; }

        public bool Power1
        {
            get { return m_bPower1; }
            set
            {
                m_bPower1 = value;
                OnPropertyChanged("Power1");
            }
        }

        public bool Power2
        {
            get { return m_bPower2; }
            set
            {
                m_bPower2 = value;
                OnPropertyChanged("Power2");
            }
        }

        public bool Power3
        {
            get { return m_bPower3; }
            set
            {
                m_bPower3 = value;
                OnPropertyChanged("Power3");
            }
        }

        public bool Power4
        {
            get { return m_bPower4; }
            set
            {
                m_bPower4 = value;
                OnPropertyChanged("Power4");
            }
        }

        public bool Power5
        {
            get { return m_bPower5; }
            set
            {
                m_bPower5 = value;
                OnPropertyChanged("Power5");
            }
        }

        public bool Power6
        {
            get { return m_bPower6; }
            set
            {
                m_bPower6 = value;
                OnPropertyChanged("Power6");
            }
        }

        public ObservableCollection<CMultiControCardlModel> ListMultiFunctionModel
        {
            get { return m_listMultiFunctionModel; }
            set
            {
                m_listMultiFunctionModel = value;
                OnPropertyChanged("ListMultiFunctionModel");
            }
        }

        /// <summary>
        /// All six power flags start on.
        /// </summary>
        public CMultiControCardlModel()
        {
            m_bPower1 = true;
            m_bPower2 = true;
            m_bPower3 = true;
            m_bPower4 = true;
            m_bPower5 = true;
            m_bPower6 = true;
        }
    }
    
    /// <summary>
    /// Overall control flag plus six power flags; unlike the card model, every flag starts false.
    /// </summary>
    public class CMultiControlModel : ModelBase
    {
        private bool m_bOverallControl;
        private bool m_bPower1;
        private bool m_bPower2;
        private bool m_bPower3;
        private bool m_bPower4;
        private bool m_bPower5;
        private bool m_bPower6;

        public bool OverallControl {
            get { return m_bOverallControl; }
            set {
                m_bOverallControl = value;
                OnPropertyChanged("OverallControl"); 
            }
        }

        public bool Power1
        {
            get { return m_bPower1; }
            set
            {
                m_bPower1 = value;
                OnPropertyChanged("Power1");
            }
        }

        public bool Power2
        {
            get { return m_bPower2; }
            set
            {
                m_bPower2 = value;
                OnPropertyChanged("Power2");
            }
        }

        public bool Power3
        {
            get { return m_bPower3; }
            set
            {
                m_bPower3 = value;
                OnPropertyChanged("Power3");
            }
        }

        public bool Power4
        {
            get { return m_bPower4; }
            set
            {
                m_bPower4 = value;
                OnPropertyChanged("Power4");
            }
        }

        public bool Power5
        {
            get { return m_bPower5; }
            set
            {
                m_bPower5 = value;
                OnPropertyChanged("Power5");
            }
        }

        public bool Power6
        {
            get { return m_bPower6; }
            set
            {
                m_bPower6 = value;
                OnPropertyChanged("Power6");
            }
        }

        public CMultiControlModel() {
        }
    }

    /// <summary>
    /// Per-device model: LED index, serial name, the list of timed power entries and the shared
    /// switch model.
    /// </summary>
    public class CMultiFunctionModel : ModelBase
    {
        private int m_nLedIndex;
        private string m_strSerial;
        private ObservableCollection<CAutoPowerModel> m_listAutoPowerModel;
        private CMultiControlModel m_cMultiControlModel;

        public int LedIndex
        {
            get { return m_nLedIndex; }
            set {
                m_nLedIndex = value;
                OnPropertyChanged("LedIndex"); 
            }
        }

        public string SerialName
        {
            get { return m_strSerial; }
            set { 
                m_strSerial = value; 
                OnPropertyChanged("SerialName");
            }
        }

        public ObservableCollection<CAutoPowerModel> ListAutoPowerModel
        {
            get { return m_listAutoPowerModel; }
            set
            {
                m_listAutoPowerModel = value;
                OnPropertyChanged("ListAutoPowerModel");
            }
        }

        public CMultiControlModel MultiControlModel
        {
            get { return m_cMultiControlModel; }
            set
            {
                m_cMultiControlModel = value;
                OnPropertyChanged("MultiControlModel");
            }
        }

        /// <summary>
        /// Creates an empty entry collection and a new switch model, so both start non-null for
        /// bindings.
        /// </summary>
        public CMultiFunctionModel() {
            m_listAutoPowerModel = new ObservableCollection<CAutoPowerModel>();
            m_cMultiControlModel = new CMultiControlModel();
        }
    }
}
