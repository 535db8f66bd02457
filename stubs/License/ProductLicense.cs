// Stand-in for the product's licence: no licence key is installed here and none is made, so it
// always answers free mode. Nothing switches it.
namespace QuabeNix.License
{
	internal enum LicenseMode
	{
		Free
	}

	internal class ProductLicense
	{
		public static ProductLicense Current { get; } = new ProductLicense();

		public LicenseMode Mode => LicenseMode.Free;

		public bool IsFreeMode => Mode == LicenseMode.Free;
	}
}
