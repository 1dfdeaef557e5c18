using System.Runtime.Serialization;
using System.ServiceModel;

namespace zalmenex.LicensingWS
{
    /// <summary>
    /// The licence server's SOAP service: a licence file for a serial number and computer id.
    /// </summary>
    [ServiceContract(Namespace = LicensingSoapClient.Namespace, ConfigurationName = "LicensingWS.LicensingSoap")]
    public interface LicensingSoap
    {
        [OperationContract(Action = LicensingSoapClient.Namespace + "GetLicenseFile")]
        LicensingResult GetLicenseFile(string serialNumber, string computerId);
    }

    /// <summary>
    /// The licence file's text, or the reasons the server gave none.
    /// </summary>
    [DataContract(Namespace = LicensingSoapClient.Namespace)]
    public class LicensingResult
    {
        [DataMember]
        public string[] ErrorMessages { get; set; }

        [DataMember]
        public string FileContents { get; set; }
    }

    /// <summary>
    /// Client of the licence server, at the Web.config endpoint activation_endpoint.
    /// </summary>
    public class LicensingSoapClient : ClientBase<LicensingSoap>, LicensingSoap
    {
        public const string Namespace = "http://tempuri.org/";

        public LicensingSoapClient() : base("activation_endpoint")
        {
        }

        public LicensingResult GetLicenseFile(string serialNumber, string computerId)
        {
            return Channel.GetLicenseFile(serialNumber, computerId);
        }
    }
}
