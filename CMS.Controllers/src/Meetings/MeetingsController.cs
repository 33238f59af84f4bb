using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Configuration;
using CMS.Controllers.Files;
using CMS.Model;

namespace CMS.Controllers.Meetings
{
    /// <summary>
    /// Meeting series (meeting types) of a project with their meetings, topics, meeting items,
    /// attendees, distribution lists and attachments.
    /// </summary>
    public class MeetingsController : ProjectController, IAttachmentManager<Meeting, MeetingAttachment>
    {
        public MeetingsController(ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public MeetingsController(int projectID, string userName) : base(projectID, userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.MeetingsEdit);
        }

        public bool CanEditItems()
        {
            return HasRight(Rights.MeetingsEditItems);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.MeetingsPrint);
        }
        #endregion

        #region Meeting types
        public List<MeetingType> GetMeetingTypes()
        {
            var query = context.MeetingTypes.Where(x => x.ProjectID == projectID).OrderBy(x => x.Name);
            return Executor.GetList(query);
        }

        public MeetingType AddMeetingType(string name)
        {
            var item = new MeetingType()
            {
                ProjectID = projectID,
                Name = name
            };
            context.MeetingTypes.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the series with the meetings it still has; a general series stays and gives
        /// false.
        /// </summary>
        public bool DeleteMeetingType(MeetingType item)
        {
            if (item.IsGeneral)
            {
                return false;
            }
            item.Meetings.Where(IsKept).ToList().ForEach(DeleteMeeting);
            DeleteItem(item, context.MeetingTypes);
            return true;
        }

        public List<MeetingTemplate> GetTemplates()
        {
            return GetMeetingTemplates();
        }

        /// <summary>
        /// A new series named like the template, with a first meeting that has the template's
        /// topics in their order.
        /// </summary>
        public MeetingType AddMeetingTypeFromTemplate(MeetingTemplate template)
        {
            var meetingType = AddMeetingType(template.Name);
            var meeting = AddMeeting(meetingType);
            foreach (var topic in template.Topics.OrderBy(x => x.Order))
            {
                AddTopic(meeting, topic.Name);
            }
            return meetingType;
        }
        #endregion

        #region Meetings
        public List<Meeting> GetMeetings(MeetingType type)
        {
            var query = context.Meetings.Where(x => x.MeetingType.ID == type.ID);
            return Executor.GetList(query);
        }

        public Meeting GetMeeting(int id)
        {
            var query = context.Meetings.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// The next meeting of the series, dated today and headed with the series' name and its
        /// number in the series.
        /// </summary>
        public Meeting AddMeeting(MeetingType type)
        {
            var item = new Meeting()
            {
                Date = DateTime.Today,
                Headline = type.Name + " " + (type.Meetings.Count(IsKept) + 1),
                IsGeneral = type.IsGeneral
            };
            type.Meetings.Add(item);
            context.Meetings.Add(item);
            return item;
        }

        /// <summary>
        /// Loads the topics with their items, the attendees and the distribution list of the
        /// meeting into the tracked instance.
        /// </summary>
        public void LoadMeetingDetails(Meeting item)
        {
            if (item == null)
            {
                return;
            }
            var query = context.Meetings.Include(x => x.Topics.Select(y => y.Items)).Include(x => x.Attendees).Include(x => x.DistributionItems).Where(x => x.ID == item.ID);
            Executor.GetList(query);
        }

        public void RefreshMeeting(Meeting item)
        {
            RefreshItem(item, context.Meetings);
        }

        public void DeleteMeeting(Meeting item)
        {
            item.Topics.ToList().ForEach(DeleteTopic);
            item.Attendees.ToList().ForEach(DeleteMeetingAttendee);
            item.DistributionItems.ToList().ForEach(DeleteMeetingDistributionItem);
            item.Attachments.ToList().ForEach(DeleteAttachment);
            DeleteItem(item, context.Meetings);
        }

        /// <summary>
        /// The follow-up meeting of the series: the topics of the source in their order, its open
        /// items (finished ones too when asked) with their history, and optionally its attendees.
        /// </summary>
        public Meeting ContinueMeeting(Meeting source, bool copyFinishedItems, bool copyAttendees)
        {
            var meeting = AddMeeting(source.MeetingType);
            foreach (var topic in source.Topics.Where(IsKept).OrderBy(x => x.Sort))
            {
                var newTopic = AddTopic(meeting, topic.Name);
                foreach (var item in topic.Items.Where(x => IsKept(x) && (copyFinishedItems || !x.IsDone)).OrderBy(x => x.Structure))
                {
                    CopyMeetingItem(item, newTopic);
                }
            }
            if (copyAttendees)
            {
                source.Attendees.Where(IsKept).ToList().ForEach(x => AddMeetingAttendee(meeting, x.Employee));
            }
            return meeting;
        }
        #endregion

        #region Attendees and distribution
        public List<MeetingAttendee> GetMeetingAttendees(Meeting meeting)
        {
            var query = context.Meetings.Where(x => x.ID == meeting.ID).SelectMany(x => x.Attendees);
            return Executor.GetList(query);
        }

        public MeetingAttendee AddMeetingAttendee(Meeting meeting, Employee employee)
        {
            var item = new MeetingAttendee()
            {
                Employee = employee
            };
            meeting.Attendees.Add(item);
            return item;
        }

        public void DeleteMeetingAttendee(MeetingAttendee item)
        {
            DeleteItem(item, context.MeetingAttendees);
        }

        public List<MeetingDistributionItem> GetMeetingDistributionItems(Meeting meeting)
        {
            var query = context.Meetings.Where(x => x.ID == meeting.ID).SelectMany(x => x.DistributionItems);
            return Executor.GetList(query);
        }

        public MeetingDistributionItem AddMeetingDistributionItem(Meeting meeting, Employee employee)
        {
            var item = new MeetingDistributionItem()
            {
                Employee = employee
            };
            meeting.DistributionItems.Add(item);
            return item;
        }

        public void DeleteMeetingDistributionItem(MeetingDistributionItem item)
        {
            DeleteItem(item, context.MeetingDistributionItems);
        }
        #endregion

        #region Topics
        public List<Topic> GetTopics(Meeting meeting)
        {
            var query = context.Topics.Where(x => x.Meeting.ID == meeting.ID).OrderBy(x => x.Sort);
            return Executor.GetList(query);
        }

        public Topic GetTopic(int id)
        {
            var query = context.Topics.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// Appends the topic: its Sort is one more than the meeting's last, so topics count 1, 2,
        /// 3...
        /// </summary>
        public Topic AddTopic(Meeting meeting, string name)
        {
            var topics = meeting.Topics.Where(IsKept).ToList();
            var item = new Topic()
            {
                Name = name,
                Sort = topics.Count == 0 ? 1 : topics.Max(x => x.Sort) + 1
            };
            meeting.Topics.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the topic with its items; the topics after it move up one place, so Sort stays
        /// without gaps.
        /// </summary>
        public void DeleteTopic(Topic item)
        {
            item.Items.ToList().ForEach(DeleteMeetingItem);
            if (item.Meeting != null)
            {
                item.Meeting.Topics.Where(x => IsKept(x) && x.Sort > item.Sort).ToList().ForEach(x => x.Sort--);
            }
            DeleteItem(item, context.Topics);
        }

        public void MoveTopicUp(Topic item)
        {
            SwapTopic(item, item.Sort - 1);
        }

        public void MoveTopicDown(Topic item)
        {
            SwapTopic(item, item.Sort + 1);
        }

        private void SwapTopic(Topic item, int sort)
        {
            var other = item.Meeting.Topics.FirstOrDefault(x => IsKept(x) && x.Sort == sort);
            if (other != null)
            {
                other.Sort = item.Sort;
                item.Sort = sort;
            }
        }
        #endregion

        #region Meeting items
        public List<MeetingItemBase> GetMeetingItems()
        {
            var query = context.MeetingItems.Where(x => x.Topic.Meeting.MeetingType.ProjectID == projectID);
            return Executor.GetList(query);
        }

        public List<MeetingItemBase> GetMeetingItems(MeetingType type)
        {
            var query = context.MeetingItems.Where(x => x.Topic.Meeting.MeetingType.ID == type.ID);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The items of the meeting; with a topic only those of the topic.
        /// </summary>
        public List<MeetingItemBase> GetMeetingItems(Meeting meeting, Topic topic)
        {
            int? topicID = topic?.ID;
            var query = context.MeetingItems.Where(x => x.Topic.Meeting.ID == meeting.ID && (topicID == null || x.TopicID == topicID));
            return Executor.GetList(query);
        }

        public MeetingItemBase GetMeetingItem(int id)
        {
            var query = context.MeetingItems.Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// A new item to be done, numbered after the last item of the topic and due today.
        /// </summary>
        public MeetingItemBase AddMeetingItem(Topic topic)
        {
            var items = topic.Items.Where(IsKept).ToList();
            var item = new MeetingTodoItem()
            {
                Structure = items.Count == 0 ? 1 : items.Max(x => x.Structure) + 1,
                TodoUntil = DateTime.Today
            };
            topic.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Copies the item with its responsibles, photos and history into the topic of the target
        /// meeting that has the same name (added when missing); the source's state in its meeting
        /// is added to the copy's history.
        /// </summary>
        public MeetingItemBase CopyMeetingItem(MeetingItemBase source, Meeting target)
        {
            var topic = target.Topics.FirstOrDefault(x => IsKept(x) && x.Name == source.Topic.Name) ?? AddTopic(target, source.Topic.Name);
            return CopyMeetingItem(source, topic);
        }

        private MeetingItemBase CopyMeetingItem(MeetingItemBase source, Topic topic)
        {
            var item = source is MeetingTodoItem ? new MeetingTodoItem() : new MeetingItemBase();
            item.Structure = source.Structure;
            item.Headline = source.Headline;
            item.Description = source.Description;
            item.Date = source.Date;
            item.InitiatedBy = source.InitiatedBy;
            item.WBSItem = source.WBSItem;
            item.RunningPoint = source.RunningPoint;
            item.TodoUntil = source.TodoUntil;
            item.IsDone = source.IsDone;
            item.DoneOn = source.DoneOn;
            source.Responsibles.ToList().ForEach(item.Responsibles.Add);
            source.Photos.ToList().ForEach(item.Photos.Add);
            topic.Items.Add(item);
            foreach (var history in GetMeetingHistory(source))
            {
                context.MeetingHistoryItems.Add(new MeetingHistoryItem() { Item = item, Date = history.Date, Description = history.Description, InitiatedBy = history.InitiatedBy });
            }
            context.MeetingHistoryItems.Add(new MeetingHistoryItem() { Item = item, Date = source.Topic.Meeting.Date, Description = source.Description, InitiatedBy = source.InitiatedBy?.Name });
            return item;
        }

        public void RefreshMeetingItem(MeetingItemBase item)
        {
            RefreshItem(item, context.MeetingItems);
        }

        public void DeleteMeetingItem(MeetingItemBase item)
        {
            GetMeetingHistory(item).ForEach(x => DeleteItem(x, context.MeetingHistoryItems));
            item.Responsibles.Clear();
            item.Photos.Clear();
            DeleteItem(item, context.MeetingItems);
        }

        /// <summary>
        /// The states of the item in the earlier meetings it was carried over from, oldest first.
        /// </summary>
        public List<MeetingHistoryItem> GetMeetingHistory(MeetingItemBase item)
        {
            var query = context.MeetingHistoryItems.Where(x => x.Item.ID == item.ID).OrderBy(x => x.Date);
            return Executor.GetList(query);
        }

        public List<Employee> GetMeetingItemResponsibles(MeetingItemBase item)
        {
            var query = context.MeetingItems.Where(x => x.ID == item.ID).SelectMany(x => x.Responsibles);
            return Executor.GetList(query);
        }

        public void AddMeetingItemResponsible(MeetingItemBase item, Employee employee)
        {
            if (!item.Responsibles.Contains(employee))
            {
                item.Responsibles.Add(employee);
            }
        }

        public void RemoveMeetingItemResponsible(MeetingItemBase item, Employee employee)
        {
            item.Responsibles.Remove(employee);
        }

        /// <summary>
        /// Creates a to-do for each responsible of each open item of the meeting that is not a
        /// running point, due when the item is; a responsible who already has the item's to-do gets
        /// none. Returns how many were created.
        /// </summary>
        public int AutoCreateTodoItems(Meeting meeting)
        {
            var module = ModuleType.Meetings.ToString();
            var creator = GetEmployee();
            var projectName = GetProject(projectID)?.Name;
            var count = 0;
            foreach (var item in GetMeetingItems(meeting, null).Where(x => !x.IsDone && !x.RunningPoint))
            {
                var existing = Executor.GetList(context.TodoItems.Where(x => x.Module == module && x.ItemSourceID == item.ID && x.Responsible != null).Select(x => x.Responsible.ID));
                foreach (var responsible in item.Responsibles.Where(x => !existing.Contains(x.ID)))
                {
                    context.TodoItems.Add(new TodoItem()
                    {
                        Description = item.Description,
                        Creator = creator,
                        Responsible = responsible,
                        DueDate = item.TodoUntil,
                        IsNew = true,
                        Module = module,
                        ItemSourceID = item.ID,
                        ProjectID = projectID,
                        ProjectName = projectName
                    });
                    count++;
                }
            }
            return count;
        }
        #endregion

        #region Photos of meeting items
        public List<Photo> GetPhotos(MeetingItemBase item)
        {
            var query = context.MeetingItems.Where(x => x.ID == item.ID).SelectMany(x => x.Photos);
            return Executor.GetList(query);
        }

        public void AddPhotoToMeetingItem(MeetingItemBase item, Photo photo)
        {
            if (photo != null && !item.Photos.Contains(photo))
            {
                item.Photos.Add(photo);
            }
        }

        public void RemovePhotoFromMeetingItem(MeetingItemBase item, Photo photo)
        {
            item.Photos.Remove(photo);
        }
        #endregion

        #region Attachments
        public List<MeetingAttachment> GetAttachments(Meeting item)
        {
            var query = context.Meetings.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments);
            return Executor.GetList(query);
        }

        /// <summary>
        /// Uploads the file and attaches it to the meeting; null when the upload fails.
        /// </summary>
        public MeetingAttachment AddAttachment(Meeting item, string fileName)
        {
            FileData data = UploadFile(fileName);
            if (data == null)
            {
                return null;
            }
            UploadedFiles.Add(data.ID);
            var attachment = new MeetingAttachment();
            attachment.AddAttachmentData(fileName, data.ID, data.CRC);
            item.Attachments.Add(attachment);
            return attachment;
        }

        public void DeleteAttachment(MeetingAttachment item)
        {
            if (item.GUID != null)
            {
                FilesToDelete.Add(item.GUID.Value);
            }
            DeleteItem(item, context.MeetingAttachments);
        }
        #endregion

        /// <summary>
        /// False for an entity that is deleted (or dropped) but not saved yet.
        /// </summary>
        private bool IsKept(object item)
        {
            var state = context.Entry(item).State;
            return state != EntityState.Deleted && state != EntityState.Detached;
        }
    }
}
