/*
 * Converts the TimeSpan columns of dailyreports, time_days, time_standardtime and
 * time_performances into long tick columns for version 2.4.99. Four direct actions first read each
 * row's id and time values into the four list fields. One action then adds the *_ticks columns,
 * four update actions write the stored values back by id, and a last action drops the original
 * columns. The actions share state only through those lists, so the order matters: reading after
 * the drop would find no source columns, and writing before the add would target columns that do
 * not exist yet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using CMS.DB;

namespace CMS.Config.Updates {
	class Update_020499 : UpgradeBase {

		/// <summary>
		/// Rows of dailyreports as (id, worktimestart, worktimeend); a null slot means that column
		/// was NULL in that row. The first action fills this list and the dailyreports update
		/// action reads it.
		/// </summary>
		private readonly List<Tuple<int, TimeSpan?, TimeSpan?>> dailyReportTimeData = new List<Tuple<int, TimeSpan?, TimeSpan?>>();
		/// <summary>
		/// Rows of time_days as (id, start, end, break, requiredwork), with null for NULL columns.
		/// </summary>
		private readonly List<Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?, TimeSpan?>> daysTimeData = new List<Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?, TimeSpan?>>();
		/// <summary>
		/// Rows of time_standardtime as (id, start, end, break), with null for NULL columns.
		/// </summary>
		private readonly List<Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?>> standardTimeTimeData = new List<Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?>>();
		/// <summary>
		/// Rows of time_performances as (id, start, end), with null for NULL columns.
		/// </summary>
		private readonly List<Tuple<int, TimeSpan?, TimeSpan?>> performanceTimeData = new List<Tuple<int, TimeSpan?, TimeSpan?>>();

		public override Version Version {
			get {
				return new Version(2, 4, 99);
			}
		}

		/// <summary>
		/// A new list is built on each read of this property, but every lambda refers to the same
		/// instance fields, so data gathered by the read actions is visible to the update actions
		/// that follow.
		/// </summary>
		protected override List<DBAction> Actions {
			get {
				return new List<DBAction>() {

					//-- DailyReports
					new DBDirectManipulationAction(() => {
						// The SELECT is built into helper.SQL first, because GetCommand takes its
						// text from there.
						helper.Select("dailyreports", "id", "worktimestart", "worktimeend");

						using (DbCommand command = manager.GetCommand(helper.SQL, true)) {
							using (DbDataReader reader = command.ExecuteReader()) {
								if (reader.HasRows) {
									while (reader.Read()) {
										// Rows with a NULL id are skipped, since the later update
										// has no id to filter on for them.
										if (!reader.IsDBNull(0)) {
											int id = reader.GetInt32(0);

											TimeSpan? start = null;
											TimeSpan? end = null;

											if (!reader.IsDBNull(1)) {
												// Reading as TimeSpan relies on the provider
												// returning this column as a TimeSpan; the slot
												// stays null when the column is NULL.
												start = reader.GetFieldValue<TimeSpan>(1);
											}

											if (!reader.IsDBNull(2)) {
												end = reader.GetFieldValue<TimeSpan>(2);
											}

											this.dailyReportTimeData.Add(Tuple.Create(id, start, end));
										}
									}
								}
							}
						}

						return true;
					}),

					//-- Time_Day
					new DBDirectManipulationAction(() =>	{
						helper.Select("time_days", "id", "start", "end", "break", "requiredwork");

						using (DbCommand command = manager.GetCommand(helper.SQL, true)) {
							using (DbDataReader reader = command.ExecuteReader()) {
								if (reader.HasRows) {
									while (reader.Read()) {
										// Same pattern as for dailyreports, with break and
										// requiredwork read from positions 3 and 4.
										if (!reader.IsDBNull(0)) {
											int id = reader.GetInt32(0);

											TimeSpan? start = null;
											TimeSpan? end = null;
											TimeSpan? breakTime = null;
											TimeSpan? requiredWork = null;

											if (!reader.IsDBNull(1)) {
												start = reader.GetFieldValue<TimeSpan>(1);
											}

											if (!reader.IsDBNull(2)) {
												end = reader.GetFieldValue<TimeSpan>(2);
											}

											if (!reader.IsDBNull(3)) {
												breakTime = reader.GetFieldValue<TimeSpan>(3);
											}

											if (!reader.IsDBNull(4)) {
												requiredWork = reader.GetFieldValue<TimeSpan>(4);
											}

											this.daysTimeData.Add(Tuple.Create(id, start, end, breakTime, requiredWork));
										}
									}
								}
							}
						}

						return true;
					}),

					//-- Time_StandardTime
					new DBDirectManipulationAction(() => {
						helper.Select("time_standardtime", "id", "start", "end", "break");

						using (DbCommand command = manager.GetCommand(helper.SQL, true)) {
							using (DbDataReader reader = command.ExecuteReader()) {
								if (reader.HasRows) {
									while (reader.Read()) {
										if (!reader.IsDBNull(0)) {
											int id = reader.GetInt32(0);

											TimeSpan? start = null;
											TimeSpan? end = null;
											TimeSpan? breakTime = null;

											if (!reader.IsDBNull(1)) {
												start = reader.GetFieldValue<TimeSpan>(1);
											}

											if (!reader.IsDBNull(2)) {
												end = reader.GetFieldValue<TimeSpan>(2);
											}

											if (!reader.IsDBNull(3)) {
												breakTime = reader.GetFieldValue<TimeSpan>(3);
											}

											this.standardTimeTimeData.Add(Tuple.Create(id, start, end, breakTime));
										}
									}
								}
							}
						}

						return true;
					}),

					//-- Time_Performance
					new DBDirectManipulationAction(() => {
						helper.Select("time_performances", "id", "start", "end");

						using (DbCommand command = manager.GetCommand(helper.SQL, true)) {
							using (DbDataReader reader = command.ExecuteReader()) {
								if (reader.HasRows) {
									while (reader.Read()) {
										if (!reader.IsDBNull(0)) {
											int id = reader.GetInt32(0);

											TimeSpan? start = null;
											TimeSpan? end = null;

											if (!reader.IsDBNull(1)) {
												start = reader.GetFieldValue<TimeSpan>(1);
											}

											if (!reader.IsDBNull(2)) {
												end = reader.GetFieldValue<TimeSpan>(2);
											}

											this.performanceTimeData.Add(Tuple.Create(id, start, end));
										}
									}
								}
							}
						}

						return true;
					}),

					//-- Create new columns
					new DBUpgradeAction(() => {
						//-- DailyReports
						helper.AddColumn("dailyreports", "worktimestart_ticks", typeof(long), 20);
						// Each tick column is a long of length 20, and a TimeSpan's Ticks is a
						// long: for example, 8 hours is 28,800 s × 10,000,000 = 288,000,000,000
						// ticks.
						helper.AddColumn("dailyreports", "worktimeend_ticks", typeof(long), 20);

						//-- Time_Day
						helper.AddColumn("time_days", "start_ticks", typeof(long), 20);
						helper.AddColumn("time_days", "end_ticks", typeof(long), 20);
						helper.AddColumn("time_days", "break_ticks", typeof(long), 20);
						helper.AddColumn("time_days", "requiredwork_ticks", typeof(long), 20);

						//-- Time_StandardTime
						helper.AddColumn("time_standardtime", "start_ticks", typeof(long), 20);
						helper.AddColumn("time_standardtime", "end_ticks", typeof(long), 20);
						helper.AddColumn("time_standardtime", "break_ticks", typeof(long), 20);

						//-- Time_Performance
						helper.AddColumn("time_performances", "start_ticks", typeof(long), 20, false, 0);
						// Unlike the other new columns, the two performance columns pass false and
						// 0 as further AddColumn arguments.
						helper.AddColumn("time_performances", "end_ticks", typeof(long), 20, false, 0);
					}),
					
					//-- Set new ticks values of TimeSpans in new columns
					new DBUpgradeAction(() => {
						//-- DailyReports
						foreach (Tuple<int, TimeSpan?, TimeSpan?> data in this.dailyReportTimeData) {
							// Only non-null values are written. With start 07:30 and end null,
							// only worktimestart_ticks is set, to 270,000,000,000 (7.5 h ×
							// 36,000,000,000 ticks per hour). A row with both values null gets no
							// update at all.
							if (data.Item2.HasValue) {
								if (data.Item3.HasValue) {
									helper.Update("dailyreports", new string[] { "worktimestart_ticks", "worktimeend_ticks" }, new object[] { data.Item2.Value.Ticks, data.Item3.Value.Ticks }, new DBColumnFilter("id", data.Item1));
								} else {
									helper.Update("dailyreports", new string[] { "worktimestart_ticks" }, new object[] { data.Item2.Value.Ticks }, new DBColumnFilter("id", data.Item1));
								}
							} else {
								if (data.Item3.HasValue) {
									helper.Update("dailyreports", new string[] { "worktimeend_ticks" }, new object[] { data.Item3.Value.Ticks }, new DBColumnFilter("id", data.Item1));
								}
							}
						}
					}),

					//-- Time_Day
					new DBUpgradeAction(() => {
						foreach (Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?, TimeSpan?> data in this.daysTimeData) {
							// The columns and values are filled in step, so the value at each
							// index belongs to the column at the same index.
							List<string> columns = new List<string>();
							List<object> values = new List<object>();

							if (data.Item2.HasValue) {
								columns.Add("start_ticks");
								values.Add(data.Item2.Value.Ticks);
							}

							if (data.Item3.HasValue) {
								columns.Add("end_ticks");
								values.Add(data.Item3.Value.Ticks);
							}

							if (data.Item4.HasValue) {
								columns.Add("break_ticks");
								values.Add(data.Item4.Value.Ticks);
							}

							if (data.Item5.HasValue) {
								columns.Add("requiredwork_ticks");
								values.Add(data.Item5.Value.Ticks);
							}

							// Rows whose times were all NULL are skipped. The equal-count check
							// always holds, since each branch adds one column and one value
							// together.
							if (columns.Count > 0 && values.Count > 0 && columns.Count == values.Count) {
								helper.Update("time_days", columns.ToArray(), values.ToArray(), new DBColumnFilter("id", data.Item1));
							}
						}
					}),

					//-- Time_StandardTime
					new DBUpgradeAction(() => {
						// Same as for time_days, but without requiredwork.
						foreach (Tuple<int, TimeSpan?, TimeSpan?, TimeSpan?> data in this.standardTimeTimeData) {
							List<string> columns = new List<string>();
							List<object> values = new List<object>();

							if (data.Item2.HasValue) {
								columns.Add("start_ticks");
								values.Add(data.Item2.Value.Ticks);
							}

							if (data.Item3.HasValue) {
								columns.Add("end_ticks");
								values.Add(data.Item3.Value.Ticks);
							}

							if (data.Item4.HasValue) {
								columns.Add("break_ticks");
								values.Add(data.Item4.Value.Ticks);
							}

							if (columns.Count > 0 && values.Count > 0 && columns.Count == values.Count) {
								helper.Update("time_standardtime", columns.ToArray(), values.ToArray(), new DBColumnFilter("id", data.Item1));
							}
						}
					}),

					//-- Time_Performance
					new DBUpgradeAction(() => {
						// Performance rows with neither start nor end get no update and keep
						// whatever their new columns held after being added.
						foreach (Tuple<int, TimeSpan?, TimeSpan?> data in this.performanceTimeData) {
							List<string> columns = new List<string>();
							List<object> values = new List<object>();

							if (data.Item2.HasValue) {
								columns.Add("start_ticks");
								values.Add(data.Item2.Value.Ticks);
							}

							if (data.Item3.HasValue) {
								columns.Add("end_ticks");
								values.Add(data.Item3.Value.Ticks);
							}

							if (columns.Count > 0 && values.Count > 0 && columns.Count == values.Count) {
								helper.Update("time_performances", columns.ToArray(), values.ToArray(), new DBColumnFilter("id", data.Item1));
							}
						}
					}),

					//-- Delete old columns
					new DBUpgradeAction(() => {
						//-- DailyReports
						helper.DeleteColumn("dailyreports", "worktimestart");
						// This runs last, after every stored value has been written, because once
						// the old columns are dropped the tick columns are the only copy of these
						// times.
						helper.DeleteColumn("dailyreports", "worktimeend");

						//-- Time_Day
						helper.DeleteColumn("time_days", "start");
						helper.DeleteColumn("time_days", "end");
						helper.DeleteColumn("time_days", "break");
						helper.DeleteColumn("time_days", "requiredwork");

						//-- Time_StandardTime
						helper.DeleteColumn("time_standardtime", "start");
						helper.DeleteColumn("time_standardtime", "end");
						helper.DeleteColumn("time_standardtime", "break");

						//-- Time_Performance
						helper.DeleteColumn("time_performances", "start");
						helper.DeleteColumn("time_performances", "end");
					})
				};
			}
		}
	}
}
