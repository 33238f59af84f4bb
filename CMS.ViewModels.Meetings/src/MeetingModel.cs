/*
 * Tree node for a Meeting, with a meeting-type parent and topic children. It listens to the
 * meeting's PropertyChanged: a change to Locked refreshes the icon, and a change to Headline
 * refreshes the text. Adding or replacing child topic nodes points their ParentItem at this node.
 * Expanding the node also expands its parent, so expansion spreads upward.
 */
using ES.Tools.Core.MVVM;
using CMS.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System;
using System.Collections.Specialized;

namespace CMS.ViewModels.Meetings
{
    public class MeetingModel : MeetingModelBase
    {
        public MeetingTypeModel ParentItem { get; set; }
        public MeetingModel(Meeting item)
        {
            Item = item;
            if (item != null)
            {
                // Removing before adding keeps this node's handler subscribed at most once.
                item.PropertyChanged -= Item_PropertyChanged;
                item.PropertyChanged += Item_PropertyChanged;
            }
        }
        internal Meeting Item { get;  }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Locked")
            {
                OnPropertyChanged(() => ItemImage);
            }
            else if (e.PropertyName == "Headline")
            {
                OnPropertyChanged(() => Text);
            }
        }

        private ObservableCollection<MeetingTopicModel> subItems;
        public ObservableCollection<MeetingTopicModel> SubItems
        {
            get
            {
                if (subItems == null)
                {
                    // Created on first access, so the parent-linking handler is attached before
                    // any topic is added.
                    subItems = new ObservableCollection<MeetingTopicModel>();
                    subItems.CollectionChanged += SubItems_CollectionChanged;
                }
                return subItems;
            }
        }

        private void SubItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Remove and other actions leave the ParentItem of affected nodes unchanged.
                foreach (MeetingTopicModel item in e.NewItems)
                {
                    item.ParentItem = this;
                }
            }
        }

        public override BitmapSource ItemImage
        {
            get
            {
                if (Item == null) return null;

                // The icon is rebuilt on every get by decoding a CMS.ResX pack resource at 16
                // pixels wide. Locked meetings get the locked variant.
                string imagePath = "Document.png";
                if (Item.Locked)
                {
                    imagePath = "DocumentLocked.png";
                }

                BitmapImage logo = new BitmapImage();
                logo.BeginInit();
                logo.UriSource = new Uri("pack://application:,,,/CMS.ResX;component/Images/" + imagePath, UriKind.Absolute);
                logo.DecodePixelWidth = 16;
                logo.EndInit();
                return logo;
            }
        }

        public override string Text
        {
            get
            {
                return Item?.Headline;
            }
        }
        public override bool IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    OnPropertyChanged(()=>IsExpanded);
                }
                // Runs even when the value is unchanged, so setting true again still expands the
                // parent chain. Collapsing never touches the parent.
                if(isExpanded && ParentItem != null)
                {
                    ParentItem.IsExpanded = true;
                }
            }
        }
    }
}
