/*
 * Wraps a Topic as a node in the meetings tree. The node shows the topic's FullName as Text and a
 * fixed topic icon, and it holds its child nodes and its parent. FullName changes on the wrapped
 * topic are passed on as Text change notifications, and expanding this node expands its parent
 * too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using CMS.Model;

namespace CMS.ViewModels.Meetings
{
  public class MeetingTopicModel : MeetingModelBase
  {
    public MeetingTopicModel(Topic item)
    {
      this.Item = item;

      if (item is null == false)
      {
        // Detaching first means the handler is attached at most once per instance.
        item.PropertyChanged -= this.Item_PropertyChanged;
        item.PropertyChanged += this.Item_PropertyChanged;
      }
    }

    public List<MeetingModel> SubItems { get; } = new List<MeetingModel>();

    internal Topic Item { get; }

    public MeetingModel ParentItem { get; set; }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(this.Item.FullName))
      {
        this.OnPropertyChanged(() => this.Text);
      }
    }

    public override BitmapSource ItemImage
    {
      get
      {
        // A new image is built on each read and decoded at 16 pixels wide. Unlike the meeting type
        // node, this getter makes no null check on Item.
        BitmapImage image = new BitmapImage();
        image.BeginInit();
        image.UriSource = new Uri("pack://application:,,,/CMS.ResX;component/Images/Topic.png", UriKind.Absolute);
        image.DecodePixelWidth = 16;
        image.EndInit();

        return image;
      }
    }

    public override string Text
    {
      get { return this.Item?.FullName; }
    }

    public override bool IsExpanded
    {
      get { return this.isExpanded; }
      set
      {
        if (value != this.isExpanded)
        {
          this.isExpanded = value;
          this.OnPropertyChanged(() => this.IsExpanded);
        }

        // This runs even when the value did not change, so each set to true also asks the parent
        // to expand.
        if (this.isExpanded && this.ParentItem != null)
        {
          this.ParentItem.IsExpanded = true;
        }
      }
    }
  }
}
