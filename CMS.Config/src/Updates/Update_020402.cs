/*
 * Changes no schema: OnUpdate reports success at once, and the update's only effect is
 * ImportReports being true.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020402 : LegacyUpdateBase
    {
        public override Version Version =>
            new Version(2, 4, 2);

        public override Boolean ImportReports =>
            true;

        protected override Boolean OnUpdate() => true;
    }
}
