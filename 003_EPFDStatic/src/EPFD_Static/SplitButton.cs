using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EPFD_Static
{
    /// <summary>
    /// A button that carries a drop-down menu, its ContextMenu, opened under it by OpenButtonMenu.
    /// </summary>
    public class SplitButton : Button
    {
        public void OpenButtonMenu()
        {
            if (ContextMenu == null) return;
            ContextMenu.PlacementTarget = this;
            ContextMenu.Placement = PlacementMode.Bottom;
            ContextMenu.IsOpen = true;
        }
    }
}
