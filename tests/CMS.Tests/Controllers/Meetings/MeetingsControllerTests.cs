/*
 * Exercises MeetingsController on a new ClientDatabase for each test, and each test is skipped
 * when SQLite cannot load. Every test writes through one controller and calls SaveChanges. It then
 * opens a second controller on the same project ID, so the assertions read what was stored and not
 * what the first controller still tracks. The AddMeeting helper seeds a saved series with one
 * dated meeting and its topics, and hands back only the meeting's ID, which later controllers use
 * to load it. Together the tests cover creating series, attendees and topic order, items and their
 * copies, photo links, generated to-dos and continuing a meeting.
 */
using System;
using System.Linq;
using CMS.Controllers.Meetings;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Meetings
{
	/// <summary>
	/// The jobs of the meetings module through MeetingsController, called as its view models call
	/// it, each on a new client database.
	/// </summary>
	public class MeetingsControllerTests
	{
		/// <summary>
		/// A saved series "Site" with one meeting dated <paramref name="date"/> and the topics.
		/// </summary>
		static int AddMeeting(int projectID, DateTime date, params string[] topics)
		{
			// The helper opens and disposes its own controller, so nothing it creates is tracked
			// by the caller's controllers; they must reload the meeting by the returned ID.
			using var manager = new MeetingsController(projectID, "admin");
			var meeting = manager.AddMeeting(manager.AddMeetingType("Site"));
			meeting.Date = date;
			foreach (var topic in topics)
			{
				manager.AddTopic(meeting, topic);
			}
			// The ID is read only after this save, and callers rely on it to find the stored
			// meeting.
			Assert.True(manager.SaveChanges());
			return meeting.ID;
		}

		/// <summary>
		/// SkippableFact, together with the SkipUnlessSQLiteLoads call, reports the test as skipped
		/// and not failed where SQLite is unavailable.
		/// </summary>
		[SkippableFact]
		public void MeetingsAreCreatedAsNewSeriesInASeriesAndFromATemplate()
		{
			// The skip check runs before the ClientDatabase is created, so no database is built on
			// a machine that cannot run the test.
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				// AddMeetingCommand, then AddMeetingToTypeCommand.
				var type = manager.AddMeetingType("Site");
				// The first meeting is saved before the second is added, and the second is
				// expected to be headed "Site 2", so the meetings of a series are numbered from 1
				// in the order they were added.
				manager.AddMeeting(type);
				Assert.True(manager.SaveChanges());
				Assert.Equal("Site 2", manager.AddMeeting(type).Headline);
				Assert.True(manager.SaveChanges());

				// AddMeetingFromLibraryCommand: the first meeting has the template's topics.
				var template = manager.GetTemplates().Single();
				var fromTemplate = manager.AddMeetingTypeFromTemplate(template);
				Assert.True(manager.SaveChanges());
				var topics = manager.GetTopics(fromTemplate.Meetings.Single());
				// The new meeting's topics follow the template's Order, and their Sort is
				// renumbered from 1. The check against 1 and 2 also means the template has two
				// topics.
				Assert.Equal(template.Topics.OrderBy(x => x.Order).Select(x => x.Name), topics.Select(x => x.Name));
				Assert.Equal(new[] { 1, 2 }, topics.Select(x => x.Sort));

				// Cancelling its dialog discards the whole series.
				Assert.True(manager.DeleteMeetingType(fromTemplate));
				Assert.True(manager.SaveChanges());
			}
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				// Single holds only because the template series was deleted and saved above.
				var type = manager.GetMeetingTypes().Single();
				// The headlines are sorted before comparing, because GetMeetings is not relied on
				// for an order.
				Assert.Equal(new[] { "Site 1", "Site 2" }, manager.GetMeetings(type).Select(x => x.Headline).OrderBy(x => x));
			}
		}

		[SkippableFact]
		public void MeetingKeepsAttendeesDistributionAndTopicOrderAndIsDeletedWithItsSeries()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			// The three topics start as A, B and C, with Sort 1, 2 and 3.
			var meetingID = AddMeeting(projectID, DateTime.Today, "A", "B", "C");
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				// MeetingViewModel: attendees, distribution, topics moved and deleted.
				var meeting = manager.GetMeeting(meetingID);
				// Details are loaded before attendees and distribution are changed, in the same
				// order the view model uses.
				manager.LoadMeetingDetails(meeting);
				var employees = manager.GetEmployees();
				manager.AddMeetingAttendee(meeting, employees.Single(x => x.LastName == "Muster"));
				manager.AddMeetingDistributionItem(meeting, employees.Single(x => x.LastName == "Test"));
				var topics = manager.GetTopics(meeting);
				// Moving C up swaps it with B, giving A, C and B. Saving and then deleting A
				// leaves C and B, renumbered to 1 and 2, as the assertions below expect.
				manager.MoveTopicUp(topics[2]);
				Assert.True(manager.SaveChanges());
				manager.DeleteTopic(topics[0]);
				Assert.True(manager.SaveChanges());
			}
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				var meeting = manager.GetMeeting(meetingID);
				// The topics after a deleted one move up, so they stay numbered 1, 2, ...
				Assert.Equal(new[] { "C", "B" }, manager.GetTopics(meeting).Select(x => x.Name));
				Assert.Equal(new[] { 1, 2 }, manager.GetTopics(meeting).Select(x => x.Sort));
				Assert.Equal("Muster", manager.GetMeetingAttendees(meeting).Single().Employee.LastName);
				Assert.Equal("Test", manager.GetMeetingDistributionItems(meeting).Single().Employee.LastName);

				// DeleteMeetingCommand: the emptied series goes too.
				var type = meeting.MeetingType;
				manager.DeleteMeeting(meeting);
				Assert.True(manager.SaveChanges());
				// Deleting the last meeting leaves the series in place with an empty Meetings
				// collection. Only DeleteMeetingType removes it, after which GetMeetingTypes is
				// empty.
				Assert.Empty(type.Meetings);
				Assert.True(manager.DeleteMeetingType(type));
				Assert.True(manager.SaveChanges());
				Assert.Empty(manager.GetMeetingTypes());
			}
		}

		[SkippableFact]
		public void MeetingItemsAreAddedWithResponsiblesCopiedAndDeleted()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			// The first meeting lies a week back and has the single topic "General".
			var firstID = AddMeeting(projectID, DateTime.Today.AddDays(-7), "General");
			// The IDs are carried out of the first controller's scope, so the second controller
			// can reload the item and the other meeting.
			int itemID, secondID;
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				// MeetingItemViewModel with a meeting and no topic: the first topic takes the item.
				var meeting = manager.GetMeeting(firstID);
				// The second meeting of the same series is added in the same unit of work and
				// saved together with the item.
				var second = manager.AddMeeting(meeting.MeetingType);
				var item = manager.AddMeetingItem(manager.GetTopics(meeting).FirstOrDefault());
				// GetEmployee gives the current user's employee; the reload below expects it to be
				// Muster, the administrator's employee.
				item.InitiatedBy = manager.GetEmployee();
				item.Description = "Scaffold";
				manager.AddMeetingItemResponsible(item, manager.GetEmployees().Single(x => x.LastName == "Test"));
				Assert.True(manager.SaveChanges());
				itemID = item.ID;
				secondID = second.ID;
			}
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				var item = manager.GetMeetingItem(itemID);
				// An item added this way is stored as a MeetingTodoItem.
				Assert.IsAssignableFrom<MeetingTodoItem>(item);
				Assert.Equal(1, item.Structure);
				Assert.Equal("Muster", item.InitiatedBy.LastName);
				Assert.Equal("Test", manager.GetMeetingItemResponsibles(item).Single().LastName);

				// CopyMeetingItemCommand into the other meeting of the series, then the item is deleted.
				var copy = manager.CopyMeetingItem(item, manager.GetMeeting(secondID));
				Assert.True(manager.SaveChanges());
				manager.DeleteMeetingItem(item);
				Assert.True(manager.SaveChanges());

				// With the original deleted, the first meeting has no items left, while the copy
				// stays in the second.
				Assert.Empty(manager.GetMeetingItems(manager.GetMeeting(firstID), null));
				// Assert.Same shows that GetMeetingItems returns the instance this controller
				// already tracks.
				Assert.Same(copy, manager.GetMeetingItems(manager.GetMeeting(secondID), null).Single());
				Assert.Equal("General", copy.Topic.Name);
				Assert.Equal("Test", manager.GetMeetingItemResponsibles(copy).Single().LastName);
				// The copy brings one history entry with it, holding the original item's
				// description.
				Assert.Equal("Scaffold", manager.GetMeetingHistory(copy).Single().Description);
			}
		}

		[SkippableFact]
		public void PhotosFromTheLibraryAreLinkedToAMeetingItemAndRemoved()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var meetingID = AddMeeting(projectID, DateTime.Today, "General");
			int photoID;
			// The photo is written straight through a context, the way a library photo already
			// exists, and not through MeetingsController.
			using (var context = db.CreateContext())
			{
				var photo = new Photo { ProjectID = projectID, FileName = "wall.jpg", FileDate = DateTime.Today };
				context.Photos.Add(photo);
				// SaveChanges assigns the photo's ID, which the controller then uses to load it
				// into its own context.
				context.SaveChanges();
				photoID = photo.ID;
			}
			int itemID;
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				var item = manager.AddMeetingItem(manager.GetTopics(manager.GetMeeting(meetingID)).Single());
				// Single on the topics holds because the meeting was seeded with the topic
				// "General" only.
				manager.AddPhotoToMeetingItem(item, manager.GetPhoto(photoID));
				Assert.True(manager.SaveChanges());
				itemID = item.ID;
			}
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				var item = manager.GetMeetingItem(itemID);
				var photo = manager.GetPhotos(item).Single();
				Assert.Equal("wall.jpg", photo.FileName);
				// Removing a photo only drops its link to the item. GetPhoto still finds the photo
				// afterwards.
				manager.RemovePhotoFromMeetingItem(item, photo);
				Assert.True(manager.SaveChanges());
				Assert.Empty(manager.GetPhotos(item));
				Assert.NotNull(manager.GetPhoto(photoID));
			}
		}

		[SkippableFact]
		public void ToDosAreCreatedOnceForEachResponsibleOfTheOpenItems()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var meetingID = AddMeeting(projectID, DateTime.Today, "General");
			// The due date is two weeks ahead, and every generated to-do is expected to carry it.
			var due = DateTime.Today.AddDays(14);
			int openID;
			using (var manager = new MeetingsController(projectID, "admin"))
			{
				var topic = manager.GetTopics(manager.GetMeeting(meetingID)).Single();
				var employees = manager.GetEmployees();
				var open = manager.AddMeetingItem(topic);
				open.Description = "Order the crane";
				open.TodoUntil = due;
				// Every seeded employee becomes responsible for the open item, so one to-do per
				// employee is expected.
				employees.ForEach(x => manager.AddMeetingItemResponsible(open, x));
				var done = manager.AddMeetingItem(topic);
				// A finished item is left out even though it has a responsible.
				done.IsDone = true;
				manager.AddMeetingItemResponsible(done, employees[0]);
				var runningPoint = manager.AddMeetingItem(topic);
				// A running point is left out as well.
				runningPoint.RunningPoint = true;
				manager.AddMeetingItemResponsible(runningPoint, employees[0]);
				// An item with no responsibles yields no to-do.
				manager.AddMeetingItem(topic);
				Assert.True(manager.SaveChanges());
				openID = open.ID;

				// AutoCreateTodoItemsCommand, run twice.
				Assert.Equal(employees.Count, manager.AutoCreateTodoItems(manager.GetMeeting(meetingID)));
				Assert.True(manager.SaveChanges());
				Assert.Equal(0, manager.AutoCreateTodoItems(manager.GetMeeting(meetingID)));
			}
			// A new context reads the stored rows, independent of the controller that created
			// them.
			using var context = db.CreateContext();
			var todos = context.TodoItems.ToList();
			// Two rows means the seeded database has exactly two employees, Muster and Test.
			Assert.Equal(2, todos.Count);
			Assert.All(todos, x =>
			{
				Assert.Equal(nameof(ModuleType.Meetings), x.Module);
				Assert.Equal(openID, x.ItemSourceID);
				Assert.Equal(projectID, x.ProjectID);
				Assert.Equal(due, x.DueDate);
				Assert.Equal("Order the crane", x.Description);
				// The creator is the current user's employee, not one of the responsibles.
				Assert.Equal("Muster", x.Creator.LastName);
			});
			Assert.Equal(new[] { "Muster", "Test" }, todos.Select(x => x.Responsible.LastName).OrderBy(x => x));
		}

		[SkippableFact]
		public void ContinuingAMeetingCarriesItsOpenItemsOverWithTheirHistory()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var db = new ClientDatabase();
			var projectID = db.ProjectID;
			var firstDate = DateTime.Today.AddDays(-14);
			// Topic "Dates" gets Sort 1 and topic "Safety" gets Sort 2, so topics[1] below is
			// "Safety".
			var firstID = AddMeeting(projectID, firstDate, "Dates", "Safety");
			using var manager = new MeetingsController(projectID, "admin");
			var first = manager.GetMeeting(firstID);
			var topics = manager.GetTopics(first);
			var tanja = manager.GetEmployees().Single(x => x.LastName == "Test");
			var open = manager.AddMeetingItem(topics[1]);
			open.Description = "Crane";
			manager.AddMeetingItemResponsible(open, tanja);
			// This finished item, also under "Safety", is the one left behind by the first
			// continuation.
			manager.AddMeetingItem(topics[1]).IsDone = true;
			manager.AddMeetingAttendee(first, manager.GetEmployee());
			Assert.True(manager.SaveChanges());

			// ContinueMeetingCommand without finished items, with attendees.
			manager.LoadMeetingDetails(first);
			// Arguments: the meeting to continue, whether finished items go over, and whether
			// attendees go over.
			var second = manager.ContinueMeeting(first, false, true);
			Assert.True(manager.SaveChanges());
			// The new meeting stays in the same series and gets copies of the topics in their
			// order.
			Assert.Same(first.MeetingType, second.MeetingType);
			Assert.Equal(new[] { "Dates", "Safety" }, second.Topics.OrderBy(x => x.Sort).Select(x => x.Name));
			var carried = manager.GetMeetingItems(second, null).Single();
			Assert.Equal("Safety", carried.Topic.Name);
			Assert.Equal("Crane", carried.Description);
			Assert.Equal(tanja, carried.Responsibles.Single());
			// The carried item's one history entry is dated with the first meeting's date.
			Assert.Equal(firstDate, manager.GetMeetingHistory(carried).Single().Date);
			Assert.Equal("Muster", manager.GetMeetingAttendees(second).Single().Employee.LastName);
			// The earlier meeting keeps its items.
			Assert.Equal(2, manager.GetMeetingItems(first, null).Count);

			// Finished items go over when asked, attendees stay when not; the history grows.
			carried.IsDone = true;
			carried.Description = "Crane ordered";
			Assert.True(manager.SaveChanges());
			manager.LoadMeetingDetails(second);
			var third = manager.ContinueMeeting(second, true, false);
			Assert.True(manager.SaveChanges());
			var carriedAgain = manager.GetMeetingItems(third, null).Single();
			Assert.True(carriedAgain.IsDone);
			// The history grows by one entry per continuation: "Crane" from the first meeting,
			// then "Crane ordered" from the second.
			Assert.Equal(new[] { "Crane", "Crane ordered" }, manager.GetMeetingHistory(carriedAgain).Select(x => x.Description));
			Assert.Empty(manager.GetMeetingAttendees(third));
		}
	}
}
