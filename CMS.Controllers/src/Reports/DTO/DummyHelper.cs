/*
 * Every public GetDummy overload takes one model entity, along with any related items, images or
 * controller the caller already holds. It returns a new record, mostly with the same type name,
 * whose fields are ready-made strings or simple values. Linked entities become their name, number
 * or FullName. Linked collections become one string joined with a comma and space, and most of
 * these skip links whose target is unset. Culture-dependent text goes through the private Format
 * overloads, and the nullable ones turn null into null, so unset values print empty. The report
 * controllers call these overloads while registering data, after loading the entity details.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CMS.Controllers.Addresses;
using CMS.Controllers.DailyReports;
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
            // Uses the culture's short date pattern; a null date stays null, so the report prints
            // nothing.
            return value?.ToString("d", culture);
        }

        private static string Format(decimal? value, CultureInfo culture)
        {
            // Two decimals with the culture's separators. For example, 1234.5 gives 1,234.50 in
            // en-US and 1.234,50 in de-DE. Null stays null.
            return value?.ToString("N2", culture);
        }

        private static string Format(double? value, CultureInfo culture)
        {
            // Same two-decimal pattern as the decimal overload, for double values.
            return value?.ToString("N2", culture);
        }

        /// <summary>
        /// Hours and minutes, e.g. -1:30.
        /// </summary>
        private static string Format(TimeSpan value)
        {
            // Sign and size are handled apart. Duration drops the sign, and TotalHours keeps whole
            // days as hours, with minutes padded to two digits. So 26 hours 5 minutes gives 26:05,
            // and minus 45 minutes gives -0:45.
            return (value < TimeSpan.Zero ? "-" : "") + (int)value.Duration().TotalHours + ":" + value.Duration().Minutes.ToString("00");
        }

        /// <summary>
        /// The option's name in the culture's language, English for other languages.
        /// </summary>
        private static string Format(IOption option, CultureInfo culture)
        {
            // An unset option, such as a missing country, prints as nothing.
            if (option == null)
            {
                return null;
            }
            // Only the language part of the culture counts, so de-CH and de-AT both pick NameDE,
            // while pt-BR falls to NameEN.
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
            // Copies the template's letter parts as they are and stamps the application version as
            // text.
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
            // Without a project, only the letter parts and the version are filled.
            if (project != null)
            {
                item.Project = project.Name;
                item.LocationName = project.LocationName;
                item.WBSName = project.WBSName;
                // Contract number and name are both null when the project has no contract.
                item.ContractNumber = project.Contract?.Number;
                item.ContractName = project.Contract?.Name;
                item.ProjectNumber = project.ProjectNumber;
                // The first company of the project fills the address, as in the letters.
                var company = project.ProjectCompanies.FirstOrDefault()?.Company;
                // Inactive project companies are not skipped here, unlike in the Companies text of
                // the project copy. An entry without a company leaves the address empty.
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
            // Null in gives null out, so callers can pass an optional company straight through.
            if (company == null)
            {
                return null;
            }
            // Country and Category go through the option overload and print in the report's
            // language. Employees are sorted by name, and inactive ones stay in with their flag
            // set. The manager is read only when photos are asked for, so it is not needed
            // otherwise.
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
                    Photo = withEmployeePhotos ? GetEmployeePhoto(x, manager) : null
                }).ToList()
            };
        }

        /// <summary>
        /// Apart, so that only reports with the photos need the imaging of the user interface.
        /// </summary>
        private static byte[] GetEmployeePhoto(Model.Employee employee, AddressesController manager)
        {
            // The controller supplies the employee's image, which Images.SaveImage stores as Jpeg
            // bytes for the report.
            return Images.SaveImage(manager.GetEmployeePhoto(employee), Images.BitmapSourceFormat.Jpeg);
        }

        public static ProjectLetter GetDummy(Model.ProjectLetter letter)
        {
            // Plain copy of the letter's ID and texts; no culture is involved.
            return new ProjectLetter { ID = letter.ID, Name = letter.Name, Subject = letter.Subject, LetterStart = letter.LetterStart, LetterEnd = letter.LetterEnd };
        }

        /// <summary>
        /// The month with the performance of each project, in the language of the user interface.
        /// </summary>
        public static PerformanceMonth GetDummy(Model.PerformanceMonth month, List<Model.Performance> performances)
        {
            // Takes CurrentCulture rather than a report culture, so the month and every amount
            // follow the user interface. Month uses the year-month pattern and is null for a null
            // month. Performances must not be null, since each entry is converted.
            var culture = CultureInfo.CurrentCulture;
            // PercentComplete uses the culture's default number form, not the N2 pattern of the
            // amounts around it.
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
            // Employee, Company, Email and Phone stay null when the user has no employee. Roles
            // joins the general role names with commas and is empty when there are none.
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
            // Plain copy, with the link date in the culture's short date form.
            return new Link { URL = link.URL, Description = link.Description, Area = link.Area, Category = link.Category, Usage = link.Usage, Date = Format(link.Date, culture) };
        }

        public static Project GetDummy(Model.Project project, CultureInfo culture)
        {
            // Country, Region and Status print in the report's language. Companies names only
            // active project companies that have a company: for example, active A, inactive B and
            // active C give "A, C". The amounts use two decimals, and PercentComplete uses the
            // culture's default number form.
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
                Companies = string.Join(", ", project.ProjectCompanies.Where(x => !x.Inactive && x.Company != null).Select(x => x.Company.Name)),
                WBSName = project.WBSName,
                LocationName = project.LocationName,
                DesignPhasesName = project.DesignPhasesName,
                DesignStatesName = project.DesignStatesName,
                DrawingKindsName = project.DrawingKindsName,
                DrawingTypesName = project.DrawingTypesName,
                DrawingCustomAttributesName = project.DrawingCustomAttributesName
            };
        }

        public static Photo GetDummy(Model.Photo photo, byte[] image, CultureInfo culture)
        {
            // PhotoTaken keeps the model's value and is also formatted into Date. The image bytes
            // from the caller are assigned as they are. Responsibles without a company are left
            // out.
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
            // Attendees and the distribution list skip entries without an employee. Each item goes
            // through the meeting item overload with the same culture.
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
            // Meeting and Topic are null when the item has no topic. Responsibles reads every
            // responsible's name without a null check, so each entry must be set.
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
            // Concrete and StrengthClass both come from the linked concrete and are null without
            // one. DeliverySlips lists the slip numbers of links that have a slip.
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
            // Supplier becomes the supplier's name, and the slip quantity gets two decimals.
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
            // Names the placement only by its construction element and the slip only by its
            // number; either is null when not linked.
            return new ConcreteTest { Placement = test.Placement?.ConstructionElement, DeliverySlip = test.DeliverySlip?.SlipNumber };
        }

        /// <summary>
        /// The daily report with its workers and work items as its controller lists them; null for
        /// no report.
        /// </summary>
        public static DailyReport GetDummy(Model.DailyReport report, CultureInfo culture, DailyReportsController manager)
        {
            // Null in gives null out, like the company overload.
            if (report == null)
            {
                return null;
            }
            // Workers and WorkItems come from the controller's lists for the report, while
            // Machines and MaterialDeliveries read the report's own collections. Number,
            // temperatures, precipitation and wind speed use the culture's default number form and
            // stay null when unset.
            return new DailyReport
            {
                Day = report.Day,
                Date = Format(report.Day, culture),
                Number = report.Number?.ToString(culture),
                Weather = report.Weather,
                TemperatureMin = report.TemperatureMin?.ToString(culture),
                TemperatureMax = report.TemperatureMax?.ToString(culture),
                Precipitation = report.Precipitation?.ToString(culture),
                WindSpeed = report.WindSpeed?.ToString(culture),
                WeatherCausedDelay = report.WeatherCausedDelay,
                Comments = report.Comments,
                TotalWorkers = report.TotalWorkers,
                Workers = manager.GetWorkers(report).ConvertAll(x => new Worker
                {
                    Company = x.Company?.Name,
                    SiteManagers = x.SiteManagers,
                    Supervisors = x.Supervisors,
                    Foremen = x.Foremen,
                    Craftsmen = x.Craftsmen,
                    Workers = x.Workers,
                    Helpers = x.Helpers,
                    Machinists = x.Machinists,
                    Others = x.Others,
                    TotalWorkers = x.TotalWorkers
                }),
                WorkItems = manager.GetWorkItems(report).ConvertAll(x => new WorkItem { Company = x.Company?.Name, WBSItem = x.WBSItem?.FullName, Description = x.Description, Location = x.Location }),
                Machines = string.Join(", ", report.MachineOperations.Where(x => x.Machine != null).Select(x => x.Machine.Name)),
                MaterialDeliveries = report.MaterialDeliveries.Select(x => new MaterialDelivery { Company = x.Company?.Name, Material = x.Material, Quantity = x.Quantity.ToString(culture), Unit = x.Unit }).ToList()
            };
        }

        /// <summary>
        /// What the company did over the daily reports: the days it worked, its workers and work
        /// items.
        /// </summary>
        public static DailyReportCompany GetDummy(Model.Company company, List<Model.DailyReport> reports)
        {
            // Worker entries are matched on the company's ID, and entries without a company never
            // match. The company itself must not be null, since its ID is read.
            var workers = reports.SelectMany(x => x.Workers).Where(x => x.Company?.ID == company.ID).ToList();
            // Work items are matched the same way, and only their count is used.
            var workItems = reports.SelectMany(x => x.WorkItems).Where(x => x.Company?.ID == company.ID).ToList();
            // Days counts the reports where the company has a worker entry or a work item. For
            // example, one report with its 5 workers, one with only a work item and one with
            // neither give Days 2, Workers 5 and WorkItems 1.
            return new DailyReportCompany
            {
                Name = company.Name,
                Days = reports.Count(x => x.Workers.Any(y => y.Company?.ID == company.ID) || x.WorkItems.Any(y => y.Company?.ID == company.ID)),
                Workers = workers.Sum(x => x.TotalWorkers),
                WorkItems = workItems.Count
            };
        }

        public static Opportunity GetDummy(Model.Opportunity opportunity, CultureInfo culture)
        {
            // Options, including each building type, print in the report's language. Estimate,
            // Offer and AwardedAmount are rounded to whole numbers, so 1234.56 gives 1,235 in
            // en-US. SubmissionTime uses the short time pattern. Items are sorted by date before
            // conversion.
            return new Opportunity
            {
                Name = opportunity.Name,
                Description = opportunity.Description,
                Client = opportunity.Client,
                Street = opportunity.Street,
                Zip = opportunity.Zip,
                Town = opportunity.Town,
                Country = Format(opportunity.Country, culture),
                Region = Format(opportunity.Region, culture),
                ProjectNumber = opportunity.ProjectNumber,
                SolicitationNumber = opportunity.SolicitationNumber,
                CalculationNumber = opportunity.CalculationNumber,
                ContractType = Format(opportunity.ContractType, culture),
                TenderType = Format(opportunity.TenderType, culture),
                Status = Format(opportunity.Status, culture),
                BuildingTypes = string.Join(", ", opportunity.BuildingTypes.Select(x => Format(x, culture))),
                DateIdentified = Format(opportunity.DateIdentified, culture),
                IdentifiedBy = opportunity.IdentifiedBy?.Name,
                ProjectManager = opportunity.ProjectManager?.Name,
                Chance = opportunity.Chance.ToString(culture),
                RequestForProposal = Format(opportunity.RequestForProposal, culture),
                SubmissionDate = opportunity.SubmissionDate,
                SubmissionTime = opportunity.SubmissionTime?.ToString("t", culture),
                BidValidity = Format(opportunity.BidValidity, culture),
                ProjectStart = Format(opportunity.ProjectStart, culture),
                Estimate = opportunity.Estimate?.ToString("N0", culture),
                Offer = opportunity.Offer?.ToString("N0", culture),
                AwardDate = opportunity.AwardDate,
                AwardedAmount = opportunity.AwardedAmount.ToString("N0", culture),
                AwardedCompany = opportunity.AwardedCompany,
                Converted = opportunity.Converted,
                Items = opportunity.Items.OrderBy(x => x.Date).Select(x => GetDummy(x, culture)).ToList()
            };
        }

        public static OpportunityDateItem GetDummy(OpportunityItem item, CultureInfo culture)
        {
            // Plain copy, with the date formatted and the employee reduced to a name.
            return new OpportunityDateItem { Date = Format(item.Date, culture), Employee = item.Employee?.Name, Location = item.Location, Description = item.Description };
        }

        /// <summary>
        /// The day with its times and the time worked on each project.
        /// </summary>
        public static TimeDay GetDummy(Model.TimeDay day, List<TimePerformance> performances, CultureInfo culture)
        {
            // A missing break counts as zero and prints 0:00. Worked, required and over time print
            // as hours and minutes, with a minus for negative values. Performances become one
            // string: project A for 2 hours 15 minutes and B for 45 minutes give "A 2:15, B 0:45".
            return new TimeDay
            {
                Employee = day.Employee?.Name,
                Day = Format(day.Day, culture),
                Category = Format(day.Category, culture),
                Start = day.Start?.ToString("t", culture),
                End = day.End?.ToString("t", culture),
                Break = Format(TimeSpan.FromTicks(day.BreakTicks ?? 0)),
                WorkedTime = Format(day.WorkedTime),
                RequiredWork = Format(day.RequiredWork),
                Overtime = Format(day.Overtime),
                Performances = string.Join(", ", performances.Select(x => x.Project + " " + Format(x.Duration)))
            };
        }

        public static TodoItem GetDummy(Model.TodoItem item, CultureInfo culture)
        {
            // DueInDays stays null when unset, and Priority and Status print in the report's
            // language.
            return new TodoItem
            {
                Description = item.Description,
                Creator = item.Creator?.Name,
                Responsible = item.Responsible?.Name,
                DueDate = Format(item.DueDate, culture),
                DueInDays = item.DueInDays?.ToString(culture),
                Priority = Format(item.Priority, culture),
                Status = Format(item.Status, culture),
                IsFinished = item.IsFinished,
                Module = item.Module,
                ProjectName = item.ProjectName
            };
        }

        /// <summary>
        /// The check list with the items given.
        /// </summary>
        public static QCList GetDummy(Model.QCList list, List<Model.QCItem> items, CultureInfo culture)
        {
            // Phase and Trade print in the report's language.
            return new QCList
            {
                Name = list.Name,
                Phase = Format(list.QCPhase, culture),
                Trade = Format(list.QCTrade, culture),
                CheckedBy = list.CheckedBy,
                IsMatrix = list.IsMatrix,
                CreatedOn = Format(list.CreatedOn, culture),
                ModifiedOn = Format(list.ModifiedOn, culture),
                Items = items.ConvertAll(x => GetDummy(x, culture))
            };
        }

        public static QCItem GetDummy(Model.QCItem item, CultureInfo culture)
        {
            // List is the name of the item's list, null when the item has none.
            return new QCItem
            {
                List = item.QCList?.Name,
                WBSItem = item.WBSItem?.FullName,
                Location = item.Location,
                Category = item.Category,
                Check = item.Check,
                CheckOK = item.CheckOK,
                Comments = item.Comments,
                ModifiedOn = Format(item.ModifiedOn, culture)
            };
        }

        public static Drawing GetDummy(Model.Drawing drawing)
        {
            // Read once; every version field below comes from this one version.
            var version = drawing.CurrentVersion;
            return new Drawing
            {
                Number = drawing.Number,
                Name = drawing.Name,
                Description = drawing.Description,
                Scale = drawing.Scale,
                Size = drawing.Size,
                WBSItem = drawing.WBSItem?.FullName,
                Designer = drawing.Designer?.FullName,
                DesignPhase = drawing.DesignPhase?.Name,
                DesignState = drawing.DesignState?.Name,
                DrawingKind = drawing.DrawingKind?.Name,
                DrawingType = drawing.DrawingType?.Name,
                CustomAttribute = drawing.CustomAttribute?.Name,
                Index = version?.Index,
                VersionName = version?.Name,
                DrawnBy = version?.DrawnBy,
                ApprovedBy = version?.ApprovedBy
            };
        }

        public static SendingItem GetDummy(Model.SendingItem item)
        {
            // Outgoing is true only for an OutgoingSendingItem, and only such items carry
            // ResponseReceivedBy. For each drawing, the index comes from the version linked in the
            // sending, not from the drawing's current version.
            return new SendingItem
            {
                SendingNumber = item.SendingNumber,
                Outgoing = item is OutgoingSendingItem,
                SentBy = item.SentBy,
                SentTo = item.SentTo,
                ResponseReceivedBy = (item as OutgoingSendingItem)?.ResponseReceivedBy,
                Drawings = item.Drawings.Select(x => new SendingDrawing { Number = x.Drawing?.Number, Name = x.Drawing?.Name, Index = x.DrawingVersion?.Index }).ToList()
            };
        }

        /// <summary>
        /// The deficiency, with the state the causer has in it where a causer is given.
        /// </summary>
        public static Deficiency GetDummy(Model.Deficiency deficiency, Model.Company causer, CultureInfo culture)
        {
            // Takes the first causer entry whose company has the causer's ID. With no causer, or
            // one not among the deficiency's causers, the causer status and date stay null, while
            // Causer still shows any name given.
            var causerState = causer == null ? null : deficiency.Causers.FirstOrDefault(x => x.Company?.ID == causer.ID);
            return new Deficiency
            {
                Number = deficiency.Number?.ToString(culture),
                Description = deficiency.Description,
                Location = deficiency.Location,
                WBSItem = deficiency.WBSItem?.FullName,
                DeficiencyType = Format(deficiency.DeficiencyType, culture),
                Occasion = deficiency.Occasion?.Name,
                DateEntered = Format(deficiency.DateEntered, culture),
                Deadline = Format(deficiency.Deadline, culture),
                IsSafetyIssue = deficiency.IsSafetyIssue,
                Status = Format(deficiency.Status, culture),
                StatusDate = Format(deficiency.StatusDate, culture),
                StatusEnteredBy = deficiency.StatusEnteredBy,
                StatusComment = deficiency.StatusComment,
                Causers = string.Join(", ", deficiency.Causers.Where(x => x.Company != null).Select(x => x.Company.Name)),
                Causer = causer?.Name,
                CauserStatus = Format(causerState?.Status, culture),
                CauserStatusDate = Format(causerState?.StatusDate, culture)
            };
        }
    }
}
