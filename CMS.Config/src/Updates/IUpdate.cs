using CMS.DB;
using CMS.Tools.General;
using System;

namespace CMS.Config.Updates
{
    /// <summary>
    /// Comparing by Version lets a set of update steps be sorted so they run in version order.
    /// </summary>
    interface IUpdate : IComparable<IUpdate>
    {
        /// <summary>
        /// Handlers can cancel the step through the event arguments.
        /// </summary>
        event EventHandler<CancellableMessageEventArgs> Warning;
        event EventHandler<MessageEventArgs> Message;
        event EventHandler<Tools.General.ErrorEventArgs> Error;

        Version Version { get; }

        bool Update();

        /// <summary>
        /// Means, that this Version imports reports. In this case
        /// the application should warn the User, that any changes to
        /// the reports in the report folder will be overwritten!
        /// </summary>
        bool ImportReports { get; }

        /// <summary>
        /// Must be called before Update, which runs against this connection.
        /// </summary>
        void SetConnection(DatabaseConnection connection);
    }
}
