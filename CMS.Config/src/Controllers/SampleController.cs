/*
 * Fills a CMS database with random demonstration data and lists its active projects, all through
 * one database context that the constructor opens. The first AddSampleData seeds the data in a
 * fixed order: countries, companies, employees, the admin user and the own company, opportunities,
 * contracts, projects, and then project assignments. Each stage is saved before the next one,
 * because later stages pick random rows from the entities stored earlier. The second AddSampleData
 * adds daily reports and deficiencies to one given project, and their numbers continue after that
 * project's existing ones. Both methods report their progress through ProgressDelegate as a
 * percentage of all elements requested.
 */
using CMS.Config.Helpers;
using CMS.Controllers.Configuration;
using CMS.DB;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.Mathematics;
using CMS.Tools.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CMS.Config.Controllers
{
    /// <summary>
    /// Seeds and reads sample data through a single context that is created once per instance and
    /// shared by every method.
    /// </summary>
    internal class SampleController
    {
        #region Members

        /// <summary>
        /// The context comes from the connection passed to the constructor, and all queries and
        /// SaveChanges calls in this class go through it.
        /// </summary>
        private readonly CMSContext context;

        #endregion Members

        #region Public Constructors

        public SampleController(DatabaseConnection connection)
        {
            // The ConnectionManager only serves to build the context from the connection and is
            // not kept afterwards.
            ConnectionManager connectionManager = new ConnectionManager(connection);
            context = connectionManager.GetCMSContext();
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Returns the projects not marked as deleted, sorted by name; the query runs when ToList
        /// is called.
        /// </summary>
        public List<Project> GetProjects()
        {
            var projects = context.Projects.Where(x => !x.Deleted).OrderBy(x => x.Name);

            return projects.ToList();
        }

        /// <summary>
        /// Each count is the number of elements of that kind to create; the loops run zero times
        /// for zero or negative counts. Progress is reported as a cumulative percentage in the
        /// order companies, employees, opportunities, projects, assignments. For example, with 10
        /// companies, 20 employees, 5 opportunities, 5 projects and 10 assignments the total is 50,
        /// so after the third employee the value is (3 + 10) / 50 * 100 = 26.
        /// </summary>
        public void AddSampleData(int projects, int opportunities, int companies, int employees, int projectAssignments, ProgressDelegate progress)
        {
            // The seed is the millisecond part of the current time, so it is one of only 1000
            // values (0 to 999).
            Random oRandom = new Random(DateTime.Now.Millisecond);
            // This is the denominator for every progress value. When it is zero no loop runs, so
            // no division happens.
            var oElements = projects + opportunities + companies + employees + projectAssignments;

            var countries = context.Countries.ToList();
            // Companies, opportunities and projects index into this list with
            // Next(countries.Count), which needs at least one entry, so one country is created
            // when the table is empty.
            if (countries.Count == 0)
            {
                var x = new Country { NameDE = "Deutschland" };
                context.Countries.Add(x);
                countries.Add(x);
            }
            context.SaveChanges();

            for (int i = 0; i < companies; i++)
            {
                // The Name starts empty because the next two lines append its two randomly chosen
                // parts to it.
                Company item = new Company { Name = "", Country = countries[oRandom.Next(countries.Count)], Town = SampleData.Towns[oRandom.Next(SampleData.Towns.Length)] };

                item.Name += SampleData.CompanyNames1[oRandom.Next(SampleData.CompanyNames1.Length)];
                item.Name += " " + SampleData.CompanyNames2[oRandom.Next(SampleData.CompanyNames2.Length)];

                // Builds a number such as "01234 / 56789": a "0", four digits, a slash, then five
                // digits. The fax is copied after the slash, so it shares the area prefix and gets
                // its own five digits.
                string strPhone = "0";
                strPhone += oRandom.Next(1000, 10000).ToString();
                strPhone += " / ";
                string strFax = strPhone;
                strPhone += oRandom.Next(10000, 100000).ToString();
                strFax += oRandom.Next(10000, 100000).ToString();

                string strAddress = SampleData.Streets[oRandom.Next(SampleData.Streets.Length)] + " " + oRandom.Next(1, 100).ToString();

                item.Address1 = item.Name;
                item.Phone = strPhone;
                item.Fax = strFax;
                item.Email = ("info@" + item.Name.ToLower().Replace(".", "") + ".de").Replace(" ", "").Replace("&", "");
                // Next(10000, 100000) yields a five-digit postal code from 10000 to 99999, since
                // the upper bound is exclusive.
                item.Zip = oRandom.Next(10000, 100000).ToString();
                item.Street = strAddress;
                // The category is optional; it is set only when categories exist, because Next(0)
                // would give index 0 into an empty list.
                if (context.CompanyCategories.Any())
                    item.Category = context.CompanyCategories.ToList()[oRandom.Next(context.CompanyCategories.Count())];

                context.Companies.Add(item);

                if (progress != null)
                    progress.Invoke(ResX.Config.Addresses, Convert.ToDouble(i + 1) / oElements * 100);
            }

            // Companies are saved here so that the employee loop below can find them in
            // context.Companies.
            context.SaveChanges();

            for (int i = 0; i < employees; i++)
            {
                // When no company exists, the iteration creates no employee and reports no
                // progress, so fewer employees than requested can result.
                if (context.Companies.Any())
                {
                    string strPhone = "0";
                    strPhone += oRandom.Next(1000, 10000).ToString();
                    strPhone += " / ";
                    string strFax = strPhone;
                    strPhone += oRandom.Next(10000, 100000).ToString();
                    strFax += oRandom.Next(10000, 100000).ToString();
                    string strMobile = "0170 / " + oRandom.Next(10000, 100000).ToString();

                    // The whole company table is loaded and one company is picked by index; the
                    // same pattern of loading a list and picking a random index is used for every
                    // random lookup below.
                    var company = context.Companies.ToList()[oRandom.Next(context.Companies.Count())];

                    var item = new Employee { FirstName = SampleData.FirstNames[oRandom.Next(SampleData.FirstNames.Length)], LastName = SampleData.LastNames[oRandom.Next(SampleData.LastNames.Length)], Company = company };

                    item.Phone = strPhone;
                    item.Fax = strFax;
                    item.Mobile = strMobile;
                    item.Email = (item.FirstName.ToLower() + "." + item.LastName.ToLower() + "@" + company.Name.ToLower().Replace(".", "") + ".de").Replace(" ", "").Replace("&", "");

                    context.Employees.Add(item);

                    if (progress != null)
                        progress.Invoke(ResX.Config.Employees, Convert.ToDouble(i + 1 + companies) / oElements * 100);
                }
            }
            context.SaveChanges();

            Company myCompany = null;
            Employee myEmployee = null;

            // The admin user is looked up by name; if it is missing, a user with password "admin"
            // is built.
            var user = context.Users.Where(x => x.UserName == "admin").FirstOrDefault();
            if (user == null)
            {
                user = new User { UserName = "admin", FullName = ResX.Config.Administrator };
                user.PasswordHash = PasswordHelper.GetPasswordHash("admin");
            }

            // The user's own employee and company are used when the user already has an employee.
            // Otherwise the company "Testfirma" is used, and it is created when it does not exist.
            if (user.Employee != null)
            {
                myEmployee = user.Employee;
                myCompany = user.Employee.Company;
            }
            else
            {
                myCompany = context.Companies.Where(x => x.Name == "Testfirma").FirstOrDefault();
                if (myCompany == null)
                {
                    myCompany = new Company { Name = "Testfirma" };
                    context.Companies.Add(myCompany);
                }

                // The Max Muster employee is looked up, but a new one is created only when the
                // company has no employees at all; otherwise the result of the lookup, possibly
                // null, is assigned to the user.
                myEmployee = myCompany.Employees.Where(x => x.FirstName == "Max" && x.LastName == "Muster").FirstOrDefault();
                if (myCompany.Employees.Count() == 0)
                {
                    myEmployee = new Employee() { FirstName = "Max", LastName = "Muster", Company = myCompany };
                    myCompany.Employees.Add(myEmployee);
                }

                user.Employee = myEmployee;
            }

            // This save stores a newly added Testfirma and its employee, so that queries filtering
            // on myCompany.ID below refer to stored rows.
            context.SaveChanges();

            for (int i = 0; i < opportunities; i++)
            {
                string strProjektName = SampleData.ProjectNames1[oRandom.Next(SampleData.ProjectNames1.Length)] + " " + SampleData.ProjectNames2[oRandom.Next(SampleData.ProjectNames2.Length)] + " in " + SampleData.Towns[oRandom.Next(SampleData.Towns.Length)];

                var opportunity = new Opportunity { Name = strProjektName, Country = countries[oRandom.Next(countries.Count)], Chance = oRandom.Next(101), Estimate = oRandom.Next(1000000), Offer = oRandom.Next(1000000) };

                context.Opportunities.Add(opportunity);

                opportunity.Street = SampleData.Streets[oRandom.Next(SampleData.Streets.Length)] + " " + oRandom.Next(1, 100).ToString();
                opportunity.Town = SampleData.Towns[oRandom.Next(SampleData.Towns.Length)];
                opportunity.Zip = oRandom.Next(10000, 100000).ToString();

                if (context.Employees.Any())
                {
                    // The loop bound is drawn again on every pass, so the loop stops at the first
                    // draw not greater than j. This adds between zero and two contacts, and the
                    // same holds for the contracting loop below.
                    for (int j = 0; j < oRandom.Next(3); j++)
                    {
                        var employee = context.Employees.ToList()[oRandom.Next(context.Employees.Count())];

                        // Each contact records the employee together with that employee's own
                        // company.
                        opportunity.TechnicalPointsOfContact.Add(new OpportunityTechnicalPointOfContact
                        {
                            Company = employee.Company,
                            Employee = employee
                        });
                    }

                    for (int j = 0; j < oRandom.Next(3); j++)
                    {
                        var employee = context.Employees.ToList()[oRandom.Next(context.Employees.Count())];

                        opportunity.ContractingPointsOfContact.Add(new OpportunityContractingPointOfContact
                        {
                            Company = employee.Company,
                            Employee = employee
                        });
                    }
                }

                opportunity.AwardDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);
                opportunity.AwardedAmount = oRandom.Next(1000000);
                if (context.Companies.Any())
                {
                    // AwardedCompany and Client store only company names, taken from two
                    // independent random picks that may be the same company.
                    opportunity.AwardedCompany = context.Companies.ToList()[oRandom.Next(context.Companies.Count())].Name;
                    opportunity.Client = context.Companies.ToList()[oRandom.Next(context.Companies.Count())].Name;
                }

                if (context.ContractTypes.Any())
                    opportunity.ContractType = context.ContractTypes.ToList()[oRandom.Next(context.ContractTypes.Count())];

                // DateIdentified falls two to one years back, before the award date, which lies
                // within the last year.
                opportunity.DateIdentified = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-2), DateTime.Now.AddYears(-1));

                // Identification, meeting items and the project manager come only from employees
                // of the own company, and are skipped when it has none.
                if (context.Employees.Any(x => x.CompanyID == myCompany.ID))
                {
                    opportunity.IdentifiedBy = context.Employees.Where(x => x.CompanyID == myCompany.ID).ToList()[oRandom.Next(context.Employees.Where(x => x.CompanyID == myCompany.ID).Count())];

                    // With the redrawn bound this adds zero to four items, numbered from 1; each
                    // item is described as "Besprechung" or, on a random coin flip, as "Begehung".
                    for (int j = 0; j < oRandom.Next(5); j++)
                    {
                        var item = new OpportunityItem();
                        item.Date = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);
                        item.Employee = context.Employees.Where(x => x.CompanyID == myCompany.ID).ToList()[oRandom.Next(context.Employees.Where(x => x.CompanyID == myCompany.ID).Count())];
                        item.Description = "Besprechung " + (j + 1).ToString();
                        item.Location = SampleData.Towns[oRandom.Next(SampleData.Towns.Length)];
                        if (RandomNumbers.NextBoolean(oRandom))
                            item.Description = "Begehung " + (j + 1).ToString();
                        opportunity.Items.Add(item);
                    }

                    opportunity.ProjectManager = context.Employees.Where(x => x.CompanyID == myCompany.ID).ToList()[oRandom.Next(context.Employees.Where(x => x.CompanyID == myCompany.ID).Count())];
                }

                opportunity.ProjectNumber = oRandom.Next(1000, 10000).ToString();
                opportunity.ProjectStart = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);

                if (context.Regions.Any())
                    opportunity.Region = context.Regions.ToList()[oRandom.Next(context.Regions.Count())];

                opportunity.RequestForProposal = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);
                opportunity.SolicitationNumber = oRandom.Next(1000, 10000).ToString();

                if (context.OpportunityStatuses.Any())
                    opportunity.Status = context.OpportunityStatuses.ToList()[oRandom.Next(context.OpportunityStatuses.Count())];

                opportunity.SubmissionDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);

                if (context.TenderTypes.Any())
                    opportunity.TenderType = context.TenderTypes.ToList()[oRandom.Next(context.TenderTypes.Count())];

                if (context.ContractTypes.Any())
                    opportunity.ContractType = context.ContractTypes.ToList()[oRandom.Next(context.ContractTypes.Count())];

                if (progress != null)
                    progress.Invoke(ResX.Config.Opportunities, Convert.ToDouble(i + 1 + companies + employees) / oElements * 100);

            }
            context.SaveChanges();

            // The fixed contract list is seeded only when the table is empty and projects are
            // requested, so that projects have contracts to link to.
            if (context.Contracts.Count() == 0 && projects > 0)
            {
                for (int i = 0; i < SampleData.Contracts.Length; i++)
                    context.Contracts.Add(new Contract { Name = SampleData.Contracts[i], Date = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-2), DateTime.Now.AddYears(-1)), Number = oRandom.Next(1000, 10000).ToString(), IsFrameContract = RandomNumbers.NextBoolean(oRandom) });
            }
            // Saved before the project loop so that context.Contracts.Any() sees the new
            // contracts.
            context.SaveChanges();

            for (int i = 0; i < projects; i++)
            {
                string strPhone = "0";
                strPhone += oRandom.Next(1000, 10000).ToString();
                strPhone += " / ";
                string strFax = strPhone;
                strPhone += oRandom.Next(10000, 100000).ToString();
                strFax += oRandom.Next(10000, 100000).ToString();

                string strProjektName = SampleData.ProjectNames1[oRandom.Next(SampleData.ProjectNames1.Length)] + " " + SampleData.ProjectNames2[oRandom.Next(SampleData.ProjectNames2.Length)] + " in " + SampleData.Towns[oRandom.Next(SampleData.Towns.Length)];

                var project = new Project { Name = strProjektName, Country = countries[oRandom.Next(countries.Count)], Amount = oRandom.Next(1000000) };

                context.Projects.Add(project);

                project.Street = SampleData.Streets[oRandom.Next(SampleData.Streets.Length)] + " " + oRandom.Next(1, 100).ToString();
                project.Town = SampleData.Towns[oRandom.Next(SampleData.Towns.Length)];
                project.Zip = oRandom.Next(10000, 100000).ToString();

                // Adds zero to two modifications, numbered from "0" with names "NT 0" and so on.
                // Amounts range from -10000 to 99999, so a modification can reduce the amount.
                for (int j = 0; j < oRandom.Next(3); j++)
                {
                    project.Modifications.Add(new Modification
                    {
                        TimeExtension = oRandom.Next(101),
                        Amount = oRandom.Next(-10000, 100000),
                        Announced = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now),
                        IsDisputable = RandomNumbers.NextBoolean(oRandom),
                        ModificationDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now),
                        Number = j.ToString(),
                        Name = "NT " + j.ToString()
                    });
                }

                // The actual and contractual start dates lie two to one years back and the end
                // dates lie in the last year, so each start comes before its end. The award date
                // lies a further year earlier.
                project.ActualStartDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-2), DateTime.Now.AddYears(-1));
                project.ActualEndDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);
                project.ContractualStartDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-2), DateTime.Now.AddYears(-1));
                project.ContractualEndDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-1), DateTime.Now);
                project.AwardDate = RandomNumbers.NextDate(oRandom, DateTime.Now.AddYears(-3), DateTime.Now.AddYears(-2));
                // Gives a cost account of the form two digits, a dot, then four digits, for
                // example "42.1234".
                project.CostAccount = oRandom.Next(10, 100).ToString() + "." + oRandom.Next(1000, 10000).ToString();
                project.Phone = strPhone;
                project.Fax = strFax;
                project.SolicitationNumber = oRandom.Next(1000, 10000).ToString();

                if (context.Contracts.Any())
                {
                    project.Contract = context.Contracts.ToList()[oRandom.Next(context.Contracts.Count())];
                }

                if (context.Employees.Any())
                {
                    for (int j = 0; j < oRandom.Next(3); j++)
                    {
                        var employee = context.Employees.ToList()[oRandom.Next(context.Employees.Count())];

                        project.TechnicalPointsOfContact.Add(new ProjectTechnicalPointOfContact
                        {
                            Company = employee.Company,
                            Employee = employee
                        });
                    }

                    for (int j = 0; j < oRandom.Next(3); j++)
                    {
                        var employee = context.Employees.ToList()[oRandom.Next(context.Employees.Count())];

                        project.ContractingPointsOfContact.Add(new ProjectContractingPointOfContact
                        {
                            Company = employee.Company,
                            Employee = employee
                        });
                    }
                }

                if (context.Regions.Any())
                    project.Region = context.Regions.ToList()[oRandom.Next(context.Regions.Count())];

                // As with opportunities, the project manager is chosen only from the own company's
                // employees.
                if (context.Employees.Any(x => x.CompanyID == myCompany.ID))
                    project.ProjectManager = context.Employees.Where(x => x.CompanyID == myCompany.ID).ToList()[oRandom.Next(context.Employees.Where(x => x.CompanyID == myCompany.ID).Count())];

                if (context.ProjectStatuses.Any())
                    project.Status = context.ProjectStatuses.ToList()[oRandom.Next(context.ProjectStatuses.Count())];

                if (progress != null)
                    progress.Invoke(ResX.Config.Projects, Convert.ToDouble(i + 1 + companies + employees + opportunities) / oElements * 100);
            }
            // Projects are saved so that the assignment loop can choose among them together with
            // older projects.
            context.SaveChanges();

            for (int i = 0; i < projectAssignments; i++)
            {
                // An assignment pairs a random stored project with a random stored employee; the
                // iteration is skipped when either table is empty.
                if (context.Projects.Any() && context.Employees.Any())
                {
                    var project = context.Projects.ToList()[oRandom.Next(context.Projects.Count())];
                    var employee = context.Employees.ToList()[oRandom.Next(context.Employees.Count())];

                    var pe = new ProjectEmployee
                    {
                        Project = project,
                        Employee = employee,
                        Responsibility = SampleData.EmployeeResponsibilities[oRandom.Next(SampleData.EmployeeResponsibilities.Length)]
                    };

                    context.ProjectEmployees.Add(pe);

                    // A company is linked only if no ProjectCompany row exists for it in any
                    // project yet. The check runs against the database, so links added in this
                    // same loop before the final save are not seen.
                    if (!context.ProjectCompanies.Any(x => x.CompanyID == employee.CompanyID))
                    {
                        // The category is copied from the company, and it is null when the company
                        // has none.
                        context.ProjectCompanies.Add(new ProjectCompany
                        {
                            Project = project,
                            Company = employee.Company,
                            CategoryID = employee.Company.CategoryID
                        });
                    }
                }

                if (progress != null)
                    progress.Invoke(ResX.Config.ProjectAssignments, Convert.ToDouble(i + 1 + companies + employees + opportunities + projects) / oElements * 100);
            }
            context.SaveChanges();
        }

        /// <summary>
        /// Appends sample daily reports and deficiencies to the given project; the project must
        /// already have an ID, because existing reports and deficiencies are matched by ProjectID.
        /// Progress runs over dailyReports + deficiencies, with the reports counted first.
        /// </summary>
        public void AddSampleData(Project project, int dailyReports, int deficiencies, ProgressDelegate progress)
        {
            Random rnd = new Random(DateTime.Now.Millisecond);
            var oElements = dailyReports + deficiencies;

            // create daily reports
            DateTime oDate = DateTime.Today.AddDays(-dailyReports);
            // New reports continue one day after the latest existing report of this project.
            // Otherwise they start dailyReports days before today, so 5 reports with no history
            // cover the five days before today, and the last one is yesterday.
            if (context.DailyReports.Any(x => x.ProjectID == project.ID))
            {
                var reports = context.DailyReports.Where(x => x.ProjectID == project.ID).OrderByDescending(x => x.Day).ToList();
                if (reports != null)
                    oDate = reports.First().Day.AddDays(1);
            }

            // find current max report number
            int oNumber = 0;
            // Numbering continues after the highest existing report number of the project and
            // ignores reports without a number; with none, the first number is 1.
            if (context.DailyReports.Any(x => x.ProjectID == project.ID && x.Number != null))
                oNumber = context.DailyReports.Where(x => x.ProjectID == project.ID && x.Number != null).Max(x => (int)x.Number);
            oNumber++;

            for (int i = 0; i < dailyReports; i++)
            {
                var item = new DailyReport();
                // The report is attached through the project's collection, so it is saved with the
                // project when SaveChanges is called below.
                project.DailyReports.Add(item);

                item.Number = oNumber;
                item.Day = oDate.Date;
                item.Precipitation = rnd.Next(20);
                item.TemperatureMin = rnd.Next(0, 10);
                item.TemperatureMax = rnd.Next(10, 20);
                item.Weather = SampleData.Weather[rnd.Next(SampleData.Weather.Length)];
                item.WindSpeed = rnd.Next(0, 20);

                // Adds zero to two deliveries, each one taken from a random company linked to the
                // project when the project has such companies.
                for (int j = 0; j < rnd.Next(3); j++)
                {
                    var delivery = new MaterialDelivery();
                    if (project.ProjectCompanies.Any())
                        delivery.Company = project.ProjectCompanies.ToList()[rnd.Next(project.ProjectCompanies.Count)].Company;
                    delivery.Material = SampleData.Material[rnd.Next(SampleData.Material.Length)];
                    delivery.Quantity = rnd.Next(1, 20);
                    delivery.Unit = "m³";
                    item.MaterialDeliveries.Add(delivery);
                }

                // With the redrawn bound this adds zero to nine worker entries. Each one has a
                // work item for the same company and, when the project has WBS items, a random WBS
                // item.
                for (int j = 0; j < rnd.Next(10); j++)
                {
                    var worker = new Worker();
                    if (project.ProjectCompanies.Any())
                        worker.Company = project.ProjectCompanies.ToList()[rnd.Next(project.ProjectCompanies.Count)].Company;
                    worker.Craftsmen = rnd.Next(5);
                    worker.Foremen = rnd.Next(5);
                    worker.Helpers = rnd.Next(5);
                    worker.Machinists = rnd.Next(5);
                    worker.Others = rnd.Next(5);
                    worker.SiteManagers = rnd.Next(5);
                    worker.Supervisors = rnd.Next(5);
                    worker.Workers = rnd.Next(5);
                    item.Workers.Add(worker);

                    var work = new WorkItem();
                    work.Company = worker.Company;
                    if (project.WBSItems.Any())
                        work.WBSItem = project.WBSItems.ToList()[rnd.Next(project.WBSItems.Count)];
                    work.Description = SampleData.WorkDescriptions[rnd.Next(SampleData.WorkDescriptions.Length)];
                    item.WorkItems.Add(work);
                }

                // Each report takes the next day and the next number, so dates and numbers stay
                // consecutive.
                oDate = oDate.AddDays(1);
                oNumber++;

                if (progress != null)
                    progress.Invoke(ResX.Config.DailyReports, Convert.ToDouble(i + 1) / oElements * 100);
            }

            context.SaveChanges();

            // create deficiencies
            oNumber = 0;
            // Deficiency numbers continue after the project's highest existing number in the same
            // way as report numbers do.
            if (context.Deficiencies.Any(x => x.ProjectID == project.ID && x.Number != null))
                oNumber = context.Deficiencies.Where(x => x.ProjectID == project.ID && x.Number != null).Max(x => (int)x.Number);
            oNumber++;

            for (int i = 0; i < deficiencies; i++)
            {
                var item = new Deficiency();
                project.Deficiencies.Add(item);

                item.Number = oNumber;
                // The entry date is a random day within the last 50 days, truncated to midnight.
                item.DateEntered = RandomNumbers.NextDate(rnd, DateTime.Today.AddDays(-50), DateTime.Today).Date;
                var deficiencyTypes = context.DeficiencyTypes.ToList();
                if (deficiencyTypes.Count > 0)
                    item.DeficiencyType = deficiencyTypes[rnd.Next(deficiencyTypes.Count)];
                item.Description = SampleData.Deficiencies[rnd.Next(SampleData.Deficiencies.Length)];
                if (project.WBSItems.Any())
                    item.WBSItem = project.WBSItems.ToList()[rnd.Next(project.WBSItems.Count)];

                if (progress != null)
                    progress.Invoke(ResX.Config.DailyReports, Convert.ToDouble(i + dailyReports + 1) / oElements * 100);
            }

            // A single save stores all deficiencies added to the project in the loop.
            context.SaveChanges();
        }
        #endregion Public Methods

        /// <summary>
        /// Receives a display label and the percentage done, from above 0 up to 100 once every
        /// requested element has been processed.
        /// </summary>
        public delegate void ProgressDelegate(string text, double value);
    }
}
