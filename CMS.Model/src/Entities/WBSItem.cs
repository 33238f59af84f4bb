/*
 * A node of a project's work breakdown structure in project_wbsitems, linked to its parent, its
 * children and the deficiencies, drawings, photos, QC items and work items filed under it. Every
 * collection starts empty in the constructor, and Children is an ObservableCollection so that
 * bound tree views follow it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// An item of the work breakdown structure of a project; items form a tree.
    /// </summary>
    [Table("project_wbsitems")]
    public class WBSItem : NotifyingEntity
    {
        private string name;

        public WBSItem()
        {
            Children = new ObservableCollection<WBSItem>();
            Deficiencies = new HashSet<Deficiency>();
            Drawings = new HashSet<Drawing>();
            Photos = new HashSet<Photo>();
            QCItems = new HashSet<QCItem>();
            WorkItems = new HashSet<WorkItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public string Symbol { get; set; }

        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        public int Sort { get; set; }

        /// <summary>
        /// InverseProperty pairs Parent with Children as the two ends of one relation, so an item's
        /// Parent and its place in that parent's Children describe the same link.
        /// </summary>
        [InverseProperty(nameof(Children))]
        public virtual WBSItem Parent { get; set; }

        [InverseProperty(nameof(Parent))]
        public virtual ObservableCollection<WBSItem> Children { get; set; }

        public virtual ICollection<Deficiency> Deficiencies { get; set; }

        public virtual ICollection<Drawing> Drawings { get; set; }

        public virtual ICollection<Photo> Photos { get; set; }

        public virtual ICollection<QCItem> QCItems { get; set; }

        public virtual ICollection<WorkItem> WorkItems { get; set; }

        /// <summary>
        /// Symbol "1.2" and Name "Walls" give "1.2 Walls"; FullName and ToString return the same
        /// text.
        /// </summary>
        [NotMapped]
        public string PrefixAndDescription => Symbol + " " + Name;

        [NotMapped]
        public string FullName => PrefixAndDescription;

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public WBSItem Clone()
        {
            // Only Symbol, Name and Sort are copied; ID, project, parent, children and the linked
            // collections stay as a new item has them, so the copy is a lone root.
            return new WBSItem
            {
                Symbol = Symbol,
                Name = Name,
                Sort = Sort
            };
        }

        public override string ToString() => FullName;
    }
}
