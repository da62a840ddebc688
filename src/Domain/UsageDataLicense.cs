/*
 * Records a license-tracking usage entry for one license object. The constructor gathers the
 * license app id, the connector shop type and domain, and any extra parameters into an
 * ExpandoObject-backed dictionary. It then hands that dictionary to CreateContent together with
 * the seed and version. MakeKey folds the same inputs, plus the catalog and the calendar day, into
 * a hash, so entries with identical values on the same day get the same key value.
 */
using cylatroDatabase;
using CYLATRO.Wawi.License;
using CYLATRO.Wawi.License.Contracts;
using CYLATRO.Wawi.License.Domain;
using cylatroTools;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace CYLATRO.Wawi.UsageData.Domain
{
    public sealed class UsageDataLicense : UsageDataBase
    {
        private readonly LicenseInfoBase _license;

        private readonly UsageParameter[] _additionalParams;

        public UsageDataLicense(LicenseInfoBase license, UsageParameter[] additionParams = null)
        {
            _license = license ?? throw new ArgumentNullException(nameof(license));
            _additionalParams = additionParams;

            // When the EnvironmentHelper check reports true, a fixed seed replaces
            // WawiVersion.WawiSeed.
            CreateContent(GetFields(), EnvironmentHelper.IsCYLATROMachine ? "9.9.99999.99999" : WawiVersion.WawiSeed, WawiVersion.Version);
        }

        internal override string Catalog => "license-tracking";

        internal override void MakeKey()
        {
            // Multiplications wrap around on overflow instead of throwing.
            unchecked
            {
                var hash = 361;
                hash = hash * -5923 + Catalog.GetHashCode();
                // Only the date part is hashed, so recordings at different times on the same day
                // combine equally.
                hash = hash * -5923 + UsageDay.Date.GetHashCode();
                var app = _license.GetType().GetLicenseApp();
                hash = hash * -5923 + app.GetHashCode();
                // This is an exact type comparison, so subclasses of LicenseInfoConnector
                // contribute no ShopType or Domain, either here or in GetFields.
                if (_license.GetType() == typeof(LicenseInfoConnector))
                {
                    var info = (LicenseInfoConnector)_license;
                    hash = hash * -5923 + info.ShopType.GetHashCode();
                    hash = hash * -5923 + info.Domain.GetHashCode();
                }
                if (_additionalParams != null)
                {
                    hash = _additionalParams.Aggregate(hash, (current, param) => current * -5923 + param.GetHashCode());
                }

                Key = new UsageKey(hash);
            }
        }

        internal IDictionary<string, object> GetFields()
        {
            dynamic obj = new ExpandoObject();
            obj.LicenseId = (int)_license.GetType().GetLicenseApp();
            if (_license.GetType() == typeof(LicenseInfoConnector))
            {
                var info = (LicenseInfoConnector)_license;
                obj.ShopType = info.ShopType;
                obj.Domain = info.Domain;
            }
            var result = (IDictionary<string, object>)obj;

            if (_additionalParams == null) return result;
            foreach (var param in _additionalParams)
            {
                // Add throws on a key that is already present, including LicenseId, ShopType or
                // Domain.
                result.Add(param.Key, param.Value);
            }
            return result;
        }
    }
}
