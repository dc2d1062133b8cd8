// Stand-in for the Welririx platform (not the real product): product-neutral inspection and endorsement contracts.
namespace Welririx.CDR
{
    public interface IInspectionBase
    {
        int InspectionKey { get; }
    }

    public interface ILicenseApplicationBase
    {
        string LicenseNumber { get; }
    }

    public interface IEndorsementBase
    {
        ILicenseApplicationBase LicenseApplication { get; }
    }
}
