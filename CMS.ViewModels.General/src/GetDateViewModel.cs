/*
 * Holds a title and a date for a date prompt, defaulting to today when no date is given.
 */
using ES.Tools.Core.MVVM;
using System;

namespace CMS.ViewModels.General;

public class GetDateViewModel : ViewModel
{
    private DateTime date;

    public GetDateViewModel(string title, DateTime? date = null)
    {
        Title = title;
        this.date = date ?? DateTime.Today;
    }

    public string? Title { get; private set; }

    public DateTime Date
    {
        // The getter drops the time part, so a stored 14:30 comes back as midnight of that day;
        // setting raises no notification.
        get => date.Date;
        set => date = value;
    }
}
