/*
 * Holds fixed lists of concrete classification names, such as strength, consistency, moisture and
 * exposure classes and strength development rates, for describing concrete types. Only the one
 * shared Instance exists, because the constructor is private. Every list is built once when that
 * instance is created, and the lists are ordinary mutable List objects, so any change to one is
 * seen by every user of Instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace CMS.Model
{
    /// <summary>
    /// The classes of concrete of EN 206 (with the moisture classes of DIN 1045-2) that concrete
    /// types are described with.
    /// </summary>
    public class ConcreteData
    {
        private ConcreteData()
        {
        }

        public static ConcreteData Instance { get; } = new ConcreteData();

        public List<ConcreteClass> StrengthClasses { get; } = Classes("C8/10", "C12/15", "C16/20", "C20/25", "C25/30", "C30/37", "C35/45", "C40/50",
            "C45/55", "C50/60", "C55/67", "C60/75", "C70/85", "C80/95", "C90/105", "C100/115");

        public List<ConcreteClass> ConsistencyClasses { get; } = Classes("S1", "S2", "S3", "S4", "S5", "F1", "F2", "F3", "F4", "F5", "F6", "C0", "C1", "C2", "C3");

        public List<ConcreteClass> MoistureClasses { get; } = Classes("WO", "WF", "WA", "WS");

        public List<ConcreteClass> StrengthDevelopments { get; } = Classes("rapid", "medium", "slow", "very slow");

        /// <summary>
        /// Concat keeps the groups in the order written. The result has 21 entries: X0, then
        /// XC1–XC4, XD1–XD3, XS1–XS3, XF1–XF4, XA1–XA3 and XM1–XM3.
        /// </summary>
        public List<ExpositionClass> ExpositionClasses { get; } = new List<ExpositionClass>()
            .Concat(Exposition("No risk", "X0"))
            .Concat(Exposition("Carbonation", "XC1", "XC2", "XC3", "XC4"))
            .Concat(Exposition("Chlorides", "XD1", "XD2", "XD3"))
            .Concat(Exposition("Sea water", "XS1", "XS2", "XS3"))
            .Concat(Exposition("Freeze-thaw", "XF1", "XF2", "XF3", "XF4"))
            .Concat(Exposition("Chemical attack", "XA1", "XA2", "XA3"))
            .Concat(Exposition("Abrasion", "XM1", "XM2", "XM3")).ToList();

        /// <summary>
        /// This makes one new ConcreteClass per name, in the order given, with only Name set.
        /// </summary>
        private static List<ConcreteClass> Classes(params string[] names)
        {
            return names.Select(x => new ConcreteClass { Name = x }).ToList();
        }

        /// <summary>
        /// The sequence is lazy. The ToList in ExpositionClasses runs it once, so each
        /// ExpositionClass object is created only a single time.
        /// </summary>
        private static IEnumerable<ExpositionClass> Exposition(string category, params string[] names)
        {
            return names.Select(x => new ExpositionClass { Category = category, Name = x });
        }
    }
}
