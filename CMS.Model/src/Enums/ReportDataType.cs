namespace CMS.Model
{
    /// <summary>
    /// The data a report shows; a <see cref="Report"/> carries the name.
    /// </summary>
    public enum ReportDataType
    {
        None,
        Unknown,
        Default,
        List,
        Single,
        Details,
        Tabular,
        Regular,
        Month,
        Order,
        Companies,
        CompanyDetails,
        CompanyDetailsWithPhotos,
        SelectedCompanies,
        SerialLetter,
        LettersSent,
        UserDefinedEmail,
        OPPORTUNITIES,
        OPPORTUNITY,
        OPPORTUNITIES_ITEMS
    }
}
