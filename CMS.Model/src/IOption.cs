namespace CMS.Model
{
    /// <summary>
    /// An entry of a list of options, named in each language the options are kept in.
    /// </summary>
    public interface IOption
    {
        string NameDE { get; set; }

        string NameEN { get; set; }

        string NameES { get; set; }

        string NameFR { get; set; }

        string NameIT { get; set; }

        bool Locked { get; set; }

        string Name { get; }
    }
}
