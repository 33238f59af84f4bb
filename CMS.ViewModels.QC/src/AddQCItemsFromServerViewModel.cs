/*
 * Fetches QC items from a server so the user can choose among them. A QCServerHelper created in
 * the constructor makes the server calls. When it asks for a password, the user is shown a
 * credentials dialog, and its errors become error notifications. GetPhasesAndTradesCommand loads
 * the phase and trade lists. The user picks one of each, and GetItemsCommand loads the matching
 * items into Items, whose view is then filtered by TextFilter on each item's Name.
 */
using CMS.Controllers;
using CMS.Controllers.DTO;
using CMS.Infrastructure.UserNotifications;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using resx = CMS.ResX.CMS;

namespace CMS.ViewModels.QC
{
    public class QCItemDTOModel : CMS.WPF.MVVM.SelectableItem<QCItemDTO>
    {
        /// <summary>
        /// item must not be null, since its Check is read while calling the base constructor.
        /// </summary>
        public QCItemDTOModel(QCItemDTO item) : base(item, item.Check)
        {
        }
    }
    public class AddQCItemsFromServerViewModel : ViewModel
    {

        bool isBusy;
        readonly QCServerHelper serverHelper;

        QCPhaseDTO selectedPhase;
        QCTradeDTO selectedTrade;
        QCItemDTOModel selectedItem;

        string textFilter;

        public AddQCItemsFromServerViewModel()
        {
            serverHelper = new QCServerHelper();

            // Shows the credentials dialog modally; OK hands back the typed user name and password
            // as a tuple, and any other close cancels the request.
            serverHelper.RequestPassword += (sender, args) =>
            {
                var model = new GetCredentialsViewModel();
                var dlg = ViewFactory.Instance.CreateView(model, true);
                if (dlg.ShowDialog() == true)
                {
                    args.Item = new Tuple<string, string>(model.UserName, model.Password);
                }
                else
                {
                    args.Cancel = true;
                }
            };
            serverHelper.Error += (sender, args) =>
            {
                UserNotificationService.Instance.Notify(args.Message, MessageType.Error);
            };
        }

        public bool ServerEditable => false;

