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

		/// <summary>A new sheet for the function's parameter columns: the parameter sheet.</summary>
		public void CreateUIColumnPropertyInst()
		{
			CreateUIParamPropertyInst();
		}

		/// <summary>A new sheet for a scalar function's return type.</summary>
		public void CreateUIScalarRtnTypePropertyInst()
		{
			CreateUIParamPropertyInst();
		}

		/// <summary>A new sheet for a table function's return columns.</summary>
		public void CreateUITableRtnTypePropertyInst()
		{
			CreateUIParamPropertyInst();
		}
	}
}
