using System.Collections.ObjectModel;
using EPFD_Static.Services;

namespace EPFD_Static.ViewModels
{
    /// <summary>
    /// The Merge output window: the affected networks that this tool wrote into tr_aff_ntw
    /// (wic_no 9999) of the SRS database.
    /// </summary>
    public class MergeOutputViewModel : ViewModelBase
    {
        private readonly string _srs;

        public ObservableCollection<LES> LesList { get; } = new ObservableCollection<LES>();

        public MergeOutputViewModel(string srs)
        {
            _srs = srs;
            uiSynchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        public void BuildLesList()
        {
            LesList.Clear();
            foreach (var row in DB.QueryFile_IENumerable(DB.GetAllTrAffNtwMod, _srs))
                LesList.Add(LES.FromTrAffNtw(row));
        }
    }
}
