using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CMS.Controllers.Addresses;
using CMS.Model;
using CMS.WPF.Drawing;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// Builds the flat copies of the entities that the reports show: names instead of linked
    /// entities, and dates, amounts and options in the report's language.
    /// </summary>
    public static class DummyHelper
    {
        #region Formatting
        private static string Format(DateTime? value, CultureInfo culture)
        {
            return value?.ToString("d", culture);
        }

        private static string Format(decimal? value, CultureInfo culture)
        {
            return value?.ToString("N2", culture);
        }

        private static string Format(double? value, CultureInfo culture)
        {
            return value?.ToString("N2", culture);
        }

        /// <summary>
        /// The option's name in the culture's language, English for other languages.
        /// </summary>
        private static string Format(IOption option, CultureInfo culture)
        {
            if (option == null)
            {
                return null;
            }
            switch (culture.TwoLetterISOLanguageName)
            {
                case "de":
                    return option.NameDE;
                case "es":
                    return option.NameES;
                case "fr":
                    return option.NameFR;
                case "it":
                    return option.NameIT;
                default:
                    return option.NameEN;
            }
        }
        #endregion

        public static ReportTemplate GetDummy(Model.ReportTemplate template)
        {
            var item = new ReportTemplate
            {
                ProjectID = template.ProjectID,
                LetterHeader = template.LetterHeader,
                LetterFooter = template.LetterFooter,
                ReportLogo = template.ReportLogo,
                AddressImage = template.AddressImage,
                Version = Globals.ApplicationVersion.ToString(3)
            };
            var project = template.Project;
            if (project != null)
            {
                item.Project = project.Name;
                item.LocationName = project.LocationName;
                item.WBSName = project.WBSName;
                item.ContractNumber = project.Contract?.Number;
                item.ContractName = project.Contract?.Name;
                item.ProjectNumber = project.ProjectNumber;
                // The first company of the project fills the address, as in the letters.
                var company = project.ProjectCompanies.FirstOrDefault()?.Company;
                if (company != null)
                {
                    item.Company = company.Name;
                    item.Address1 = company.Address1;
                    item.Address2 = company.Address2;
                    item.Address3 = company.Address3;
                    item.Street = company.Street;
                    item.Zip = company.Zip;
                    item.Town = company.Town;
                    item.PhoneNumer = company.Phone;
                    item.FaxNumer = company.Fax;
                    item.EmailAddress = company.Email;
                }
            }
            return item;
        }

        /// <summary>
        /// The company with its employees not deleted, their photos when asked for; null for no
        /// company.
        /// </summary>
        public static Company GetDummy(Model.Company company, bool withEmployeePhotos, CultureInfo culture, AddressesController manager)
        {
            if (company == null)
            {
                return null;
            }
            return new Company
            {
                Name = company.Name,
                Address1 = company.Address1,
                Address2 = company.Address2,
                Address3 = company.Address3,
                Street = company.Street,
                Zip = company.Zip,
                Town = company.Town,
                Country = Format(company.Country, culture),
                Phone = company.Phone,
                Fax = company.Fax,
                Email = company.Email,
                Homepage = company.Homepage,
                Fields = company.Fields,
                Category = Format(company.Category, culture),
                MainCompany = company.MainCompany?.Name,
                Employees = company.Employees.Where(x => !x.Deleted).OrderBy(x => x.Name).Select(x => new Employee
                {
                    Name = x.Name,
                    Title = x.Title,
                    FirstName = x.FirstName,
                    LastName = x.LastName,
                    Position = x.Position,
                    Department = x.Department,
                    Phone = x.Phone,
                    Mobile = x.Mobile,
                    Fax = x.Fax,
                    Email = x.Email,
                    Birthday = Format(x.Birthday, culture),
                    Inactive = x.Inactive,
                    Photo = withEmployeePhotos ? Images.SaveImage(manager.GetEmployeePhoto(x), Images.BitmapSourceFormat.Jpeg) : null
                }).ToList()
            };
        }

        public static ProjectLetter GetDummy(Model.ProjectLetter letter)
        {
            return new ProjectLetter { ID = letter.ID, Name = letter.Name, Subject = letter.Subject, LetterStart = letter.LetterStart, LetterEnd = letter.LetterEnd };
        }

        /// <summary>
        /// The month with the performance of each project, in the language of the user interface.
        /// </summary>
        public static PerformanceMonth GetDummy(Model.PerformanceMonth month, List<Model.Performance> performances)
        {
            var culture = CultureInfo.CurrentCulture;
            return new PerformanceMonth
            {
                Month = month?.Month.ToString("Y", culture),
                Performances = performances.ConvertAll(x => new Performance
                {
                    ProjectName = x.ProjectName,
                    ProjectNumber = x.ProjectNumber,
                    SolicitationNumber = x.SolicitationNumber,
                    CostAccount = x.CostAccount,
                    Contract = x.Contract,
                    ProjectManager = x.ProjectManager,
                    Region = x.Region,
                    Status = x.Status,
                    AwardDate = Format(x.AwardDate, culture),
                    StartDate = Format(x.StartDate, culture),
                    EndDate = Format(x.EndDate, culture),
                    ProjectAmount = Format(x.ProjectAmount, culture),
                    ModificationsAmount = Format(x.ModificationsAmount, culture),
                    TotalAmount = Format(x.TotalAmount, culture),
                    LastPerformance = Format(x.LastPerformance, culture),
                    LastPercentComplete = Format(x.LastPercentComplete, culture),
                    CurrentPerformance = Format(x.CurrentPerformance, culture),
                    PerformanceAmount = Format(x.PerformanceAmount, culture),
                    PercentComplete = x.PercentComplete.ToString(culture),
                    RemainingAmount = Format(x.RemainingAmount, culture),
                    Verified = x.Verified,
                    Comments = x.Comments
                })
            };
        }

        public static User GetDummy(Model.User user)
        {
            return new User
            {
                UserName = user.UserName,
                FullName = user.FullName,
                Employee = user.Employee?.Name,
                Company = user.Employee?.Company?.Name,
                Email = user.Employee?.Email,
                Phone = user.Employee?.Phone,
                Roles = string.Join(", ", user.GeneralRoles.Select(x => x.Name)),
                Online = user.Online
            };
        }

        public static Link GetDummy(Model.Link link, CultureInfo culture)
        {
            return new Link { URL = link.URL, Description = link.Description, Area = link.Area, Category = link.Category, Usage = link.Usage, Date = Format(link.Date, culture) };
        }

        public static Project GetDummy(Model.Project project, CultureInfo culture)
        {
            return new Project
            {
                ID = project.ID,
                Name = project.Name,
                ProjectNumber = project.ProjectNumber,
                SolicitationNumber = project.SolicitationNumber,
                CostAccount = project.CostAccount,
                Description = project.Description,
                Street = project.Street,
                Zip = project.Zip,
                Town = project.Town,
                Country = Format(project.Country, culture),
                Region = Format(project.Region, culture),
                Phone = project.Phone,
                Fax = project.Fax,
                Status = Format(project.Status, culture),
                ProjectManager = project.ProjectManager?.Name,
                Contract = project.Contract?.Name,
                Amount = Format(project.Amount, culture),
                ModificationsAmount = Format(project.ModificationsAmount, culture),
                TotalAmount = Format(project.TotalAmount, culture),
                PercentComplete = project.PercentComplete.ToString(culture),
                AwardDate = project.AwardDate,
                ContractualStartDate = project.ContractualStartDate,
                ContractualEndDate = Format(project.ContractualEndDate, culture),
                ActualStartDate = Format(project.ActualStartDate, culture),
                ActualEndDate = Format(project.ActualEndDate, culture),
                TotalEndDate = Format(project.TotalEndDate, culture),
                Companies = string.Join(", ", project.ProjectCompanies.Where(x => !x.Inactive && x.Company != null).Select(x => x.Company.Name))
            };
        }

        public static Photo GetDummy(Model.Photo photo, byte[] image, CultureInfo culture)
        {
            return new Photo
            {
                ID = photo.ID,
                FileName = photo.FileName,
                Headline = photo.Headline,
                Description = photo.Description,
                Keywords = photo.Keywords,
                Location = photo.Location,
                Occasion = photo.Occasion,
                WBSItem = photo.WBSItem?.FullName,
                PhotoTaken = photo.PhotoTaken,
                Date = Format(photo.PhotoTaken, culture),
                PhotoTakenBy = photo.PhotoTakenBy?.Name,
                Responsibles = string.Join(", ", photo.Responsibles.Where(x => x.Company != null).Select(x => x.Company.Name)),
                Image = image
            };
        }

        /// <summary>
        /// The meeting with the items given, in their order.
        /// </summary>
        public static Meeting GetDummy(Model.Meeting meeting, List<MeetingItemBase> items, CultureInfo culture)
        {
            return new Meeting
            {
                Headline = meeting.Headline,
                MeetingType = meeting.MeetingType?.Name,
                Date = Format(meeting.Date, culture),
                Attendees = string.Join(", ", meeting.Attendees.Where(x => x.Employee != null).Select(x => x.Employee.Name)),
                DistributionList = string.Join(", ", meeting.DistributionItems.Where(x => x.Employee != null).Select(x => x.Employee.Name)),
                Items = items.ConvertAll(x => GetDummy(x, culture))
            };
        }

        public static MeetingItem GetDummy(MeetingItemBase item, CultureInfo culture)
        {
            return new MeetingItem
            {
                Meeting = item.Topic?.Meeting?.Headline,
                Topic = item.Topic?.FullName,
                Structure = item.Structure,
                Headline = item.Headline,
                Description = item.Description,
                Date = Format(item.Date, culture),
                InitiatedBy = item.InitiatedBy?.Name,
                Responsibles = string.Join(", ", item.Responsibles.Select(x => x.Name)),
                WBSItem = item.WBSItem?.FullName,
                TodoUntil = Format(item.TodoUntil, culture),
                IsDone = item.IsDone,
                DoneOn = Format(item.DoneOn, culture)
            };
        }

        public static ConcretePlacement GetDummy(Model.ConcretePlacement placement, CultureInfo culture)
        {
            return new ConcretePlacement
            {
                PlacementDate = Format(placement.PlacementDate, culture),
                WBSItem = placement.WBSItem?.FullName,
                Location = placement.Location,
                ConstructionElement = placement.ConstructionElement,
                Concrete = placement.Concrete?.Number,
                StrengthClass = placement.Concrete?.StrengthClass,
                ExposureClass = placement.ExposureClass,
                MoistureClass = placement.MoistureClass,
                Quantity = Format(placement.Quantity, culture),
                DeliverySlips = string.Join(", ", placement.DeliverySlips.Where(x => x.DeliverySlip != null).Select(x => x.DeliverySlip.SlipNumber))
            };
        }

        public static ConcreteDeliverySlip GetDummy(Model.ConcreteDeliverySlip slip, CultureInfo culture)
        {
            return new ConcreteDeliverySlip
            {
                SlipNumber = slip.SlipNumber,
                Supplier = slip.Supplier?.Name,
                DeliveryDate = Format(slip.DeliveryDate, culture),
                ConcreteType = slip.ConcreteType,
                ConcreteSpecification = slip.ConcreteSpecification,
                Quantity = Format(slip.DeliverySlipQuantity, culture)
            };
        }

        public static ConcreteTest GetDummy(Model.ConcreteTest test)
        {
            return new ConcreteTest { Placement = test.Placement?.ConstructionElement, DeliverySlip = test.DeliverySlip?.SlipNumber };
        }
    }
}
