using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The functions' provider.</summary>
	public class VSFunc : VSRoutineProvider<IFunction>
	{
		public VSFunc(VSConnection connection) : base(connection, "F")
		{
		}

		/// <summary>The z/OS form of the look-up; this catalog finds it the same way.</summary>
		public string GetRoutineSource(string schema, string specificName, string name, bool os390)
		{
			return GetRoutineSource(schema, specificName, name);
		}
	}
}
