using System.Collections.Generic;
using System.Text;
using IBM.Data.Tools.BravoZa;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The triggers' provider: besides their scripts, the DDL between two trigger lists.</summary>
	public class VSTrigger : VSProviderObjectBase<ITrigger>
	{
		public VSTrigger(VSConnection connection) : base(connection)
		{
		}

		/// <summary>
		/// The DROP and CREATE text that turns the original triggers into the current ones: dropped
		/// or removed triggers are dropped, new ones created, and changed ones dropped and created
		/// again. Empty when nothing differs.
		/// </summary>
		public string GenerateAlterStatement(List<ITrigger> original, List<ITrigger> current)
		{
			StringBuilder ddl = new StringBuilder();
			Dictionary<string, DB2Trigger> originalByName = new Dictionary<string, DB2Trigger>();
			foreach (DB2Trigger trigger in original)
			{
				originalByName[trigger.Name] = trigger;
			}
			foreach (DB2Trigger trigger in current)
			{
				DB2Trigger before;
				bool existed = originalByName.TryGetValue(trigger.Name, out before);
				originalByName.Remove(trigger.Name);
				string text = trigger.TriggerCode != null && trigger.TriggerCode.Trim().Length > 0 ? trigger.TriggerCode : trigger.TriggerText;
				if (trigger.ActionFlag == ServerObject.ACTION_FLAG.DROP.ToString())
				{
					if (existed)
					{
						AppendDrop(ddl, trigger);
					}
				}
				else if (!existed)
				{
					ddl.Append(text).Append(";\r\n");
				}
				else if (!string.Equals(text, before.TriggerText))
				{
					AppendDrop(ddl, trigger);
					ddl.Append(text).Append(";\r\n");
				}
			}
			foreach (DB2Trigger removed in originalByName.Values)
			{
				AppendDrop(ddl, removed);
			}
			return ddl.ToString();
		}

		private static void AppendDrop(StringBuilder ddl, DB2Trigger trigger)
		{
			ddl.Append("DROP TRIGGER ").Append(trigger.SchemaName == null ? "" : trigger.SchemaName + ".").Append(trigger.Name).Append(";\r\n");
		}
	}
}
