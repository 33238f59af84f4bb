/*
 * Offers a list of file names and tracks which one the user picked.
 */
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Drawings
{
    public class SelectFileViewModel : ViewModel
	{
        private string selectedFile;

        public SelectFileViewModel(IEnumerable<string> files)
        {
            // Copies the sequence into a list, so it is read once here.
            Files = new List<string>(files);
        }

        public List<string> Files { get; }

        public string SelectedFile
        {
            get { return selectedFile; }
            set
            {
                if (selectedFile != value)
                {
                    selectedFile = value;
                    // Raised only when the name actually changes.
                    OnPropertyChanged("SelectedFile");
                }
            }
        }
    }
}
