using System;

namespace CMS.Model
{
    /// <summary>
    /// Something with a deficiency status: a deficiency or one of its causers.
    /// </summary>
    public interface IDeficiency
    {
        DateTime? StatusDate { get; set; }

        string StatusEnteredBy { get; set; }
    }
}
