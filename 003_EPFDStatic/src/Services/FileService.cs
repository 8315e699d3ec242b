/*
 * Wraps the Win32 open and save dialogs. Each method returns null when the user cancels. ReadFile
 * and SaveFile hand back a stream the dialog opens (read-only for open), which the caller must
 * dispose, while OpenFile returns only the path.
 */
using System.IO;

namespace EPFD_Static.Services {
    public sealed class FileService {
        public Stream ReadFile(string defaultExtension, string filter, string title, bool multiselect) {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt  = defaultExtension,
                Filter      = filter,
                Title       = title,
                Multiselect = multiselect,
            };
            if (!openFileDialog.ShowDialog().Value) return null;
            return openFileDialog.OpenFile();
        }

        public string OpenFile(string defaultExtension, string filter, string title, bool multiselect) {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt  = defaultExtension,
                Filter      = filter,
                Title       = title,
                Multiselect = multiselect,
            };
            // GetValueOrDefault treats a null dialog result as a cancel.
            if (!openFileDialog.ShowDialog().GetValueOrDefault()) return null;
            // With multiselect on, FileName gives only the first selected file.
            return openFileDialog.FileName;
        }

        public Stream SaveFile(string defaultExtension, string filter) {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = defaultExtension,
                Filter     = filter,
            };
            if (!saveFileDialog.ShowDialog().Value) return null;
            return saveFileDialog.OpenFile();
        }
    }
}
