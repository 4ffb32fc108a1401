/*
 * Shows the context-menu hint through the label of the window from Application.Current.Wnd(), then
 * sets Config.Instance.HintContextMenu so later calls do nothing while that flag stays true.
 */
using System.Windows;
using System.Windows.Controls;
using Litera.Configuration;


namespace Litera
{
    public static class HintManager
    {

        public static void ContextMenuHint()
        {
            if (!Config.Instance.HintContextMenu)
            {
                Application.Current.Wnd().ShowLabel("In order to open context menu with all main program functions right click anywhere outside of the document. Right clicking in the document will open a small context menu with only basic editing functions.", "Context menu");
                Config.Instance.HintContextMenu = true;
            }


        }
    }
}
