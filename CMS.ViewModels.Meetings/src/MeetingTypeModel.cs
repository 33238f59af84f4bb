/*
 * Wraps a MeetingType as a tree node whose Text is the type's Name and whose children sit in an
 * observable collection. Each child added to or replaced in that collection gets this node as its
 * ParentItem, so the children can find their parent. Name changes on the wrapped type are passed
 * on as Text notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using CMS.Model;

namespace CMS.ViewModels.Meetings
{
  public class MeetingTypeModel : MeetingModelBase
  {
    public MeetingTypeModel(MeetingType item)
    {
      this.Item = item;

      if (item is null == false)
      {
        item.PropertyChanged -= this.Item_PropertyChanged;
        item.PropertyChanged += this.Item_PropertyChanged;
      }
    }

    internal MeetingType Item { get; }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(this.Item.Name))
      {
        this.OnPropertyChanged(() => this.Text);
      }
    }

    public ObservableCollection<MeetingModel> SubItems
    {
      get
      {
        // The collection is created on first read, and its CollectionChanged handler is hooked up
        // there once.
        if (this.subItems is null)
        {
          this.subItems = new ObservableCollection<MeetingModel>();
          this.subItems.CollectionChanged += this.SubItems_CollectionChanged;
        }
        return this.subItems;
      }
    }
    private ObservableCollection<MeetingModel> subItems;


    private void SubItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Replace are handled. This handler leaves items removed from the collection
      // with the ParentItem they already had.
      if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add
       || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
      {
        foreach (MeetingModel topic in e.NewItems)
        {
          topic.ParentItem = this;
        }
      }
    }

    public override BitmapSource ItemImage
    {
      get
      {
        // With no wrapped type there is no icon, and Text is null as well.
        if (this.Item is null)
        {
          return null;
        }

        BitmapImage image = new BitmapImage();
        image.BeginInit();
        image.UriSource = new Uri("pack://application:,,,/CMS.ResX;component/Images/MeetingType.png", UriKind.Absolute);
        image.DecodePixelWidth = 16;
        image.EndInit();

        return image;
      }
    }

    public override string Text
    {
      get { return this.Item?.Name; }
    }

    public override bool IsExpanded
    {
      get { return this.isExpanded; }
      // Notifies only on a real change. Unlike the topic node, setting this does not expand any
      // parent.
      set
      {
        if (value != this.isExpanded)
        {
          this.isExpanded = value;
          this.OnPropertyChanged(() => this.IsExpanded);
        }
      }
    }
  }
}
