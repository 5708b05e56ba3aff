/*
 * Models a table check constraint: each new instance gets a generated name, and the object keeps
 * the check expression and an enforcement switch and turns them into a CONSTRAINT clause. Create,
 * Alter, Drop and the parameter-sheet methods pass this object to the constraints provider reached
 * through Parent, which must be a DataConn.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using IBM.Data.Tools.Property;
using VA = IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.BravoZa
{
	public class CheckConstraint : ServerObject, IConstraint
	{
		private int position = 0;
		int IConstraint.PositionProp
		{
			set { this.position = value; }
			get { return this.position; }
		}

		protected string expression = null;
		protected bool enforceOnWrite = true;
		protected string originalName = null;

		/// <summary>
		/// Shared by all instances and never reset here, so the third constraint built in a process
		/// is named CONSTRAINT_3 even if earlier ones were discarded.
		/// </summary>
		private static int constraintCount;
		public CheckConstraint()
		{
			// When the object is instantiated, make it unique
			constraintCount++;
			Name = "CONSTRAINT_" + constraintCount;
			position = 0;
		}

		public string OriginalName
		{
			set { this.originalName = value; }
			get { return this.originalName; }
		}
		
		[System.Xml.Serialization.XmlElement(DataType="string")]
		public string Expression
		{
			set { 
				if (value != null) {
					// Blank input such as "   " is stored as null, so BuildConstraintSql then
					// yields no clause.
					if (value.Trim().Length == 0) {
						this.expression = null;
						return;
					}
					else {
						this.expression = VA::TextUtilities.TrimToNull(value);
					}
				}
				else {
					this.expression = null;
				}
			}
			get { 
				return this.expression; 
			}
		}
		
		[System.Xml.Serialization.XmlElement(DataType="boolean")]
		public bool EnforceForInsertsAndUpdates
		{
			set { this.enforceOnWrite = value; }
			get { return this.enforceOnWrite; }
		}
		
		public string BuildConstraintSql()
		{
			string sql = null;
			if (Expression != null) {
				if (enforceOnWrite) {
					// With Name "CONSTRAINT_3" and Expression "X > 0" this gives a CRLF line
					// break, a tab, then "CONSTRAINT CONSTRAINT_3 CHECK (X > 0)". With no
					// expression, or with enforcement off, the result stays null.
					sql = "\r\n\tCONSTRAINT " + Name + " CHECK (" + Expression + ")";
				}
			}
			return sql;
		}
		
		#region "Core Object Inherited and defined Functions"

		public override int Create(string statement)
		{
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.ExecuteCreateObject(this, statement);
		}
		
		public override int Alter(IServerCore original, string statement)
		{
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.ExecuteAlterObject(this, (IConstraint)original, statement);
		}

		public override int Drop(string statement)
		{
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.ExecuteDropObject(this, statement);
		}
		
		public override UIPropertyClass GetUIParamProperties()
		{
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.UIParamPropertiesInst;
		}

		public override UIPropertyClass CreateUIParamPropertyInst()
		{
			((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.CreateUIParamPropertyInst();
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.UIParamPropertiesInst;
		}

		public override UIPropertyClass InitializeUIParamProperties()
		{
			((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.InitializeUIParamPropertyInst(this);
			return ((DataConn)Parent).VsConnInst.ConstraintsObjectProvider.UIParamPropertiesInst;
		}

		public override Core Copy()
		{
			// A shallow copy that skips the constructor, so it keeps this object's name without
			// bumping the counter and shares the inherited privilege and role lists.
			return this.MemberwiseClone() as Core;
		}
		#endregion
	}
}
