/*
 * View model that carries license details to a view: session limit, licensee name, optional expiry
 * date, computer identifier, and flags for validity and first start. It has no logic; each
 * property reads and writes its own field, and ExpiryDate stays null until set.
 */
using System;

namespace zalmenex.ViewModels
{
    public class ZalmeNexLicenseVM
    {
        private int sessionLimit;
        private string licenseeName;
        private System.Nullable<DateTime> expiryDate;
        private string computerId;
        private bool isValid;
        private bool firstStart;

        public ZalmeNexLicenseVM()
        {
        }

        public int SessionLimit
        {
            get { return sessionLimit; }
            set { sessionLimit = value; }
        }

        public string LicenseeName
        {
            get { return licenseeName; }
            set { licenseeName = value; }
        }

        public System.Nullable<DateTime> ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        public string ComputerId
        {
            get { return computerId; }
            set { computerId = value; }
        }

        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        public bool FirstStart
        {
            get { return firstStart; }
            set { firstStart = value; }
        }
    }
}
