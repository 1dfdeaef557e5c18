/*
 * Wraps the installed licence file, or null when there is none, and answers validity, edition and
 * the file's fields. With no file, IsValid is false and each getter returns null or 0.
 */
using System;

/// <summary>
/// The licence in force: the installed licence file, or none.
/// </summary>
internal sealed class LicenseInfo : LicenseBase
{
    private readonly LicenseFile _file;

    public LicenseInfo(LicenseFile file)
    {
        _file = file;
    }

    public override bool IsValid()
    {
        return _file != null && _file.IsValid();
    }

    public bool IsEnterprise()
    {
        return IsValid() && _file.Edition == "Enterprise";
    }

    public DateTime? GetExpiryDate()
    {
        // Expiry, licensee and session limit come straight from the file even when it is not
        // valid. Only IsEnterprise requires a valid licence.
        return _file == null ? null : _file.ExpiryDate;
    }

    public string GetLicenseeName()
    {
        return _file == null ? null : _file.LicenseeName;
    }

    public int GetSessionLimit()
    {
        return _file == null ? 0 : _file.SessionLimit;
    }
}
