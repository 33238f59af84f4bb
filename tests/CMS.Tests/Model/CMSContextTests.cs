/*
 * Tests the Entity Framework context against the test SQLite database. It checks that every mapped
 * entity set can be loaded, that the schema has the names and constraints the update steps
 * produce, that a graph of related entities saves and reloads, and that DbFunctions.TruncateTime
 * works in queries. Data is written with one context and read with another, so the asserts see
 * what was stored, not objects the first context still tracks.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Model
{
	public class CMSContextTests : IDisposable
	{
		readonly TestDatabase database = new TestDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void SchemaScriptMakesEveryEntityQueryableWithTheUpdateStepsNames()
		{
			using (var context = database.CreateContext())
			{
				// The object-space metadata lists every mapped entity type, and GetClrType turns
				// each into its class for context.Set.
				var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
				var items = (ObjectItemCollection)workspace.GetItemCollection(DataSpace.OSpace);
				var types = workspace.GetItems<EntityType>(DataSpace.OSpace).Select(items.GetClrType).ToList();
				// The lower bound makes sure the mapping was really read, since an empty list
				// would let the loop pass without checking anything.
				Assert.True(types.Count > 100);
				foreach (var type in types)
				{
					// Loading a set selects all its mapped columns, so an entity whose table or
					// column is missing from the schema throws here.
					context.Set(type).Load();
				}
			}

			// Names the update steps give (tables, columns, nullability) and that code maps.
			Assert.Contains(database.Query("PRAGMA table_info(meeting_items)"), x => (string)x[1] == "wbs_id");
			Assert.Contains(database.Query("PRAGMA table_info(concrete_placements)"), x => (string)x[1] == "wbs_id");
			Assert.Contains(database.Query("PRAGMA table_info(concrete_placements)"), x => (string)x[1] == "order_quantity");
			Assert.Contains(database.Query("PRAGMA table_info(time_performances)"), x => (string)x[1] == "start_ticks");
			Assert.Contains(database.Query("PRAGMA table_info(deficiency_statuses)"), x => (string)x[1] == "name_de");
			Assert.Contains(database.Query("PRAGMA table_info(qc_items)"), x => (string)x[1] == "check_ok");
			// Index 3 of table_info is the notnull flag, so company_id must be NOT NULL.
			Assert.Contains(database.Query("PRAGMA table_info(employees)"), x => (string)x[1] == "company_id" && (long)x[3] == 1);
			// In foreign_key_list, index 2 is the referenced table and index 3 the local column.
			Assert.Contains(database.Query("PRAGMA foreign_key_list(employees)"), x => (string)x[2] == "companies" && (string)x[3] == "company_id");
		}

		[SkippableFact]
		public void EntityWithNavigationsRoundTripsAndIsStamped()
		{
			int projectID;
			using (var context = database.CreateContext())
			{
				var company = new Company { Name = "Testfirma", Town = "Musterstadt" };
				var manager = new Employee { FirstName = "Max", LastName = "Muster", Company = company };
				var role = new Role { Name = "Site manager", IsProjectBased = true };
				var project = new Project { Name = "School", ProjectManager = manager };
				var floor = new WBSItem { Name = "Floor", Project = project };
				floor.Children.Add(new WBSItem { Name = "Room", Project = project });
				project.WBSItems.Add(floor);
				project.ProjectCompanies.Add(new ProjectCompany { Company = company, Project = project });
				var photo = new Photo { Headline = "Wall", Project = project, WBSItem = floor, FileDate = DateTime.Today };
				photo.Responsibles.Add(new PhotoResponsible { Company = company });
				// Only the photo and the user are added. Everything reachable through their
				// navigation properties is inserted along with them.
				context.Photos.Add(photo);
				var user = new User { UserName = "max", Employee = manager, Project = project };
				user.GeneralRoles.Add(role);
				user.VisibleProjects.Add(new VisibleProject { Project = project, Roles = { role } });
				context.Users.Add(user);
				// Each tracked entry is stamped with the user name before saving, which is checked
				// later through ModifiedBy and ModifiedOn.
				foreach (var entry in context.ChangeTracker.Entries()) context.UpdateEntityBeforeSaving(entry, "admin");
				context.SaveChanges();
				// The ID is read after SaveChanges because the database assigns it.
				projectID = project.ID;
			}

			using (var context = database.CreateContext())
			{
				var project = context.Projects.Include(x => x.ProjectManager.Company).Include(x => x.WBSItems.Select(y => y.Children))
					.Include(x => x.ProjectCompanies).Include(x => x.Photos.Select(y => y.Responsibles)).Single(x => x.ID == projectID);
				// The employee's Name is built as last name, comma, first name.
				Assert.Equal("Muster, Max", project.ProjectManager.Name);
				Assert.Equal("admin", project.ProjectManager.Company.ModifiedBy);
				Assert.NotNull(project.ProjectManager.ModifiedOn);
				// The item without a parent is the floor. Adding Room to its Children stored the
				// parent link.
				var floor = project.WBSItems.Single(x => x.Parent == null);
				Assert.Equal("Room", floor.Children.Single().Name);
				Assert.Equal("Testfirma", project.ProjectCompanies.Single().Company.Name);
				// Within one context the same row gives the same object, so reference equality
				// shows the photo points at the floor.
				Assert.Equal(floor, project.Photos.Single().WBSItem);
				Assert.Equal("Testfirma", project.Photos.Single().Responsibles.Single().Company.Name);
				var user = context.Users.Include(x => x.GeneralRoles).Include(x => x.VisibleProjects.Select(y => y.Roles)).Single();
				Assert.Equal(project, user.Project);
				Assert.Equal("Site manager", user.GeneralRoles.Single().Name);
				// The role given directly and the role given through the visible project are one
				// stored row.
				Assert.Equal(user.GeneralRoles.Single(), user.VisibleProjects.Single().Roles.Single());
			}
		}

		[SkippableFact]
		public void TruncateTimeComparesDatesInQueries()
		{
			using (var context = database.CreateContext())
			{
				var project = new Project { Name = "School" };
				project.DailyReports.Add(new DailyReport { Day = new DateTime(2020, 5, 4, 13, 45, 0) });
				project.DailyReports.Add(new DailyReport { Day = new DateTime(2020, 5, 5, 7, 0, 0) });
				context.Projects.Add(project);
				context.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				DateTime? taken = new DateTime(2020, 5, 4, 8, 30, 0);
				// Both sides are cut to the date, so 13:45 and 8:30 on the same day match, while
				// the next morning's report doesn't.
				var days = context.DailyReports.Where(x => DbFunctions.TruncateTime(x.Day) == DbFunctions.TruncateTime(taken.Value)).Select(x => x.Day).ToList();
				Assert.Equal(new[] { new DateTime(2020, 5, 4, 13, 45, 0) }, days);
			}
		}
	}
}
