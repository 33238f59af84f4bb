/*
 * Manages the link entities through the shared context: rights checks, reading them sorted by
 * description, and adding, deleting and refreshing. Adding and deleting only change the context.
 * Saving is done separately through the context.
 */
using System.Collections.Generic;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.Links
{
    /// <summary>
    /// The link collection: web pages, files and folders with their description, area, category
    /// and usage.
    /// </summary>
    public class LinksController : GeneralController
    {
        public LinksController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public LinksController(string userName) : base(userName)
        {
        }

        #region Rights
        /// <summary>
        /// Edit and print are separate rights; neither one implies the other.
        /// </summary>
        public bool CanEdit()
        {
            return HasRight(Rights.LinksEdit);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.LinksPrint);
        }
        #endregion

        #region Links
        public List<Link> GetLinks()
        {
            // Sorted by description so the module lists the links alphabetically.
            var query = (from Link x in context.Links orderby x.Description select x);
            return Executor.GetList(query);
        }

        public Link GetLink(int id)
        {
            var query = (from Link x in context.Links where x.ID == id select x);
            return Executor.GetFirstOrDefault(query);
        }

        /// <summary>
        /// A new link; added, not saved.
        /// </summary>
        public Link AddLink()
        {
            // The link is put in the context right away, so the next save stores it once the
            // caller has filled it in.
            var item = new Link();
            context.Links.Add(item);
            return item;
        }

        public void DeleteLink(Link item)
        {
            // Deletion goes through the shared DeleteItem helper with the Links set.
            this.DeleteItem(item, context.Links);
        }

        public void RefreshLink(Link item)
        {
            this.RefreshItem(item, context.Links);
        }
        #endregion
    }
}
