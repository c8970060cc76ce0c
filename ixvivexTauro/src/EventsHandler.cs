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
        /// eventName is the event's name, such as "CellClick". The control stores each event under
        /// a private static key object, named "EventClick" or "EVENT_DATAGRIDVIEWCELLCLICK" in the
        /// .NET Framework and "CellClickEvent" in Mono. A name with no such key is looked up as
        /// the key itself.
        /// </summary>
        public static bool HasEvent(System.Windows.Forms.DataGridView control, string eventName)
        {
            Type type = typeof(System.ComponentModel.Component);

            // Events is a non-public property of Component, so it is read through reflection.
            PropertyInfo eventHandlerListProp = type.GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
            EventHandlerList list = (EventHandlerList)eventHandlerListProp.GetValue(control, null);

            object chave = eventName;
            string nome = eventName.ToUpperInvariant();

            for (Type tipo = control.GetType(); tipo != null && chave is string; tipo = tipo.BaseType)
            {
                foreach (FieldInfo campo in tipo.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    string nomeCampo = campo.Name.Replace("_", "").ToUpperInvariant();

                    if (nomeCampo == "EVENT" + nome || nomeCampo == "EVENTDATAGRIDVIEW" + nome || nomeCampo == nome + "EVENT")
                    {
                        chave = campo.GetValue(null);
                        break;
                    }
                }
            }

            Delegate handler = list[chave];

            return (handler != null) && handler.GetInvocationList().Any();
        }
    }
}
