using System;
using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// A licence file: who it is for, the computer it is bound to, its edition, session limit and
/// expiry, and the vendor's signature over them.
/// </summary>
internal sealed class LicenseFile : LicenseBase
{
    public string LicenseeName;
    public string ComputerId;
    public string Edition;
    public int SessionLimit;
    public DateTime? ExpiryDate;
    public string Signature;

    public void Load(XDocument document)
    {
        XElement root = document.Root;
        if (root == null || root.Name.LocalName != "License")
        {
            throw new FormatException("The file is not a licence file.");
        }
        LicenseeName = (string)root.Element("Licensee");
        ComputerId = (string)root.Element("ComputerId");
        Edition = (string)root.Element("Edition");
        SessionLimit = (int?)root.Element("SessionLimit") ?? 0;
        string expiry = (string)root.Element("ExpiryDate");
        ExpiryDate = string.IsNullOrEmpty(expiry) ? (DateTime?)null : DateTime.Parse(expiry, CultureInfo.InvariantCulture);
        Signature = (string)root.Element("Signature");
    }

    public void LoadFromString(string text)
    {
        Load(XDocument.Parse(text));
    }

    public XDocument ToXml()
    {
        return new XDocument(new XElement("License",
            new XElement("Licensee", LicenseeName),
            new XElement("ComputerId", ComputerId),
            new XElement("Edition", Edition),
            new XElement("SessionLimit", SessionLimit),
            ExpiryDate.HasValue ? new XElement("ExpiryDate", ExpiryDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) : null,
            new XElement("Signature", Signature)));
    }

    /// <summary>
    /// A licence file is valid only when the vendor's signature over it verifies. The vendor's
    /// verification key is not part of this source, so no signature verifies and no licence file
    /// is valid.
    /// </summary>
    public override bool IsValid()
    {
        return false;
    }
}
