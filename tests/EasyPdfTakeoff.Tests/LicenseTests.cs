/*
 * Checks that the licence check returns false when called with no key and for each key passed to
 * it here.
 */
using EasyPdfTakeoff.Infrastructure.License;
using Xunit;

namespace EasyPdfTakeoff.Tests
{
    public class LicenseTests
    {
        [Fact]
        public void EmptyLicenceFileLeavesTheProgramNotActivatedAndAWrongKeyIsRefused()
        {
            Assert.False(EasyPdfTakeoffLicense.SoftwareKeyIsCorrect());
            Assert.False(EasyPdfTakeoffLicense.SoftwareKeyIsCorrect(string.Empty));
            Assert.False(EasyPdfTakeoffLicense.SoftwareKeyIsCorrect("00000000-0000-0000-0000-000000000000"));
        }
    }
}
