/*
 * Represents a usage record rebuilt from a stored row or from JSON, whose catalog and content are
 * already in final form and are not built through CreateContent.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYLATRO.Wawi.UsageData.Domain
{
    /// <summary>
    /// Klasse für interne Verwendung bei der Verarbeitung von UsageData.
    /// </summary>
    public sealed class UsageDataBaseInternal : UsageDataBase
    {
        public UsageDataBaseInternal(UsageKey key, string catalog, string content, DateTime usageDay)
        {
            Catalog = catalog;
            // The stored JSON text is parsed back into an object so it serializes as structured
            // JSON when sent.
            Content = JsonConvert.DeserializeObject(content);
            UsageDay = usageDay;
            Key = key;
        }

        [JsonConstructor]
        public UsageDataBaseInternal(string catalog, object content)
        {
            Catalog = catalog;
            Content = content;
        }

        internal override void MakeKey()
        {
            // These records cannot compute a key, so passing one to AddUsage or AddUsageAsync
            // throws.
            throw new NotSupportedException();
        }
    }
}
