using System.Windows.Media.Imaging;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Meetings
{
	/// <summary>
	/// Represents and interfaces a meeting model.
	/// </summary>
	public abstract class MeetingModelBase : NotifyObject
	{
		/// <summary>
		/// Gets the text provided by the source meeting.
		/// </summary>
		public abstract string Text { get; }

		/// <summary>
		/// Gets the meeting item image.
		/// </summary>
		public abstract BitmapSource ItemImage { get; }

		/// <summary>
		/// Gets a value indicating whether the current tree item is expanded.
		/// </summary>
		public abstract bool IsExpanded { get; set; }

		/// <summary>
		/// Gets a value indicating whether the current tree item is selected.
		/// </summary>
		public bool IsSelected
		{
			get => isSelected;
			set
			{
				// Assigning the same value returns early, so no change notification is raised and
				// a value already set never triggers the expand below again.
				if (value == isSelected)
					return;

				isSelected = value;

				// Only selecting expands; deselecting leaves IsExpanded unchanged.
				if (isSelected)
					IsExpanded = true;

				OnPropertyChanged(() => IsSelected);
			}
		}

		bool isSelected;
		protected bool isExpanded;

		/// <summary>
		/// Gives the tree entry its display text.
		/// </summary>
		public override string ToString() => Text;
	}
}
