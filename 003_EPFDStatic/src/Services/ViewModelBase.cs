/*
 * Base for view models that raise PropertyChanged by posting to a captured UI context, so setters
 * can run on worker threads.
 */
using System.ComponentModel;
using System.Threading;

namespace EPFD_Static.Services {
    public abstract class ViewModelBase : INotifyPropertyChanged {
        public SynchronizationContext uiSynchronizationContext;

        private bool controlsEnabled;

        public bool ControlsEnabled {
            get => controlsEnabled;
            set {
                controlsEnabled = value;
                OnPropertyChanged(nameof(ControlsEnabled));
            }
        }

        public void OnPropertyChanged(string propertyName) {
            // Post is asynchronous, so handlers run after the setter returns.
            // uiSynchronizationContext must be set before any property changes.
            uiSynchronizationContext.Post(o => {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }, null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
