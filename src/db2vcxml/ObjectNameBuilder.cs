using System.Xml;
using IBM.Data.Tools.VSCache;

namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>
	/// The designer's saved preferences: the default statement of a new object per platform and
	/// object type (DEFAULTSTATEMENTS/platform/objecttype), and the z/OS build options
	/// (OS390BUILDOPTIONS/...), read from the tools settings.
	/// </summary>
	public static class ObjectNameBuilder
	{
		/// <summary>The saved default statement for new objects of the type on the platform.</summary>
		public static bool TryGetDefaultStatement(DbPlatformName platform, ObjectType objectType, out string statement)
		{
			return TryGetSetting("DEFAULTSTATEMENTS/" + platform + "/" + objectType, out statement);
		}

		public static bool TryGetBuildUtility(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/BUILD_UTILITY", out value);
		}

		public static bool TryGetWlmEnvironment(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/WLM_ENVIRONMENT", out value);
		}

		public static bool TryGetExternalSecurity(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/EXTERNAL_SECURITY", out value);
		}

		public static bool TryGetStayResident(out bool value)
		{
			string text;
			bool found = TryGetSetting("OS390BUILDOPTIONS/STAY_RESIDENT", out text);
			value = found && XmlConvert.ToBoolean(text.Trim().ToLower());
			return found;
		}

		public static bool TryGetRunTimeOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/RUNTIME_OPTIONS", out value);
		}

		public static bool TryGetBuildOwner(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/BUILD_OWNER", out value);
		}

		public static bool TryGetPreCompileOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/PRECOMPILE_OPTIONS", out value);
		}

		public static bool TryGetCompileOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/COMPILE_OPTIONS", out value);
		}

		public static bool TryGetPreLinkOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/PRELINK_OPTIONS", out value);
		}

		public static bool TryGetLinkOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/LINK_OPTIONS", out value);
		}

		public static bool TryGetBindOptions(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/BIND_OPTIONS", out value);
		}

		public static bool TryGetCollectionId(out string value)
		{
			return TryGetSetting("OS390BUILDOPTIONS/COLLECTION_ID", out value);
		}

		/// <summary>The text of the setting; false and null when it is not saved.</summary>
		private static bool TryGetSetting(string key, out string value)
		{
			string xml;
			value = null;
			if (!Model.getToolsSetting(key, out xml))
			{
				return false;
			}
			XmlDocumentFragment text = new XmlDocument().CreateDocumentFragment();
			text.InnerXml = xml;
			value = text.InnerText;
			return true;
		}
	}
}
