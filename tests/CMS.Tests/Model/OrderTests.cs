using System.Collections.Generic;
using System.Linq;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Model
{
	public class OrderTests
	{
		static T Option<T>(string name) where T : OptionBase, new() => new T { NameDE = name, NameEN = name, NameES = name, NameFR = name, NameIT = name };

		/// <summary>
		/// The filter lists of time, performance control and to-dos sort their employees, time
		/// categories, to-do statuses and priorities by name.
		/// </summary>
		[Fact]
		public void EmployeesAndOptionsSortByName()
		{
			var employees = new List<Employee> { new Employee { LastName = "Zeller" }, new Employee { LastName = "Abel", FirstName = "Anna" } };
			employees.Sort();
			Assert.Equal(new[] { "Abel, Anna", "Zeller" }, employees.Select(x => x.Name));

			var options = new List<OptionBase> { Option<TodoStatus>("Waiting"), Option<TimeCategory>("Holiday"), Option<TodoPriority>("High") };
			options.Sort();
			Assert.Equal(new[] { "High", "Holiday", "Waiting" }, options.Select(x => x.Name));
		}
	}
}
