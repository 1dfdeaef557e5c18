using System;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// Loads the licence file from the licence folder and checks it for the pages behind it.
/// </summary>
internal sealed class LicenseManager
{
    private static readonly LicenseManager Instance = new LicenseManager();
    private readonly object _lock = new object();
    private LicenseInfo _license;

    private LicenseManager()
    {
    }

    public static LicenseManager GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// App_Data/License under the application's folder.
    /// </summary>
    public static string GetLicenseFolder()
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "License");
    }

    public static string GetLicenseFilePath()
    {
        return Path.Combine(GetLicenseFolder(), "license.xml");
    }

    public LicenseInfo GetLicense()
    {
        return GetOrCreateLicense();
    }

    /// <summary>
    /// The licence read from the licence file; without a readable file, a licence that holds
    /// nothing and is not valid.
    /// </summary>
    public LicenseInfo GetOrCreateLicense()
    {
        lock (_lock)
        {
            if (_license == null)
            {
                LicenseFile file = null;
                if (File.Exists(GetLicenseFilePath()))
                {
                    try
                    {
                        file = new LicenseFile();
                        file.Load(XDocument.Load(GetLicenseFilePath()));
                    }
                    catch (Exception)
                    {
                        file = null;
                    }
                }
                _license = new LicenseInfo(file);
            }
            return _license;
        }
    }

    public void ClearLicense()
    {
        lock (_lock)
        {
            _license = null;
        }
    }

    public bool TryValidate(out string error)
    {
        if (GetOrCreateLicense().IsValid())
        {
            error = null;
            return true;
        }
        error = "No valid licence is installed. An administrator can activate one under Admin/LicenseDetails.";
        return false;
    }

    /// <summary>
    /// Whether the request may read the object it asks for: only under a valid licence. The
    /// refusal's text comes back in error.
    /// </summary>
    public bool QualifysAsRequestedObject(out string error)
    {
        return TryValidate(out error);
    }
}
