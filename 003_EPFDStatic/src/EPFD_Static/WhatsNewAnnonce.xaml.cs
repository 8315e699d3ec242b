/*
 * Shows release notes one version at a time: the window binds a given view model and forwards
 * previous/next clicks to it. The view model starts at the version and index CheckVersion reports
 * as current. It then steps an index through CheckVersion.AllVersions in enumeration order,
 * clamped to its bounds, and refreshes Version and Revisions for the bindings.
 */
using System;
using System.Linq;
using System.Windows;

namespace EPFD_Static
{
    /// <summary>
    /// Logique d'interaction pour WhatsNewAnnonce.xaml
    /// </summary>
    public partial class WhatsNewAnnonce : Window
    {
        WhatsNewAnnounceViewModel wnvm;

        public WhatsNewAnnonce(WhatsNewAnnounceViewModel _wnvm)
        {
            InitializeComponent();
            this.wnvm = _wnvm;
            // adding the datacontext
            DataContext = wnvm;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PrevVersion_Click(object sender, RoutedEventArgs e)
        {
            wnvm?.DecreaseVersionDisplayed();
        }

        private void NextVersion_Click(object sender, RoutedEventArgs e)
        {
            wnvm?.IncreaseVersionDisplayed();
        }
    }

    public class WhatsNewAnnounceViewModel : Services.ViewModelBase
    {
        public bool Displayed { get; private set; }

        /// <summary>
        /// Position in AllVersions' enumeration order; ElementAt(index).Key turns it into the
        /// version shown.
        /// </summary>
        private int _indexCurrentReleaseVersion;


        private string _currentReleaseVersion = string.Empty;
        public string Version
        {
            get { return _currentReleaseVersion; }
            set { _currentReleaseVersion = value; OnPropertyChanged("Version"); }
        }

        private string _currentReleaseVersionInfo = string.Empty;
        public string Revisions
        {
            get { return _currentReleaseVersionInfo; }
            set { _currentReleaseVersionInfo = value; OnPropertyChanged("Revisions"); }
        }
        public void DecreaseVersionDisplayed()
        {
            // Stops at the first entry instead of going negative; with three versions the index
            // stays within 0 to 2.
            if (_indexCurrentReleaseVersion <= 0) return;
            _indexCurrentReleaseVersion --;
            // Assigning through the properties rather than the fields raises PropertyChanged so
            // the bound text updates.
            Version = CheckVersion.AllVersions.ElementAt(_indexCurrentReleaseVersion).Key;
            Revisions = CheckVersion.AllVersions[CheckVersion.AllVersions.ElementAt(_indexCurrentReleaseVersion).Key];

        }
        public void IncreaseVersionDisplayed()
        {
            // Stops at the last entry; with three versions an index of 2 returns here unchanged.
            if (_indexCurrentReleaseVersion >= CheckVersion.AllVersions.Keys.Count - 1) return;
            _indexCurrentReleaseVersion ++;
            Version = CheckVersion.AllVersions.ElementAt(_indexCurrentReleaseVersion).Key;
            Revisions = CheckVersion.AllVersions[CheckVersion.AllVersions.ElementAt(_indexCurrentReleaseVersion).Key];
        }

        public WhatsNewAnnounceViewModel()
        {
            // Fields are set directly, without notifications, because nothing can be bound yet:
            // the window assigns DataContext only after receiving the built view model.
            Displayed = CheckVersion.Displayed;
            this._currentReleaseVersion = CheckVersion.CurrentReleaseVersion;
            this._indexCurrentReleaseVersion = CheckVersion.IndexCurrentReleaseVersion;
            this._currentReleaseVersionInfo = CheckVersion.AllVersions[_currentReleaseVersion];

            // Stores whatever synchronization context is current on the constructing thread in the
            // inherited field.
            uiSynchronizationContext = System.Threading.SynchronizationContext.Current;
            // enable by default
            ControlsEnabled = true;
        }
    }
}
