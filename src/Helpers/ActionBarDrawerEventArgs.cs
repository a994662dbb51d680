using System;

namespace Android_nl.Helpers
{
    /// <summary>
    /// Delegate for ActionBarDrawer.DrawerClosed and ActionBarDrawer.DrawerClosed event handlers.
    /// </summary>
    public delegate void ActionBarDrawerChangedEventHandler(object s, ActionBarDrawerEventArgs e);

    public class ActionBarDrawerEventArgs : EventArgs
    {
    }
}
