using System;

namespace CMS.Model
{
    /// <summary>
    /// A login of a user to the client.
    /// </summary>
    public class UserLogin
    {
        public int ID { get; set; }

        public virtual User User { get; set; }

        public DateTime LoggedInOn { get; set; }
    }
}
