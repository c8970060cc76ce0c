using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace _ixvivex.Tauro
{
    /// <summary>
    /// Reflection helper for asking whether a handler is attached to a grid event.
    /// </summary>
    public class EventsHandler
    {
        /// <summary>
        /// eventName must be the key object under which the control stores the event. A plain
        /// string key that no handler uses returns false.
        /// </summary>
        public static bool HasEvent(System.Windows.Forms.DataGridView control, string eventName)
        {
            Type type = typeof(System.ComponentModel.Component);

            // Events is a non-public property of Component, so it is read through reflection.
            PropertyInfo eventHandlerListProp = type.GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
            EventHandlerList list = (EventHandlerList)eventHandlerListProp.GetValue(control, null);

            Delegate handler = list[eventName];

            return (handler != null) && handler.GetInvocationList().Any();
        }
    }
}
