namespace CMS.DB
{
    /// <summary>
    /// The referential action of a foreign key on update or delete of the referenced row.
    /// </summary>
    public enum ForeignKeyUpdateType
    {
        Cascade,
        NoAction,
        /// <summary>
        /// No action is written, so the database's default applies.
        /// </summary>
        NoChange,
        Restrict,
        SetNull
    }
}
