/*
 * Manages companies, employees and what hangs on them (departments, certificates, photos,
 * attachments, project links) through the context inherited from GeneralController. Add methods
 * only put new entities in the context and edits only change tracked entities; they reach the
 * database at the caller's SaveChanges, except MergeCompanies, which saves itself. Companies and
 * employees are deleted by setting Deleted and a reason; certificates and departments go through
 * DeleteItem. Photo files are recorded in UploadedFiles or FilesToDelete rather than removed at
 * once, and the three IAttachmentManager implementations hand the owner's collection or set to the
 * shared file attachment helpers.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows.Media.Imaging;
using CMS.Controllers.Configuration;
using CMS.Model;
using CMS.WPF.Drawing;
using ResX = CMS.ResX;

namespace CMS.Controllers.Addresses
{
    /// <summary>
    /// Controller of the addresses module: companies with their departments, certificates and
    /// attachments, employees with their certificates, photo and project assignments. Companies
    /// and employees are put in the recycle bin (Deleted) with the reason the user gives; the
    /// AdminDelete methods (GeneralController's) remove a row for good.
    /// </summary>
    public class AddressesController : GeneralController, IAttachmentManager<Company, CompanyAttachment>, IAttachmentManager<Certificate, CertificateAttachment>, IAttachmentManager<EmployeeCertificate, EmployeeCertificateAttachment>
    {
        /// <summary>
        /// The longest side of a stored employee photo, in pixels.
        /// </summary>
        private const int EmployeePhotoResolution = 600;

        public AddressesController(ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public AddressesController(string userName) : base(userName)
        {
        }

        #region Rights
        /// <summary>
        /// Each Can method wraps HasRight with one right of the addresses module, so callers ask
        /// for a permission without touching the Rights values.
        /// </summary>
        public bool CanEdit()
        {
            return HasRight(Rights.AddressesEdit);
        }

        public bool CanEditCompanyCertificates()
        {
            return HasRight(Rights.AddressesEditCompanyCertificates);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.AddressesPrint);
        }

        public bool CanEditProjectAssignments()
        {
            return HasRight(Rights.AddressesEditProjectAssignments);
        }

        public bool CanEditEmployeeCertificates()
        {
            return HasRight(Rights.AddressesEditEmployeeCertificates);
        }

        public bool CanEditEmployeeData()
        {
            return HasRight(Rights.AddressesEditEmployeeData);
        }

        public bool CanEditEmployeePrivateData()
        {
            return HasRight(Rights.AddressesEditEmployeePrivateData);
        }
        #endregion

        #region Companies
        public Company GetMyCompany()
        {
            // The null-conditional gives null when GetEmployee returns no employee, instead of
            // throwing.
            return GetEmployee()?.Company;
        }

        public Company AddCompany()
        {
            // The company is only tracked as added; it has no stored row until SaveChanges runs.
            var item = new Company();
            context.Companies.Add(item);
            return item;
        }

        public void RefreshCompany(Company item)
        {
            // The row is refreshed first, then Employees, SubCompanies and Attachments are
            // reloaded one by one, so the collections match the database as well as the company's
            // own values.
            this.RefreshItem(item, context.Companies);
            context.ReloadCollection(item, x => x.Employees);
            context.ReloadCollection(item, x => x.SubCompanies);
            context.ReloadCollection(item, x => x.Attachments);
        }

        public void LoadCompanyDetails(List<Company> items)
        {
            // A null or empty list returns before any query is built.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // The ID list becomes an IN condition in the query: companies 3 and 7 give ids [3, 7]
            // and a WHERE ID IN (3, 7).
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; loading with Include fills the navigations of the
            // tracked companies the caller holds.
            var query = (from Company x in context.Companies.Include(i => i.Category).Include(i => i.Country).Include(i => i.MainCompany).Include(i => i.SubCompanies).Include(i => i.Employees).Include(i => i.Attachments) where ids.Contains(x.ID) select x);
            Executor.GetList(query);
        }

        /// <summary>
        /// Puts the company and its employees in the recycle bin; employees already there keep
        /// their own reason.
        /// </summary>
        public void DeleteCompany(Company item, string reason)
        {
            item.Deleted = true;
            item.DeletionReason = reason;
            // ToList fixes the set of employees before DeleteEmployee changes them. For example,
            // with employee A active and employee B already deleted with its own reason, only A is
            // passed on and gets the company's reason.
            item.Employees.Where(x => !x.Deleted).ToList().ForEach(x => DeleteEmployee(x, reason));
        }

        /// <summary>
        /// Gives everything of the merged company to the kept one: employees, departments,
        /// certificates, attachments, sub companies, project links and every other reference.
        /// The merged company leaves the hierarchy and goes to the recycle bin; all is saved.
        /// </summary>
        public void MergeCompanies(Company keep, Company merged)
        {
            // ToList takes a copy because setting Company can move the employee out of
            // merged.Employees while the loop runs.
            merged.Employees.ToList().ForEach(x => x.Company = keep);
            // The loop runs over a copy, because each attachment is removed from the merged
            // company's collection inside the loop.
            foreach (var attachment in merged.Attachments.ToList())
            {
                merged.Attachments.Remove(attachment);
                keep.Attachments.Add(attachment);
            }
            // A kept company below the merged one takes the merged one's place, so the hierarchy
            // gets no loop.
            merged.SubCompanies.ToList().ForEach(x => x.MainCompany = x == keep ? merged.MainCompany : keep);
            // Once its sub companies have been moved, the merged company is also taken out from
            // under its own main company.
            merged.MainCompany = null;
            // GetDepartments queries the departments; each is loaded and then pointed at the kept
            // company.
            GetDepartments(merged).ForEach(x => x.Company = keep);
            // Each query below loads the tracked rows that refer to the merged company by ID and
            // points them at the kept one. Delivery slips refer to it as Supplier, not Company.
            // Nothing is stored until the SaveChanges at the end.
            Executor.GetList(from Certificate x in context.Certificates where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from ProjectCompany x in context.ProjectCompanies where x.CompanyID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from PhotoResponsible x in context.PhotoResponsibles where x.CompanyID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from WorkItem x in context.WorkItems where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from Worker x in context.Set<Worker>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from Designer x in context.Set<Designer>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from Concrete x in context.Set<Concrete>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from ConcreteDeliverySlip x in context.Set<ConcreteDeliverySlip>() where x.Supplier.ID == merged.ID select x).ForEach(x => x.Supplier = keep);
            Executor.GetList(from MaterialDelivery x in context.Set<MaterialDelivery>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from DeficiencyCauser x in context.Set<DeficiencyCauser>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from ProjectContractingPointOfContact x in context.Set<ProjectContractingPointOfContact>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from ProjectTechnicalPointOfContact x in context.Set<ProjectTechnicalPointOfContact>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from OpportunityContractingPointOfContact x in context.Set<OpportunityContractingPointOfContact>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            Executor.GetList(from OpportunityTechnicalPointOfContact x in context.Set<OpportunityTechnicalPointOfContact>() where x.Company.ID == merged.ID select x).ForEach(x => x.Company = keep);
            merged.Deleted = true;
            // The reason is the localized merge text followed by the kept company's name, so the
            // recycle bin shows where the company went.
            merged.DeletionReason = ResX.CMS.MergeCompanies + ": " + keep.Name;
            // A single SaveChanges stores every reassignment together with the deletion of the
            // merged company.
            SaveChanges();
        }
        #endregion

        #region Company certificates and projects
        public List<Certificate> GetCompanyCertificates(Company company)
        {
            // Attachments are loaded with the certificates, so DeleteCompanyCertificate can walk
            // item.Attachments without another query.
            var query = (from Certificate x in context.Certificates.Include(i => i.Attachments) where x.Company.ID == company.ID select x);
            return Executor.GetList(query);
        }

        public Certificate AddCompanyCertificate(Company company)
        {
            var item = new Certificate()
            {
                Company = company
            };
            context.Certificates.Add(item);
            return item;
        }

        public void DeleteCompanyCertificate(Certificate item)
        {
            // The attachments are deleted before the certificate, through
            // DeleteAttachment(CertificateAttachment). ToList takes a copy first, because deleting
            // can change the collection.
            item.Attachments.ToList().ForEach(DeleteAttachment);
            this.DeleteItem(item, context.Certificates);
        }

        /// <summary>
        /// The projects the company works on, with its category there.
        /// </summary>
        public List<ProjectCompany> GetProjectCompanies(Company company)
        {
            // Project and Category are loaded in the same query, and the rows are sorted by
            // project name.
            var query = (from ProjectCompany x in context.ProjectCompanies.Include(i => i.Project).Include(i => i.Category) where x.CompanyID == company.ID orderby x.Project.Name select x);
            return Executor.GetList(query);
        }
        #endregion

        #region Departments
        public List<Department> GetDepartments(Company company)
        {
            // Sorted by name. MergeCompanies uses this same query to find the departments it
            // moves.
            var query = (from Department x in context.Departments where x.Company.ID == company.ID orderby x.Name select x);
            return Executor.GetList(query);
        }

        public Department AddDepartment(Company company, string name)
        {
            var item = new Department()
            {
                Company = company,
                Name = name
            };
            context.Departments.Add(item);
            return item;
        }

        /// <summary>
        /// Employees keep their department text.
        /// </summary>
        public void DeleteDepartment(Department item)
        {
            this.DeleteItem(item, context.Departments);
        }
        #endregion

        #region Employees
        /// <summary>
        /// The company's employees that are not in the recycle bin, by name; none without a
        /// company.
        /// </summary>
        public List<Employee> GetEmployees(Company company, bool includeInactive)
        {
            // A null company gives an empty list rather than null, so callers can bind the result
            // directly.
            if (company == null)
            {
                return new List<Employee>();
            }
            // Deleted employees are always left out; inactive ones only when includeInactive is
            // false. Sorting is by last name, then first name.
            var query = (from Employee x in context.Employees where x.CompanyID == company.ID && x.Deleted == false && (includeInactive || x.Inactive == false) orderby x.LastName, x.FirstName select x);
            return Executor.GetList(query);
        }

        public Employee AddEmployee(Company company)
        {
            var item = new Employee()
            {
                Company = company
            };
            context.Employees.Add(item);
            return item;
        }

        public void RefreshEmployee(Employee item)
        {
            this.RefreshItem(item, context.Employees);
        }

        public void LoadEmployeeDetails(List<Employee> items)
        {
            // The employee view passes its employee, null when it was not found.
            var ids = items.Where(x => x != null).Select(x => x.ID).ToList();
            // When the list holds only nulls, or nothing, no query is run.
            if (ids.Count == 0)
            {
                return;
            }
            // Include(i => i.Company.Country) loads the company and its country along with each
            // employee; the list itself is not used, only the entities it fills.
            var query = (from Employee x in context.Employees.Include(i => i.Company.Country) where ids.Contains(x.ID) select x);
            Executor.GetList(query);
        }

        public void DeleteEmployee(Employee item, string reason)
        {
            // The row stays in the database; clearing Deleted brings the employee back.
            item.Deleted = true;
            item.DeletionReason = reason;
        }

        /// <summary>
        /// Move gives the employee record to the target company. Copy adds a copy of the record,
        /// with its own copy of the photo, and CreateNew a new record with only title, name and
        /// birthday; both keep the old record, set inactive when setInactive is true. False when no
        /// strategy is chosen or the work fails (reported through DataError). Nothing is saved.
        /// </summary>
        public bool MoveEmployeeToCompany(Employee employee, Company target, EmployeeMovingStrategy strategy, bool setInactive)
        {
            try
            {
                Employee newItem;
                switch (strategy)
                {
                    case EmployeeMovingStrategy.Move:
                        employee.Company = target;
                        return true;
                    case EmployeeMovingStrategy.Copy:
                        // ToObject builds a new, untracked Employee from the original's current
                        // scalar values, unsaved edits included. Navigation properties are not
                        // part of it.
                        newItem = (Employee)context.Entry(employee).CurrentValues.ToObject();
                        if (employee.GUID != null)
                        {
                            // The photo file is copied, so each record owns its own file. The new
                            // GUID goes into UploadedFiles, as it does for a freshly uploaded
                            // photo.
                            newItem.GUID = CopyFile(employee.GUID.Value);
                            UploadedFiles.Add(newItem.GUID.Value);
                        }
                        break;
                    case EmployeeMovingStrategy.CreateNew:
                        newItem = new Employee()
                        {
                            Title = employee.Title,
                            FirstName = employee.FirstName,
                            LastName = employee.LastName,
                            Birthday = employee.Birthday
                        };
                        break;
                    default:
                        return false;
                }
                // The foreign key is set as well as the navigation, because the copy carries the
                // original's CompanyID over from ToObject.
                newItem.CompanyID = target.ID;
                newItem.Company = target;
                context.Employees.Add(newItem);
                // Only Copy and CreateNew get here; Move has already returned.
                if (setInactive)
                {
                    employee.Inactive = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception in the switch or the copy is reported, and the caller gets false
                // instead of an exception.
                OnDataError(ex);
                return false;
            }
        }

        /// <summary>
        /// Null when the employee has no photo.
        /// </summary>
        public BitmapSource GetEmployeePhoto(Employee employee)
        {
            if (employee.GUID == null)
            {
                return null;
            }
            // The file is downloaded by its GUID and decoded into a bitmap.
            return Images.LoadImage(DownloadFile(employee.GUID.Value));
        }

        /// <summary>
        /// Stores the image scaled down; the old photo is deleted on save. A failed upload leaves
        /// the employee's photo as it was.
        /// </summary>
        public void SetEmployeePhoto(Employee employee, string fileName)
        {
            // UploadImageFile is given a longest side of 600 pixels and returns null when the
            // upload fails.
            var data = UploadImageFile(fileName, EmployeePhotoResolution);
            if (data == null)
            {
                return;
            }
            // The order matters: DeleteEmployeePhoto sets GUID to null, so the new ID can only be
            // assigned after it.
            UploadedFiles.Add(data.ID);
            DeleteEmployeePhoto(employee);
            employee.GUID = data.ID;
        }

        public void DeleteEmployeePhoto(Employee employee)
        {
            // The old file is only marked in FilesToDelete; the employee keeps no reference to it.
            if (employee.GUID != null)
            {
                FilesToDelete.Add(employee.GUID.Value);
            }
            employee.GUID = null;
        }
        #endregion

        #region Employee certificates
        /// <summary>
        /// The education kinds already entered, for the combo box.
        /// </summary>
        public List<string> GetEducationKinds()
        {
            // Null and empty values are filtered out, so the combo box gets no blank entry.
            // Distinct and OrderBy run in the database query.
            var query = (from EmployeeCertificate x in context.EmployeeCertificates where x.EducationKind != null && x.EducationKind != "" select x.EducationKind).Distinct().OrderBy(x => x);
            return Executor.GetList(query);
        }

        public List<EmployeeCertificate> GetEmployeeCertificates(Employee employee)
        {
            // CertificateType is loaded with each certificate.
            var query = (from EmployeeCertificate x in context.EmployeeCertificates.Include(i => i.CertificateType) where x.Employee.ID == employee.ID select x);
            return Executor.GetList(query);
        }

        public EmployeeCertificate AddEmployeeCertificate(Employee employee)
        {
            var item = new EmployeeCertificate()
            {
                Employee = employee
            };
            context.EmployeeCertificates.Add(item);
            return item;
        }

        public void DeleteEmployeeCertificate(EmployeeCertificate item)
        {
            // The attachments are deleted first, over a copy of the collection, and then the
            // certificate itself.
            item.Attachments.ToList().ForEach(DeleteAttachment);
            this.DeleteItem(item, context.EmployeeCertificates);
        }
        #endregion

        #region Project assignments
        /// <summary>
        /// The employee's project assignments; adding and removing one is GeneralController's.
        /// </summary>
        public List<ProjectEmployee> GetProjectEmployees(Employee employee)
        {
            // Project is loaded with each assignment.
            var query = (from ProjectEmployee x in context.ProjectEmployees.Include(i => i.Project) where x.Employee.ID == employee.ID select x);
            return Executor.GetList(query);
        }
        #endregion

        #region Attachments
        public List<CompanyAttachment> GetAttachments(Company item)
        {
            // The attachments are read from the database by the company's ID through SelectMany,
            // not from the collection already in memory.
            return Executor.GetList(context.Companies.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public CompanyAttachment AddAttachment(Company item, string fileName)
        {
            // The owner's own collection is passed, so the new attachment is stored along with the
            // owner at the next save.
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(CompanyAttachment item)
        {
            // The helper gets the set that matches the attachment type; the certificate variants
            // below do the same with their own sets.
            DeleteFileAttachment(item, context.CompanyAttachments);
        }

        public List<CertificateAttachment> GetAttachments(Certificate item)
        {
            return Executor.GetList(context.Certificates.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public CertificateAttachment AddAttachment(Certificate item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(CertificateAttachment item)
        {
            DeleteFileAttachment(item, context.CertificateAttachments);
        }

        public List<EmployeeCertificateAttachment> GetAttachments(EmployeeCertificate item)
        {
            return Executor.GetList(context.EmployeeCertificates.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public EmployeeCertificateAttachment AddAttachment(EmployeeCertificate item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(EmployeeCertificateAttachment item)
        {
            DeleteFileAttachment(item, context.EmployeeCertificateAttachments);
        }
        #endregion
    }
}
