// Replacement for the licence library's QLicense namespace (no registry serves it): the licence
// statuses, the attribute that marks what the licence details show, and the signed-licence parser.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QLicense
{
    public enum LicenseStatus
    {
        IsValid,
        Expired,
        ApplicationSignatureInvalid,
        NotLicensed
    }

    /// <summary>
    /// Marks a licence property for the licence details, with its label and format
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ShowInLicenseInfoAttribute : Attribute
    {
        public enum FormatType
        {
            Upper,
            FormatDate,
            Format,
            LookupEnumItemFromDescription
        }

        public ShowInLicenseInfoAttribute(bool showInLicenseInfo, string displayAs = "", FormatType dataFormatType = FormatType.Format)
        {
            ShowInLicenseInfo = showInLicenseInfo;
            DisplayAs = displayAs;
            DataFormatType = dataFormatType;
        }

        public bool ShowInLicenseInfo { get; }

        public string DisplayAs { get; }

        public FormatType DataFormatType { get; }
    }

    public static class LicenseHandler
    {
        /// <summary>
        /// Decodes a BASE64 licence, an XML document signed as a whole (enveloped XML signature),
        /// verifies it with the public key of the certificate and checks its application and expiry
        /// </summary>
        public static object? ParseLicenseFromBASE64String(Type licenceType, string appName, string licence, byte[] certificateData,
            out LicenseStatus status, out string reason)
        {
            XmlDocument document = new() { PreserveWhitespace = true };
            try
            {
                document.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(licence)));
            }
            catch (Exception e) when (e is ArgumentNullException || e is FormatException || e is XmlException)
            {
                status = LicenseStatus.NotLicensed;
                reason = "The licence is blank or cannot be decoded";
                return null;
            }

            status = LicenseStatus.ApplicationSignatureInvalid;
            XmlNodeList signatures = document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (signatures.Count != 1 || !IsSignedAsWhole(document, (XmlElement)signatures[0], certificateData))
            {
                reason = "The licence signature does not verify against the certificate";
                return null;
            }

            document.DocumentElement.RemoveChild(signatures[0]);
            var result = (GenericLicense.GenericLicense)new XmlSerializer(licenceType).Deserialize(new XmlNodeReader(document));
            if (result.AppName != appName)
            {
                reason = $"The licence was issued for {result.AppName}, not {appName}";
                return null;
            }

            if (result.ExpiryDate < DateTime.Now)
            {
                status = LicenseStatus.Expired;
                reason = $"The licence expired on {result.ExpiryDate}";
                return result;
            }

            status = LicenseStatus.IsValid;
            reason = "The licence is valid";
            return result;
        }

        static bool IsSignedAsWhole(XmlDocument document, XmlElement signature, byte[] certificateData)
        {
            try
            {
                SignedXml signedXml = new(document);
                signedXml.LoadXml(signature);
                return signedXml.SignedInfo.References.Count == 1 && ((Reference)signedXml.SignedInfo.References[0]).Uri == ""
                    && signedXml.CheckSignature(new X509Certificate2(certificateData).PublicKey.Key);
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
