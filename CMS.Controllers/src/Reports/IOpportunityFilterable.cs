/*
 * Declares nullable award and submission dates that opportunity report items expose for date
 * filtering.
 */
using System;
using CMS.Controllers.Reports.DTO;

namespace CMS.Controllers.Reports
{
    /// <summary> Register opportunities filterable interface</summary>
    public interface IOpportunityFilterable
    {
        DateTime? AwardDate { get; set; }

        DateTime? SubmissionDate { get; set; }
    }
}
