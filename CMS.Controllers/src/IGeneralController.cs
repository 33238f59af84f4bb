using CMS.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CMS.Controllers
{
    /// <summary>
    /// Interface IGeneralController
    /// </summary>
    public interface IGeneralController : IDBControllerBase
    {
        /// <summary>
        /// Gets the projects for the logged user.
        /// </summary>
        List<Project> GetProjects();
        /// <summary>
        /// Gets the projects for the logged user.
        /// </summary>
        /// <remarks>Asynchronous version of GetProjects() method</remarks>
        Task<List<Project>> GetProjectsAsync();
        /// <summary>
        /// showArchive selects whether archived projects are included.
        /// </summary>
        List<Project> GetProjects(bool showArchive);
        Project GetProject(int id);
        /// <summary>
        /// Without an id, returns the logged user's employee.
        /// </summary>
        Employee GetEmployee();
        Employee GetEmployee(int id);
        List<Employee> GetEmployees();
        /// <summary>
        /// Employees limited to the given project.
        /// </summary>
        List<Employee> GetEmployees(int projectID);
        List<Company> GetCompanies();
        /// <summary>
        /// Companies limited to the given project.
        /// </summary>
        List<Company> GetCompanies(int projectID);
        Company GetCompany(int id);

        /// <summary>Determines whether this instance [can use file server].</summary>
        bool CanUseFileServer();

        /// <summary>Determines whether this instance [can use sm tp server].</summary>
        bool CanUseSMTPServer();

        /// <summary>Checks the rights.</summary>
        bool HasRight(Rights right);

        /// <summary>
        /// Reloads the given project's data.
        /// </summary>
        void RefreshProject(Project item);
    }
}
