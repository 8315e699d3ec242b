/*
 * Holds the WPF view-model for the main window, plus two one-way value converters, a row item for
 * a list of views, and a split button. The view-model exposes bindable options, a method selector
 * and UI-state flags, and raises a change notification from each setter. StartOperation and
 * FinishOperation are meant to bracket a calculation by switching the splash, grid and input flags
 * together. Every change to Status is also appended as a new line to Log.
 */
using EPFD_Static.Services;
using EPFD_Static.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;

namespace EPFD_Static
{
    /// <summary>
    /// Single shared instance; the private constructor stops other instances being made.
    /// </summary>
    internal class InvertBoolConverter : System.Windows.Data.IValueConverter
    {
        public static readonly InvertBoolConverter Instance = new InvertBoolConverter();

        private InvertBoolConverter() { }

        /// <summary>
        /// Unboxes directly, so a value that is not a bool throws rather than returning a default.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
            => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
            => throw new System.NotSupportedException();
    }

    /// <summary>
    /// Only Color raises PropertyChanged, so changes to Severity or View after binding are not
    /// pushed to the UI.
    /// </summary>
    public class ViewItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Severity { get; set; }
        public string View { get; set; }

        private System.Windows.Media.Brush _color;
        public System.Windows.Media.Brush Color {
            get { return _color; }
            set { _color = value; 
                NotifyPropertyChanged("Color");
            }
        }
    }

    /// <summary>
    /// One-way converter: ConvertBack always throws.
    /// </summary>
    public class BrushToColorConverter : System.Windows.Data.IValueConverter
    {
        public static readonly BrushToColorConverter Instance = new BrushToColorConverter();

        private BrushToColorConverter() { }

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only solid brushes carry a single color; gradient, image or null brushes yield null.
            if (value is SolidColorBrush scb) return scb.Color;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
            => throw new System.NotSupportedException();
    }

    /// <summary>
    /// Option fields below are read and written through properties that notify bindings.
    /// </summary>
    public class MainWindowsViewModel : ViewModelBase
    {
        private string _label;
        private string _log;
        private ViewItem _selectedView;
        private bool _inputEnabled;
        private bool _splashEnabled;
        private bool _datagridEnabled;  
        private bool _preselectVles;
        private bool _use1714Rev1;
        private bool _doNotUseSrs;
        private bool _saveOnlyWorstCase;
        public string Details { get; set; }

        public ViewItem SelectedView
        {
            get { return _selectedView; }
            set
            {
                // Reference comparison on ViewItem, so selecting the same item again raises no
                // notification.
                if (_selectedView == value)
                    return;

                _selectedView = value;
                OnPropertyChanged("SelectedView");
            }
        }


        private bool isInternal;
        private string _methodToUse;

        public string MethodToUse
        {
            get
            {
                return _methodToUse;
            }
            set
            {
                if (_methodToUse == value) return;
                _methodToUse = value;
                OnPropertyChanged("MethodToUse");
            }
        }

        public ObservableCollection<ViewItem> ViewItems { get; set; }
        public ObservableCollection<string> Methods { get; set; }

        public MainWindowsViewModel(bool isInternal)
        {
            // Captures the context of the thread running the constructor, so later work can be
            // posted back to it.
            uiSynchronizationContext = System.Threading.SynchronizationContext.Current;
            
            Methods = new ObservableCollection<string> { "S1714 Rev.0", "S1714 Rev.1", "S1714 Rev.Exp" };
            // Must be one of the Methods strings for a bound selector to show it as chosen.
            MethodToUse = "S1714 Rev.1";
            IsInternal = isInternal;

            InputEnabled = true;
            Version = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Since Log starts null, this makes Log equal "Ready." followed by a newline.
            Status = "Ready.";
            // Set on the fields directly, so no notification is raised for these defaults.
            _use1714Rev1 = true;
            _saveOnlyWorstCase = true;
        }

        public bool InputEnabled 
        {
            get
            {
                return _inputEnabled;
            }
            set
            {
                _inputEnabled = value;
                OnPropertyChanged("InputEnabled");
            }
        }

        public bool DoNotUseSrs {
            get
            {
                return _doNotUseSrs;
            }
            set
            {
                _doNotUseSrs = value;
                OnPropertyChanged("DoNotUseSrs");
            }
        }
        public bool SaveOnlyWorstCase
        {
            get
            {
                return _saveOnlyWorstCase;
            }
            set
            {
                _saveOnlyWorstCase = value;
                OnPropertyChanged("SaveOnlyWorstCase");
            }
        }

        public bool PreselectVLES
        {
            get
            {
                return _preselectVles;
            }
            set
            {
                _preselectVles = value;
                OnPropertyChanged("PreselectVLES");
            }
        }

        #region Public Methods

        // When the calculation has been triggered, disable the UI 
        public void StartOperation(string _status)
        {
            // Grid and input are disabled and the splash shown before the status text changes.
            DataGridEnabled = false;
            SplashEnabled = true;
            InputEnabled = false;
            Status = _status; 
        }

        // When the calculation has been completed, enable the UI 
        public void FinishOperation()
        {
            // Status is left as it was, so the last message stays visible after completion.
            SplashEnabled = false;
            DataGridEnabled = true;
            InputEnabled = true;
        }
        public bool SplashEnabled
        {
            get
            {
                return _splashEnabled;
            }
            set
            {
                _splashEnabled = value;
                OnPropertyChanged("SplashEnabled");
            }
        }
        public bool DataGridEnabled
        {
            get
            {
                return _datagridEnabled;
            }
            set
            {
                _datagridEnabled = value;
                OnPropertyChanged("DataGridEnabled");
            }
        }

        #endregion
        /// <summary>
        /// Routes through the Status setter, so each label is also appended to Log.
        /// </summary>
        public void Update(string Label)
        {
            Status = Label;
        }

        public string Status 
        {
            get
            {
                return _label;
            }
            set
            {
                // A repeated identical status is ignored and not logged twice.
                if (_label == value) return;
                _label = value;
                // For example, Log "Ready.\n" and value "Running" gives "Ready.\nRunning\n".
                Log = Log + value + Environment.NewLine;
                OnPropertyChanged("Status");
            }
        }

        private string _version;
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                if (_version == value) return;
                _version = value;
                OnPropertyChanged("Version");
            }
        }
        

        internal void ClearStatus()
        {
            // Status is cleared first because setting it appends a blank line to Log; clearing Log
            // afterwards removes that line.
            Status = "";
            Log = "";
        }

        public string Log
        {
            get { return _log; }
            set
            {
                if (_log == value) return;
                _log = value;
                OnPropertyChanged("Log");
            }
        }

        public bool IsInternal
        {
            get { return isInternal; }
            set
            {
                isInternal = value;
                OnPropertyChanged("IsInternal");
            }
        }

        /// <summary>
        /// True only when ControlsEnabled and isInternal are both true.
        /// </summary>
        public bool IsInternalControlEnabled =>
            ControlsEnabled && isInternal;
    }

    public class MenuButton : SplitButton
    {
        public MenuButton()
        {
            // Makes WPF look up the default style keyed by MenuButton, not by the base class.
            DefaultStyleKey = typeof(MenuButton);
        }

        protected override void OnClick()
        {
            // A click on the main part opens the menu instead of running a separate action.
            OpenButtonMenu();
        }
    }
}
