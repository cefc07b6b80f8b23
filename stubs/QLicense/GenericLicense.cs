// Replacement for the licence library's GenericLicense namespace (no registry serves it): the
// licence that the licence server issues, serialised to XML.
using QLicense;
using System;
using System.ComponentModel;

namespace GenericLicense
{
    public enum LicenseType
    {
        [Description("Free perpetual license")]
        FreePerpetual
    }

    public class GenericLicense
    {
        [ShowInLicenseInfo(false)]
        public string AppName { get; set; }

        [ShowInLicenseInfo(true, "Email")]
        public string Email { get; set; }

        [ShowInLicenseInfo(true, "Client ID", ShowInLicenseInfoAttribute.FormatType.Upper)]
        public Guid ClientID { get; set; }

        [ShowInLicenseInfo(true, "License Type", ShowInLicenseInfoAttribute.FormatType.LookupEnumItemFromDescription)]
        public LicenseType Type { get; set; }

        [ShowInLicenseInfo(true, "Expiry Date", ShowInLicenseInfoAttribute.FormatType.FormatDate)]
        public DateTime ExpiryDate { get; set; }
    }
}
