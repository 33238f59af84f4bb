using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Configuration;
using CMS.Model;

namespace CMS.Controllers.ConcreteReports
{
    /// <summary>
    /// The concrete register: the project's (site) concrete types and the company-wide ones
    /// (without project) they can be copied from.
    /// </summary>
    public class ConcreteRegisterController : ProjectController
    {
        public ConcreteRegisterController(ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public ConcreteRegisterController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.ConcreteEdit);
        }

        /// <summary>
        /// The companies that supply a concrete type of the register, by name.
        /// </summary>
        public List<Company> GetAllSuppliers()
        {
            var query = context.Concretes.Where(x => x.Company != null && x.Company.Deleted == false).Select(x => x.Company).Distinct().OrderBy(x => x.Name);
            return Executor.GetList(query);
        }

        /// <summary>
        /// A new concrete type of the supplier in the project's register.
        /// </summary>
        public Concrete AddConcrete(Company supplier)
        {
            var item = new Concrete()
            {
                Company = supplier,
                ProjectID = projectID
            };
            context.Concretes.Add(item);
            return item;
        }

        /// <summary>
        /// Copies the concrete type with this ID (of the company-wide register) into the project's
        /// register; null when there is none.
        /// </summary>
        public Concrete CopyConcreteToProject(int concreteID)
        {
            var source = Executor.GetFirstOrDefault(context.Concretes.Where(x => x.ID == concreteID));
            if (source == null)
            {
                return null;
            }
            var item = AddConcrete(source.Company);
            item.Number = source.Number;
            item.StrengthClass = source.StrengthClass;
            item.ExpositionClass = source.ExpositionClass;
            item.MoistureClass = source.MoistureClass;
            item.ConsistencyClass = source.ConsistencyClass;
            item.MaxGrainSize = source.MaxGrainSize;
            item.MonitoringClass = source.MonitoringClass;
            item.StrengthDevelopment = source.StrengthDevelopment;
            item.FieldOfApplication = source.FieldOfApplication;
            return item;
        }
    }
}
