namespace CMS.Infrastructure.UserNotifications
{
    /// <summary>
    /// The kind of a notification. The callers use several names for each of the four kinds.
    /// </summary>
    public enum MessageType
    {
        Info,
        Error,
        Warning,

        /// <summary>
        /// A question to answer with Yes or No.
        /// </summary>
        Question,

        Information = Info,
        GOOD = Info,
        ERROR = Error,
        BAD = Error,
        ErrorOk = Error,
        WARNING = Warning,
        Exclamation = Warning,
        Alert = Warning,
        QUESTION = Question,
        YesNo = Question,
        QuestionYesNo = Question,
        YesNoQuestion = Question,
        Alert_YesNo = Question,
        OKCancel = Question,
        OkCancel = Question
    }
}
