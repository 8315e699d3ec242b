using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace EPFD_Static
{
    /// <summary>
    /// Lets the user tick the earth stations (LES.Select) to examine. SelectedStations holds the
    /// ticked ones after OK, and stays null when the window is closed otherwise.
    /// </summary>
    public partial class VLESSelection : Window
    {
        private readonly List<LES> _stations;
        public List<LES> SelectedStations { get; private set; }

        public VLESSelection(List<LES> stations)
        {
            InitializeComponent();
            _stations = stations;
            dgStations.ItemsSource = _stations;
        }

        private void Button_Click_Ok(object sender, RoutedEventArgs e)
        {
            dgStations.CommitEdit();
            SelectedStations = _stations.Where(r => r.Select).ToList();
            Close();
        }
    }
}
