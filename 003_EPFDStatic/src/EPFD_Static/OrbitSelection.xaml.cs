using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace EPFD_Static
{
    /// <summary>
    /// Lists the orbits of a notice, all included at first, for the user to untick. After OK
    /// SelectedOrbits holds every orbit with its Included flag; it stays null when the window is
    /// closed otherwise.
    /// </summary>
    public partial class OrbitSelection : Window
    {
        private readonly List<Orbit> _orbits;
        public List<Orbit> SelectedOrbits { get; private set; }

        public OrbitSelection(int ntcId, string db)
        {
            InitializeComponent();
            _orbits = DB.QueryFile_IENumerable(DB.GetOrbits, db, ntcId).Select(r => new Orbit
            {
                Included = r.Field<bool>("Include"),
                OrbitID = r.Field<short>("orb_id"),
                Inclination = r.Field<float>("inclin_ang")
            }).ToList();
            dgOrbits.ItemsSource = _orbits;
        }

        private void Button_Click_Ok(object sender, RoutedEventArgs e)
        {
            dgOrbits.CommitEdit();
            SelectedOrbits = _orbits;
            Close();
        }
    }
}
