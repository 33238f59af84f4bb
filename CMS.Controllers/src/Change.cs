/*
 * A change entry with its type, description and version, printed as "[type] description".
 */
using System;

namespace CMS.Controllers {
	public class Change {
		public ChangeType ChangeType { get; set; }
		public string Description { get; set; }
		public string Version { get; set; }
		public override string ToString() {
			// The version is not part of the printed text.
			return string.Format("[{0}] {1}", ChangeType, Description);
		}
	}
}
