namespace SSWLicense
{
	/// <summary>
	/// The type of licence object that LicenseForm names to its licence control
	/// (LicenseObjectType). It is used only as a type.
	/// </summary>
	public class MyLicense
	{
	}
}
