namespace PriraTor.iManageWork.RestApi.Models
{
	/// <summary>
	/// Which profile values of an uploaded document are taken from its parent folder's profile
	/// rather than from the upload fields (Customs by custom property number, 1 to 30).
	/// </summary>
	public class DocumentProfileInheritFlags
	{
		public bool Author { get; set; }

		public bool Class { get; set; }

		public bool Operator { get; set; }

		public bool SubClass { get; set; }

		public CustomPropertyValues<bool> Customs { get; } = new CustomPropertyValues<bool>();
	}
}
