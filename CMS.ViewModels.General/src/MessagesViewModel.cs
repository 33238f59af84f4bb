/*
 * Relays text messages to subscribers through the NewMessage event. It also exposes a fixed Info
 * string and a CanClose flag that notifies bindings when its value changes.
 */
using ES.Tools.Core.MVVM;
using System;
using CMS.Tools.General;

namespace CMS.ViewModels.General
{
    public class MessagesViewModel : ES.Tools.Core.MVVM.ViewModel
    {

        private bool canClose;

        public event EventHandler<MessageEventArgs> NewMessage;

        public MessagesViewModel(String info)
        {
            Info = info;
        }

        public string Info { get; private set; }

        public void Add(String s)
        {
            // With no subscribers the message is dropped, because nothing is buffered.
            if (NewMessage != null)
            {
                NewMessage(this, new MessageEventArgs(s));
            }
        }

        public bool CanClose
        {
            get { return canClose; }
            set
            {
                // Notifies only when the value actually changes.
                if (canClose != value)
                {
                    canClose = value;
                    OnPropertyChanged("CanClose");
                }
            }
        }

    }
}
