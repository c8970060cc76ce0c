/*
 * Wraps a PopupNotifier from the NotificationWindow library as a styled warning pop-up with a
 * title and a message, and re-raises its Click and Close events with this object as the sender.
 * The constructor sets all styling and text; after that, Show and Hide display or remove the
 * pop-up.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using NotificationWindow;

namespace _ixvivex.Tauro
{
    public class TaskBarNotification
    {
        public event EventHandler Click;
        public event EventHandler Close;

        /// <summary>
        /// get or set the message collection
        /// </summary>
        public Hashtable Collection
        {
          // Collection is a Hashtable the caller may read or replace. It starts empty, and the
          // pop-up does not display it.
          get
            {
              return collection;
            }

          set
            {
              collection=value;
            }
        }

        private PopupNotifier popupNotifier=new PopupNotifier();
        private Hashtable collection=new Hashtable();

        public TaskBarNotification(String title, String message)
        {
            popupNotifier.ShowCloseButton = true;
            popupNotifier.ShowOptionsButton = false;
            popupNotifier.ShowGrip = true;
            popupNotifier.Delay = 20000;
            popupNotifier.TitlePadding = new Padding(0);
            popupNotifier.ContentPadding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            popupNotifier.ImagePadding = new Padding(2);
            popupNotifier.Scroll = true;
            popupNotifier.BodyColor = Color.FromArgb(185, 209, 241);
            popupNotifier.BorderColor = Color.FromArgb(95, 131, 179);
            popupNotifier.ButtonBorderColor = Color.FromArgb(95, 131, 179);
            popupNotifier.ContentColor = Color.FromArgb(51, 100, 196);
            popupNotifier.ContentFont = new Font("Tahoma", 8.25F);
            popupNotifier.GradientPower = 300;
            popupNotifier.HeaderColor = Color.FromArgb(195, 221, 255);
            popupNotifier.HeaderHeight = 7;
            // The icon comes from the assembly's Warning_48 resource, so every notification shows
            // the same warning image.
            popupNotifier.Image = _ixvivex.Tauro.Properties.Resources.Warning_48;
            popupNotifier.Size = new System.Drawing.Size(400, 100);
            popupNotifier.TitleColor = Color.Black;
            popupNotifier.TitleFont = new Font("Segoe UI", 9F, FontStyle.Bold);
            // The notifier's events are subscribed once here, so handlers attached to Click or
            // Close at any later time receive each occurrence.
            popupNotifier.Click += new EventHandler(popupNotifier_Click);
            popupNotifier.Close += new EventHandler(popupNotifier_Close);

            popupNotifier.TitleText = title;
            popupNotifier.ContentText = message;
        }

        private void popupNotifier_Close(object sender, EventArgs e)
        {
            if (Close != null)
            {
                Close(this, e);
            }
        }

        private void popupNotifier_Click(object sender, EventArgs e)
        {
            // The pop-up is hidden on a click only when something listens to Click; with no
            // subscriber, a click leaves it open.
            if (Click != null)
            {
                popupNotifier.Hide();
                Click(this, e);
            }
        }

        public void Show()
        {
            popupNotifier.Popup();
        }

        public void Hide()
        {
            popupNotifier.Hide();         
        }
    }
}
