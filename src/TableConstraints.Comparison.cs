/*
 * Decides whether two TableConstraints objects differ and builds privilege tables. Both comparison
 * methods run the same cascade: compare the two XML serializations, then index changes, then
 * trigger changes through the base class, and finally ask the connection's privilege provider
 * whether any GRANT/REVOKE statement would be needed. IsSameObject checks every aspect, while
 * IsDirty checks only those enabled in its flag array. A DDL exception counts as a difference; any
 * other exception counts as no difference. A separate helper turns a privilege flag string into
 * localized yes/grant/no entries.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;


namespace IBM.Data.Tools.BravoZa
{
  /// <summary>
  /// This class represents a TABLE object in a schema.
  /// </summary>
  public partial class TableConstraints : Table , ITable
  {
    //
    #region Class-Level Fields

    /// <summary>
    /// The order type ASC, DESC
    /// </summary>
    public enum ORDER_TYPES { Ascending , DESC };

    /// <summary>
    /// Runs once, before first use of the type, so CopyCounter starts at 1.
    /// </summary>
    static TableConstraints()
    {
      CopyCounter = 1;
    }
    //

    #endregion
    //

    #region Private Methods
    private void AddPrivilegeEntries(string privilegeFlags , ref System.Collections.SortedList privileges)
    {
      // A null flag string adds nothing, so the caller gets no entries at all rather than a row of
      // "no" values. SortedList.Add throws on a duplicate key, so the list must not already hold
      // any of these seven keys.
      if (privilegeFlags != null)
      {
        // A lowercase letter maps to PRIVILEGE_YES and an uppercase letter to PRIVILEGE_GRANT. The
        // lowercase test comes first, so it wins if both letters appear; for example "iS" gives
        // Insert yes, Select grant and the other five no.
        if (privilegeFlags.Contains("i"))
        {
          privileges.Add("Insert" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("I"))
        {
          privileges.Add("Insert" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Insert" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("u"))
        {
          privileges.Add("Update" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("U"))
        {
          privileges.Add("Update" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Update" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("d"))
        {
          privileges.Add("Delete" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("D"))
        {
          privileges.Add("Delete" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Delete" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("s"))
        {
          privileges.Add("Select" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("S"))
        {
          privileges.Add("Select" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Select" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("a"))
        {
          privileges.Add("Alter" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("A"))
        {
          privileges.Add("Alter" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Alter" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("r"))
        {
          privileges.Add("References" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("R"))
        {
          privileges.Add("References" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("References" , CNLS.loadString("PRIVILEGE_NO"));

        if (privilegeFlags.Contains("x"))
        {
          privileges.Add("Index" , CNLS.loadString("PRIVILEGE_YES"));
        }
        else if (privilegeFlags.Contains("X"))
        {
          privileges.Add("Index" , CNLS.loadString("PRIVILEGE_GRANT"));
        }
        else
          privileges.Add("Index" , CNLS.loadString("PRIVILEGE_NO"));
      }
    }

    //
    #endregion
    //

    #region Public Methods
    /// <summary>
    /// Checks whether the table differs from the given object
    /// </summary>
    /// <param name="scObj"></param>
    /// <returns></returns>
    public override bool IsSameObject(Core scObj)
    {
      // A null argument, or one that is not a TableConstraints, falls through and returns false.
      bool retVal = false;
      try
      {
        if (scObj != null)
        {
          TableConstraints oTgttable = scObj as TableConstraints;

          if (oTgttable != null)
          {
            string otherXml, thisXml;
            otherXml = oTgttable.GetXML();
            thisXml = GetXML();
            // The comparison is case-sensitive under the current culture. Any difference in XML
            // returns true at once, without checking indexes, triggers or privileges.
            if (string.Compare(otherXml, thisXml, false) == 0)
            {
              // A Parent that is not a DataConn throws InvalidCastException, which the general
              // handler turns into false.
              DataConn dbConn = (DataConn)Parent;

              if (base.HasIndexChanges(scObj, dbConn))
              {
                retVal = true;
              }
              else if (base.HasTriggerChanges(scObj, dbConn))
              {
                retVal = true;
              }
              else if (dbConn == null || dbConn.VsConnInst == null)
              {
                // Without a live connection, privileges cannot be compared, so matching XML,
                // indexes and triggers mean no difference.
                retVal = false;
              }
              else
              {
                // The target's privileges are passed first and this object's second. Any non-blank
                // statement means the privilege sets differ.
                string grantRevoke = dbConn.VsConnInst.PrivilegeTableObjectProvider.GetGrantRevokeStatement(oTgttable.ListOfPrivileges, ListOfPrivileges, oTgttable);
                retVal = grantRevoke != null && grantRevoke.Trim().Length != 0;
              }
            }
            else
            {
              retVal = true;
            }
          }
        }
      }
      catch (VSCreateDDLException ex)
      {
        // A failure while generating DDL is reported as a difference, so the change is not
        // silently dropped.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(407, 1, ex.StackTrace);
        retVal = true;
      }
      catch (Exception ex)
      {
        // Any other error is logged and reported as no difference.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, "Error in isDirtyMethod:" + ex.Message);
        VsaiDB2Trace.FncData(407, 2, "Error in isDirtyMethod:" + ex.Message);
        retVal = false;
      }
      return retVal;
    }
    /// <summary>
    /// Like IsSameObject, but only the aspects flagged in compareFlags are compared. compareFlags must
    /// have at least seven entries, because indexes 2, 3, 5 and 6 are read. An argument that is not
    /// a TableConstraints returns false.
    /// </summary>
    public bool IsDirty(Core scObj, bool[] compareFlags)
    {
      bool retVal = false;
      try
      {
        if (scObj != null)
        {
          TableConstraints oTgttable = scObj as TableConstraints;

          if (oTgttable != null)
          {
            string otherXml, thisXml;
            // Both sides are serialized with the same flags, so only the enabled aspects affect
            // the XML comparison.
            otherXml = oTgttable.GetXmlFiltered(compareFlags);
            thisXml = GetXmlFiltered(compareFlags);
            if (string.Compare(otherXml, thisXml, false) == 0)
            {
              DataConn dbConn = (DataConn)Parent;

              // Flags 2 or 3 enable the index check, flag 5 the trigger check and flag 6 the
              // privilege check. For example, flags that are true only at index 0 compare nothing
              // but the filtered XML, and otherwise return false.
              if ((compareFlags[2] || compareFlags[3]) && base.HasIndexChanges(scObj, dbConn))
              {
                retVal = true;
              }
              else if (compareFlags[5] && base.HasTriggerChanges(scObj, dbConn))
              {
                retVal = true;
              }
              else if (!compareFlags[6] || dbConn == null || dbConn.VsConnInst == null)
              {
                retVal = false;
              }
              else
              {
                string grantRevoke = dbConn.VsConnInst.PrivilegeTableObjectProvider.GetGrantRevokeStatement(oTgttable.ListOfPrivileges, ListOfPrivileges, oTgttable);
                retVal = grantRevoke != null && grantRevoke.Trim().Length != 0;
              }
            }
            else
            {
              retVal = true;
            }
          }
        }
      }
      catch (VSCreateDDLException ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, ex.StackTrace);
        // Uses trace code 406, which separates these entries from IsSameObject's 407.
        VsaiDB2Trace.FncData(406, 1, ex.StackTrace);
        retVal = true;
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.BravoZa).TraceError, "Error in isDirtyMethod:" + ex.Message);
        VsaiDB2Trace.FncData(406, 2, ex.StackTrace);
        retVal = false;
      }
      return retVal;
    }
    //
    #endregion
  } // public class TableConstraints

}
