/*
 * Defines the shared shape of a usage record: a key, a catalog name, a calendar day and a content
 * object that is serialized later. A subclass builds its own field dictionary and passes it to
 * CreateContent, which adds timestamp, catalog, client and installation identifiers and version
 * data, then stores the dictionary as Content. UsageService calls MakeKey to fill Key before the
 * record is mapped for storage.
 */
using System;
using System.Collections.Generic;

namespace CYLATRO.Wawi.UsageData.Domain
{
    /// <summary>
    /// Basis für UsageData Klasse
    /// </summary>
    public abstract class UsageDataBase
    {
        internal abstract void MakeKey();
        
       
        /// <summary>
        /// UsageData Eigenschaft
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public UsageKey Key { get; set; }

        /// <summary>
        /// UsageData Eigenschaft
        /// </summary>
        internal virtual string Catalog { get; set; }

        /// <summary>
        /// UsageData Eigenschaft
        /// </summary>
        public object Content { get; set; }

        internal void CreateContent(IDictionary<string, object> fields, string wawiSeed, Version version)
        {
            // Add throws if the subclass already put the same key into the dictionary, so subclass
            // fields must avoid the names added here.
            fields.Add("Timestamp", UsageDay);
            fields.Add("Catalog", Catalog);

            // A seed that is null, empty or shorter than five characters is replaced by a fixed
            // fallback seed.
            if (string.IsNullOrEmpty(wawiSeed) || wawiSeed.Length < 5)
            {
                wawiSeed = "8.8.88888.88888";
            }

            var clientId = wawiSeed.Replace(".", "");
            fields.Add("ClientId", clientId);
            string installationId;
            try
            {
                // Dots are stripped and the last two characters dropped; for example seed
                // 1.2.34567.89012 gives ClientId 123456789012 and InstallationId 1234567890.
                installationId = clientId.Substring(0, clientId.Length - 2);
            }
            catch (Exception)
            {
                // Substring throws when ClientId has fewer than two characters, for example a seed
                // made only of dots, so a fixed InstallationId is used instead.
                installationId = "98";
            }

            fields.Add("InstallationId", installationId);
            fields.Add("FullVersion", version.ToString());
            fields.Add("Version", new Dictionary<string, object>
            {
                { "Major",     version.Major},
                { "Minor",     version.Minor},
                { "Build",     version.Build},
                { "Revision",  version.Revision},
            });
            Content = fields;
        }
        /// <summary>
        /// UsageData Eigenschaft
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public DateTime UsageDay { get; set; } = DateTime.Now;
    }
}
