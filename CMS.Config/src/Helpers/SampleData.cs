/*
 * Holds fixed pools of German sample strings for contracts, projects, towns, people, companies and
 * streets, together with trade roles and daily report entries such as weather, materials, work and
 * defects. The arrays are static, writable fields, so every change to an element is seen by all
 * code that reads them.
 */
namespace CMS.Config.Helpers
{
    static class SampleData
    {
        /// <summary>
        /// Contract titles.
        /// </summary>
        internal static string[] Contracts = new[] { "Großer Rahmenvertrag", "Rahmenvertrag 2", "Vertrag XYZ" };

        /// <summary>
        /// Construction activities, each usable as the start of a project title that a
        /// ProjectNames2 phrase can complete, as in Neubau einer Garage.
        /// </summary>
        internal static string[] ProjectNames1 = new[] { "Neubau", "Bau", "Renovierung", "Abriss", "Sanieren", "Erstellen" };

        /// <summary>
        /// Genitive phrases naming a building or facility, which fit after a ProjectNames1 entry.
        /// </summary>
        internal static string[] ProjectNames2 = new[] { "einer Wartungshalle", "eines Einfamilienhauses", "eines Zweifamilienhauses", "einer Garage", "eines Hochhauses", "einer Hundehütte", "eines Parkhauses", "einer Küche", "einer Toilettenanlage", "einer KFZ-Wartungshalle" };

        internal static string[] Towns = new[] { "Ramstein", "Saarbrücken", "Kaiserslautern", "Frankfurt", "München", "Stuttgart", "Berlin", "Hamburg", "Baumholder", "Landstuhl", "Amberg", "Nürnberg", "Aachen", "Köln", "Düsseldorf", "Dortmund", "Essen", "Bremen", "Leibzig", "Dresden", "Trier", "Koblenz" };

        /// <summary>
        /// Surnames, kept in a separate pool from FirstNames.
        /// </summary>
        internal static string[] LastNames = new[] { "Schmitt", "Müller", "Meier", "Pacino", "Brando", "Lee", "Mustermann", "Alba", "Meyer", "Krämer", "Ott", "Walker", "Beam", "Grant", "Gaul", "Lamm", "Gans", "Hund", "Löwe", "Hummel", "Maus", "Grasmück", "Käfer", "Fliege", "Fischer", "Bier", "Korn", "Rübezahl", "Catweazle" };

        internal static string[] FirstNames = new[] { "Max", "Mike", "Andree", "Al", "Marlon", "Marion", "Janine", "Jessica", "Bruce", "Brandon", "Kurt", "Theo", "Nadine", "Tom", "Andy", "Joe", "Glen", "Jimmy", "Jack", "Johnny", "Achilles", "Georg", "Artus", "Alto", "Walburga", "Bibi", "Brigitte", "Jakob", "Albert" };

        /// <summary>
        /// Company base names; CompanyNames2 holds legal-form suffixes such as GmbH or Inc. that
        /// fit after them.
        /// </summary>
        internal static string[] CompanyNames1 = new[] { "Testfirma", "Malermeister Klecks", "Trockenbau Meisterhaft", "Elektrotechnik Blitz", "Montagebau Knaup", "Dachdeckerei Undicht", "Schipp Erdbau", "ACME", "Footronics", "Hau Ruck", "Dienstleistungen Wichtel", "Rechtsanwälte Crook & Crook", "Rost & Söhne, Metallbau", "Tiefbauunternehmung Buddelmeier", "Risse Beton", "Garten- u. Landschaftsbau Busch", "Gartengestaltung Blume", "Meyer", "Müller", "Schmidt", "Muster", "Meister Böck" };

        internal static string[] CompanyNames2 = new[] { "", "Inc.", "GmbH", "& Co.", "Gmbh & Co. KG", "Enterprises" };

        /// <summary>
        /// Street names without house numbers.
        /// </summary>
        internal static string[] Streets = new[] { "Hauptstraße", "Sesamstraße", "Seidenstraße", "Sackgasse", "Meisenweg", "Finkstraße", "Kaiserstraße", "Lindenallee", "Marktstraße", "Friedhofsweg" };

        #region Professions

        /// <summary>
        /// Roles a firm can take on a construction project: planner, architect, general contractor
        /// (GU) and subcontractor.
        /// </summary>
        internal static string[] Responsibilities = new[] { "Planer", "Architekt", "GU", "Nachunternehmer" };

        /// <summary>
        /// Roles of individual site staff: site manager, foreman and worker.
        /// </summary>
        internal static string[] EmployeeResponsibilities = new[] { "Bauleiter", "Polier", "Arbeiter" };

        #endregion

        #region Report Data

        /// <summary>
        /// Weather descriptions for daily reports.
        /// </summary>
        internal static string[] Weather = new[] { "Heiter", "Wolkig", "Sonnig", "Schnee", "Bedeckt", "Regnerisch" };

        /// <summary>
        /// Building materials for report entries.
        /// </summary>
        internal static string[] Material = new[] { "Sand", "Steine", "Kies", "Beton", "Schotter" };

        /// <summary>
        /// Kinds of work performed, for report entries.
        /// </summary>
        internal static string[] WorkDescriptions = new[] { "Vorbereitung", "Mängelbeseitigung", "Fertigstellung", "Rohbau", "Schreinerarbeiten", "Erdarbeiten", "Betonarbeiten", "Trockenbauarbeiten" };

        /// <summary>
        /// Defect descriptions written as full sentences, some ending with a period and some
        /// without.
        /// </summary>
        internal static string[] Deficiencies = new[] { "Abstand der Einbauteile zu gering.", "Mangelhafte Ausführung des Betons.", "Wand schief.", "Unebenheiten im Putz außerhalb der Maßtoleranzen", "Malerarbeiten nicht sauber durchgeführt.", "Boden ist uneben.", "Beleuchtung funktioniert nicht.", "Bodenaufbau nicht gemäß Planung" };

        #endregion
    }
}