        public string Server
        {
            get => serverHelper?.Server;
            set
            {
                if (serverHelper != null)
                {
                    serverHelper.Server = value;
                }
            }
        }
        /// <summary>
        /// Both commands' CanExecute read this flag.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged(() => IsBusy);
                }
            }
        }

        public ObservableCollection<QCItemDTOModel> Items { get; } = new ObservableCollection<QCItemDTOModel>();

        /// <summary>
        /// Null until GetPhasesAndTradesCommand succeeds; the list is replaced as a whole, so the
        /// change notice is raised by hand after each load.
        /// </summary>
        public System.Collections.Generic.List<QCTradeDTO> Trades { get; private set; }

        /// <summary>
        /// Its ID, or null when nothing is picked, is passed to GetQCItems.
        /// </summary>
        public QCTradeDTO SelectedTrade
        {
            get => selectedTrade;
            set
            {
                if (selectedTrade != value)
                {
                    selectedTrade = value;
                    OnPropertyChanged(() => SelectedTrade);
                }
            }
        }

        public System.Collections.Generic.List<QCPhaseDTO> Phases { get; private set; }

        public QCPhaseDTO SelectedPhase
        {
            get => selectedPhase;
            set
            {
                if (selectedPhase != value)
                {
                    selectedPhase = value;
                    OnPropertyChanged(() => SelectedPhase);
                }
            }
        }

        public QCItemDTOModel SelectedItem
        {
            get => selectedItem;
            set
            {
                if (selectedItem != value)
                {
                    selectedItem = value;
                    OnPropertyChanged(() => SelectedItem);

                }
            }
        }

        public string TextFilter
        {
            get => textFilter;
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    // Refreshing the view re-runs FilterDelegate, which reads this text; until a
                    // load returns items, no filter is attached.
                    Items.GetView().Refresh();
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read, including ticked items hidden by the text filter.
        /// </summary>
        public System.Collections.Generic.List<QCItemDTO> SelectedItems
        {
            get => Items.Where(x => x.IsSelected).ToList().ConvertAll(x => x.Item);
        }

        ICommand getPhasesAndTradesCommand;
        public ICommand GetPhasesAndTradesCommand
        {
            get
            {
                // Created on first read and kept; it can run only when not busy and a Server is
                // set.
                if (getPhasesAndTradesCommand == null)
                {
                    getPhasesAndTradesCommand = new ActionCommand((param) =>
                    {
                        this.GetPhasesAndTradesCommandExecute();
                    }, (param) =>
                    {
                        return this.GetPhasesAndTradesCommandCanExecute;
                    });
                }
                return getPhasesAndTradesCommand;
            }
        }

        void GetPhasesAndTradesCommandExecute()
        {
            try
            {
                // Trades are fetched first; phases follow only if the helper then holds a valid
                // token, otherwise Phases keeps its earlier value. An exception is shown as an
                // error and leaves any list not yet assigned unchanged.
                Trades = serverHelper.GetTrades();
                OnPropertyChanged(nameof(Trades));
                if (serverHelper.HasValidToken)
                {
                    Phases = serverHelper.GetPhases();
                    OnPropertyChanged(nameof(Phases));
                }
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error);
            }
        }

        bool GetPhasesAndTradesCommandCanExecute
        {
            get
            {
                return !this.IsBusy && !string.IsNullOrWhiteSpace(this.Server);
            }
        }

        ICommand getItemsCommand;

        public ICommand GetItemsCommand
        {
            get
            {
                if (getItemsCommand == null)
                {
                    getItemsCommand = new ActionCommand((param) =>
                    {
                        this.GetItemsCommandExecute();
                    }, (param) =>
                    {
                        return this.GetItemsCommandCanExecute;
                    });
                }
                return getItemsCommand;
            }
        }

        void GetItemsCommandExecute()
        {
            // Cleared before the request, so after a failure or an empty answer the list stays
            // empty.
            Items.Clear();
            try
            {
                // Null trade or phase IDs are passed through when nothing is selected; a null
                // result counts as no items.
                var items = serverHelper.GetQCItems(SelectedTrade?.ID, SelectedPhase?.ID);
                if (items != null)
                {
                    items.ForEach(x =>
                    {
                        Items.Add(new QCItemDTOModel(x));
                    });
                }
                OnPropertyChanged(nameof(Items));
                // An empty result gets an info message and no filter is attached.
                if (Items.Count == 0)
                {
                    UserNotificationService.Instance.Notify(resx.MessageNoItemsFoundInfo, MessageType.Info);
                }
                else
                {
                    var view = Items.GetView();
                    // The filter is attached only once. Setting TextFilter refreshes the view.
                    if (view.Filter == null)
                    {
                        view.Filter = new Predicate<object>(FilterDelegate);
                    }
                }
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error);
            }
        }

        bool GetItemsCommandCanExecute
        {
            get
            {
                return !this.IsBusy;
            }
        }

        /// <summary>
        /// Passes every item while the text is blank; otherwise it keeps items whose Name contains
        /// the text, ignoring case, so "wall" matches "Dry Wall check". Items with a blank Name are
        /// dropped once any text is typed.
        /// </summary>
        bool FilterDelegate(object obj)
        {
            QCItemDTOModel item = obj as QCItemDTOModel;
            if(item == null)
            {
                return false;
            }
            if(string.IsNullOrWhiteSpace(this.TextFilter))
            {
                return true;
            }
            if(!string.IsNullOrWhiteSpace(item.Name) && item.Name.ToLower().Contains(TextFilter.ToLower()))
            {
                return true;
            }
            return false;

        }
    }
}
