/*
 * Dialog that builds a MergeOutputViewModel from the given string and binds it as DataContext;
 * both buttons simply close the window.
 */
using System;
using System.Windows;
using EPFD_Static.ViewModels;

namespace EPFD_Static
{
    /// <summary>
    /// Logique d'interaction pour CopyOutputWindow.xaml
    /// </summary>
    public partial class MergeOutput : Window
    {
        MergeOutputViewModel vm = null;
        public MergeOutput(string srs)
        {
            InitializeComponent();
            vm = new MergeOutputViewModel(srs);
            DataContext = vm;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The list is built only after the content has rendered, so the window shows before
            // the work starts.
            vm.BuildLesList();
        }
        
        private void Button_Click_Ok(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_Cancel(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
