/*
 * Holds a signature string for a view. The constructor sets its starting value, and it stays
 * settable afterward.
 */
using System.Net.Mail;
using CMS.Controllers;
using CMS.Model;
using CMS.DB;
using CMS.Tools.Net;
using ES.Tools.Core.MVVM;
using Microsoft.Win32;

namespace CMS.ViewModels.Emails
{
    public class SignatureViewModel : ViewModel
    {
        public SignatureViewModel(string signature)
        {
            Signature = signature;
        }

        public string Signature { get; set; }
    }
}
